/*
 * Holds one pin sample: a value, an OPC-style quality and a UTC time stamp, plus optional
 * preformatted text. Constructors without a quality mark the value Good, while the parameterless
 * one keeps the CommFailure default. Equality helpers compare arrays element by element and offer
 * a time-insensitive and a deadband comparison; GetFormattedValue hands formatting to the
 * project's scale.
 */
using System;
using System.Collections;
using System.Globalization;
using AlvaVio.Library;
using SelbeLia.Hlp.Pins;
using SelbeLia.RT;
using Math = System.Math;

namespace SelbeLia.Hlp;

[Serializable]
public class PinValue
{
    private object _value;
    private string _formattedValue;

    /// <summary>
    /// Время (UTC).
    /// </summary>
    public DateTime Time = DateTime.UtcNow;

    /// <summary>
    /// Флаг, описывающий качество параметра.
    /// </summary>
    public readonly PinQuality Quality = new PinQuality(Pins.OpcQualityBits.CommFailure);

    public PinValue()
    {
    }

    public PinValue(object value, uint quality, DateTime time)
    {
        Value = value;
        Quality = (PinQuality)quality;
        Time = time;
    }

    public PinValue(object value, PinQuality quality, DateTime time)
    {
        Value = value;
        Quality = quality;
        Time = time;
    }

    public PinValue(object value, DateTime time)
    {
        Value = value;
        Quality = new PinQuality(Pins.OpcQualityBits.Good);
        Time = time;
    }

    public PinValue(object value)
    {
        Value = value;
        Quality = new PinQuality(Pins.OpcQualityBits.Good);
        Time = DateTime.UtcNow;
    }

    public object Value
    {
        get => _value;
        set => _value = value;
    }

    public string FormattedValue
    {
        get => _formattedValue;
        set => _formattedValue = value;
    }

    public Pins.OpcQualityBits OpcQuality => Quality.OpcQualityBits;
    
    public bool LastSession => (Quality.MSQualityBits & Pins.MSQualityBits.LastSessionValue) != 0;
    
    /// <summary>
    /// Good quality alone is not enough: a null value is also treated as not good.
    /// </summary>
    public bool GoodQuality => Quality.IsGood && _value != null;

    /// <summary>
    /// Each read creates a new instance with the current time, while UndefinedValueNullTime below
    /// is one shared instance stamped DateTime.MinValue.
    /// </summary>
    public static PinValue UndefinedValue => new PinValue(null, PinQuality.CommFailure, DateTime.UtcNow);
    public static readonly PinValue UndefinedValueNullTime = new PinValue(null, PinQuality.CommFailure, DateTime.MinValue);

    public static PinValue NotConnectedValue => new PinValue(null, PinQuality.NotConnected, DateTime.UtcNow);

    public override string ToString()
    {
        // Collections other than strings are printed through GetArrayString instead of by their
        // type name.
        return $@"{(Value is IEnumerable && !(Value is string) ? ((IEnumerable)Value).GetArrayString() : Value)} {Quality} {FormatUTCTime(Time)}";
    }

    /// <summary>
    /// Создать PinValue на лету.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static PinValue FromValue(object value)
    {
        return new PinValue(value, new PinQuality(Pins.OpcQualityBits.Good), DateTime.UtcNow);
    }
    //Метки времени

    public static string FormatTime(DateTime time)
    {
        // Day first, then month, then four-digit year, with milliseconds to three digits; the
        // slashes become the current culture's date separator.
        return time.ToString("dd/MM/yyyy HH:mm:ss.fff");
    }
    
    public static string FormatUTCTime(DateTime time)
    {
        // Does no conversion, so the text is UTC only when the given time already is.
        return FormatTime(time);
    }

    public static DateTime? ParseUTCTime(string value)
    {
        if (String.IsNullOrEmpty(value)) return null;
        DateTime result;
        // Text without an offset is read as UTC, and text with one is converted to UTC. Empty or
        // unparsable text gives null rather than an exception.
        if (!DateTime.TryParse(value, null, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result)) return null;
        return result;
    }

    public override bool Equals(object obj)
    {
        var that = obj as PinValue;
        if (that == null) return false;
        return ValuesEquals(that.Value, Value) && that.Time == Time && that.Quality.AllQualityBits == Quality.AllQualityBits;
    }

    public bool Equals(PinValue other)
    {
        if ((object)other == null) return false;
        return ValuesEquals(other.Value, Value) && other.Time == Time && other.Quality.AllQualityBits == Quality.AllQualityBits;
    }

    public bool EqualsWithoutTime(PinValue other)
    {
        // Time matters only when the CommandValue bit is set, so two equal non-command samples
        // taken at different times compare equal.
        return ValuesEquals(other.Value, Value) && other.Quality.AllQualityBits == Quality.AllQualityBits &&
            ((Quality.MSQualityBits & Pins.MSQualityBits.CommandValue) == 0 || other.Time == Time);
    }

    public static bool ValuesEquals(object v1, object v2)
    {
        // Arrays implement IStructuralEquatable and are compared element by element; anything else
        // uses object.Equals.
        var structuralEquatableValue = v1 as IStructuralEquatable;
        if (structuralEquatableValue != null)
            return ArrayHlp.CompareByEachElement(structuralEquatableValue, v2 as IStructuralEquatable);
        return Equals(v1, v2);
    }

    public bool EqualsWithDeadband(PinValue other, double deadband)
    {
        // Quality and nullness must match first. Then deadband 0 gives exact equality, two nulls
        // are equal, strings and dates stay exact, and other values are compared as doubles. For
        // example, 10.0 against 10.4 with deadband 0.5 is equal, against 10.6 it is not, and a
        // difference of exactly the deadband still counts as equal.
        if (Quality.AllQualityBits != other.Quality.AllQualityBits) return false;
        if (Value == null && other.Value != null) return false;
        if (other.Value == null && Value != null) return false;
        if (deadband == 0) return ValuesEquals(other.Value, Value);
        if (Value == null) return true;
        var type = Value.GetType();
        if (type == typeof(String) || type == typeof(DateTime)) return Equals(other.Value, Value);
        var myValue = AlvaVio.Library.ConversionUtils.Convert<Double>(Value);
        var otherValue = AlvaVio.Library.ConversionUtils.Convert<Double>(other.Value);
        if (Math.Abs(myValue - otherValue) > deadband) return false;
        return true;
    }

    /// <summary>
    /// Получение отображаемого представления значения
    /// </summary>
    /// <param name="hostPin"></param>
    /// <returns></returns>
    public string GetFormattedValue(ITreePinHlp hostPin = null)
    {
        var formattedValue = "";
        // A CommFailure sample formats as an empty string. Otherwise the project is the runtime
        // one when a runtime manager exists, else the host pin's, else the current project.
        if (Quality.OpcQualityBits != Pins.OpcQualityBits.CommFailure)
        {
            var project = RTManager.HasInstance ?
                RTManager.Instance.Project :
                hostPin != null ? hostPin.Project : SelbeLiaHlp.Instance.CurrentProject;
            formattedValue = project.Scale.FormatValue(this, hostPin);
        }
        return formattedValue;
    }
}

    public class VirtualValue : PinValue
    {

        public VirtualValue(object value, PinQuality quality, DateTime time) : base(value, quality, time)
        {
        }
    }

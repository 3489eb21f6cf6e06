/*
 * Gives a pin typed access to the scale attached to it, keeping the scale interface, the scale's
 * ID, its positional index and its kind. Each constructor resolves whichever of ID and index it
 * was not given through the scale. An ID of zero or a non-positive index marks the scale as
 * undefined. Formatting, interval, unit, enumeration and discrete queries pass the index back to
 * the scale, while error and warning bounds are read fresh from the owning pin on each call.
 */
using SelbeLiaLib;
using System;

namespace SelbeLia.Hlp
{
    public class DiscreteScale
    {
        /// <summary>
        /// These are public fields rather than properties because the discrete-value query fills
        /// them through out parameters, which properties cannot receive.
        /// </summary>
        public string True = null;
        public string False = null;

        /// <summary>
        /// Joins the two texts with a slash, so On and Off give On/Off. A null text adds nothing,
        /// so two nulls give just the slash.
        /// </summary>
        public string Name
        {
            get { return True + "/" + False; }
        }
    }

    public class IPinScaleHlp
    {
        private readonly IScale _scale;
        private readonly int _id;
        private readonly ITreePinHlp _pin;
        private readonly EScaleType _scaleType;
        private short _index;

        /// <summary>
        /// Shared instance built by the parameterless constructor: it has no scale interface, ID 0
        /// and index 0, so ExistsScale is false and Name is empty.
        /// </summary>
        public static IPinScaleHlp Undefined = new IPinScaleHlp();

        public IPinScaleHlp() { }

        /// <summary> Ссылка на шкалу </summary>
        /// <param name="scale">интерфейс модуля диапазонов</param>
        /// <param name="id"> идентификатор диапазона </param>
        /// <param name="pin">вывод, имеющий данный диапазон </param>
        public IPinScaleHlp(IScale scale, int id, ITreePinHlp pin, EScaleType scaleType)
        {
            _scale = scale;
            _id = id;
            _pin = pin;
            
            // ID zero means no scale: the kind becomes undefined and the scale interface is not
            // consulted.
            if (id == 0)
            {
                _scaleType = EScaleType.ST_UNDEFINED;
                _index = 0;
            }
            else
            {
                _scaleType = scaleType;
                // Id reads _id, so this lookup depends on _id being assigned above.
                _index = _scale.GetIndexByID(Id);
            }
        }

        /// <summary> Ссылка на шкалу </summary>
        /// <param name="validity">Дескриптор возможности параметра</param>
        /// <param name="pin">вывод, имеющий данный диапазон </param>
        public IPinScaleHlp(IScale scale, uint validity, ITreePinHlp pin)
        {
            _scale = scale;
            _pin = pin;

            // The index sits in the upper 16 bits of the validity word, so 0x00030000 gives index
            // 3. The short cast makes a word with its top bit set negative: 0x80000000 gives
            // -32768, which the check below treats as undefined, like zero.
            _index = (short)(validity >> 16);
            if (_index <= 0)
            {
                _scaleType = EScaleType.ST_UNDEFINED;
                _id = 0;
            }
            else
            {
                // The ID lookup needs the kind, so the kind is read first.
                _scaleType = _scale.GetIndexType(_index);
                _id = _scale.GetIDByIndex(_index, _scaleType);
            }
        }

        /// <summary>
        /// Есть ли шкала вообще
        /// </summary>
        public bool ExistsScale
        {
            get { return Id != 0; }
        }

        public short ScaleIndex
        {
            get { return _index; }
        }

        public string FormatValue(object value)
        {
            // A null value yields an empty string without consulting the scale.
            if (value == null)
                return string.Empty;
            // Rebuilds a validity word with the index in the upper 16 bits, reversing the second
            // constructor, so index 3 is passed as 0x00030000.
            return _scale.FormatValue(value, (uint)(_index << 16));
        }

        public DiscreteScale DiscreteScale
        {
            get
            {
                var ds = new DiscreteScale();
                _scale.GetDiscrVal(_index, out ds.True, out ds.False);
                return ds;
            }
        }

        public EScaleType ScaleType
        {
            get { return _scaleType; }
        }

        public int Id
        {
            get { return _id; }
        }

        public double Range
        {
            get
            {
                double scaleLo, scaleHi;
                string name;
                short digits;
                int unitID;
                GetInterval(out scaleLo, out scaleHi, out name, out digits, out unitID);
                // Gives the span of the interval whichever bound is larger: low 100 and high 0
                // give 100.
                return Math.Abs(scaleHi - scaleLo);
            }
        }

        public void GetInterval(out double scaleLo, out double scaleHi, out string name, out short digits, out int unitID)
        {
            _scale.GetInterval(_index, out name, out scaleLo, out scaleHi, out digits, out unitID);
        }

        public string ValueFormat
        {
            get { return _scale.GetValueFormat((int)_index); }
            set { _scale.SetValueFormat((int)_index, value);}
        }

        public void GetUnit(int unitID, out string pbstrName,  out string pbstrDescr)
        {
            // The unit ID is first turned into a scale index with the same lookup the first
            // constructor uses.
            var index = _scale.GetIndexByID(unitID);
            _scale.GetUnit(index, out pbstrName, out pbstrDescr);
        }

        public void GetIntervalControl(out int pnMinError, out int pnMaxError,
                                       out int pnMinWarning, out int pnMaxWarning,
                                       out double pfSpeed, out double pfDeadband)
        {
            _scale.GetIntervalControl(_index, out pnMinError, out pnMaxError, out pnMinWarning, out pnMaxWarning, out pfSpeed, out pfDeadband);
        }

        private IPinScale PinScale
        {
            get { return (IPinScale)_pin.TreePin; }
        }

        public object GetMinError()
        {
            // Bounds come from the owning pin, cast to IPinScale, on every call; nothing is cached
            // here.
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetError(out pvMin, out pvMax);
            return pvMin;
        }

        public object GetMaxError()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetError(out pvMin, out pvMax);
            return pvMax;
        }

        public object GetMinWarning()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetWarning(out pvMin, out pvMax);
            return pvMin;
        }

        public object GetMaxWarning()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetWarning(out pvMin, out pvMax);
            return pvMax;
        }

        public bool IsMinErrorExists()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetError(out pvMin, out pvMax);
            // A bound counts as present only when it is a number or a string, the string being an
            // address that GetBoundaryItem resolves; any other value means absent.
            return pvMin is double || pvMin is string;
        }

        public bool IsMaxErrorExists()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetError(out pvMin, out pvMax);
            return pvMax is double || pvMax is string;
        }

        public bool IsMinWarningExists()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetWarning(out pvMin, out pvMax);
            return pvMin is double || pvMin is string;
        }

        public bool IsMaxWarningExists()
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetWarning(out pvMin, out pvMax);
            return pvMax is double || pvMax is string;
        }

        public ITreePinHlp GetBoundaryItem(object boundaryValue)
        {
            // Only string bounds can be resolved; anything else, null included, raises
            // ArgumentException naming the received value. The string is looked up as a child path
            // of the pin's host tree item, and the cast throws if that child is not a pin.
            if (!(boundaryValue is string))
                throw new ArgumentException("Динамическая уставка должна задаваться строковым адресом параметра. Получено - " + boundaryValue);
            return (ITreePinHlp)(object)_pin.HostTreeItem.GetChild((string)boundaryValue);
        }

        public ScaleEnumType GetEnumType(ref object Values, ref object Names)
        {
            var enumType = new ScaleEnumType();
            _scale.GetEnum(_index, out enumType.Name, out enumType.ID, out Values, out Names);
            return enumType;
        }

        /// <summary>
        /// String or missing bounds come out as 0.0, so a caller that must tell an absent bound
        /// from a zero one should check the matching Is...Exists method first.
        /// </summary>
        public void GetPinControl(out double minError, out double maxError, out double minWarning, out double maxWarning)
        {
            var pinScale = ((IPinScale)_pin.TreePin);
            object pvMin, pvMax;
            pinScale.GetError(out pvMin, out pvMax);
            SetBound(pvMin, out minError);
            SetBound(pvMax, out maxError);
            pinScale.GetWarning(out pvMin, out pvMax);
            SetBound(pvMin, out minWarning);
            SetBound(pvMax, out maxWarning);
        }

        private void SetBound(object val, out double result)
        {
            if (val is double)
                result = (double)val;
            else
                result = 0.0;
        }

        public string FormatValueForReport(object value)
        {
            string s = _scale.FormatValue(value, (uint)(_index << 16));
            // The scale's text may use the other decimal mark. It is replaced with the culture's
            // separator unless that other mark is the culture's group separator, since replacing
            // it would corrupt the grouping. With decimal comma and group space, 12.5 becomes
            // 12,5; with decimal point and group comma, nothing changes.
            if (value is float || value is double)
            {
                string decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                string otherSeparator = decimalSeparator == "." ? "," : ".";
                if (otherSeparator != System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator)
                    s = s.Replace(otherSeparator, decimalSeparator);
            }
            return s;
        }

        public string Name
        {
            get
            {
                if (_id == 0)
                    return "";
                // Interval scales report the name stored with the interval, and discrete scales
                // the joined true/false texts; other kinds give an empty name.
                switch (ScaleType)
                {
                    case EScaleType.ST_INTERVAL:
                        double scaleLo, scaleHi;
                        string name;
                        short digits;
                        int unitID;
                        GetInterval(out scaleLo, out scaleHi, out name, out digits, out unitID);
                        return name;
                    case EScaleType.ST_DISCR:
                        return DiscreteScale.Name;
                    default:
                        return "";
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

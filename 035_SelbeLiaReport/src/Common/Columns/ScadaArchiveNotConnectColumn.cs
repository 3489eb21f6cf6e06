/*
 * Defines report-dictionary column types for SCADA archive and variable data, plus a converter
 * that lets designer code generation rebuild archive columns that have no connection. The archive
 * column exposes aggregation, data-attribute, formatting and bad-value settings. Its IsShow*
 * properties are named in BrowsableProperty attributes, which the base class's property filter
 * uses to decide which settings the designer shows. Changing FormatValue, AggregateDataType or
 * OutDataAttribute recomputes the column Type, the connection path or the settings'
 * integration-mode visibility, then refreshes the owning data source's properties. The runtime
 * JSON writers either rename a column after its archive source or pack the bad-value settings into
 * one integer.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FB;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Serializing;
using AlvaVio.Library.Extensions;
using SelbeLia.Report.Common.BadValues;
using SelbeLia.Report.Common.Sources;

namespace SelbeLia.Report.Common.Columns;

/// <summary>
/// Turns an archive column without a connection into an InstanceDescriptor for designer code
/// serialization, and exposes the column's own properties so it can be expanded in a property grid.
/// </summary>
public class ScadaArchiveNotConnectColumnConverter : TypeConverter
{
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        return TypeDescriptor.GetProperties(value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// The constructor is looked up by exact parameter types, so the five-argument constructor of
    /// ScadaArchiveNotConnectColumn must keep the order (string, string, string, Type, string). If
    /// that constructor is missing or the value is null, the base TypeConverter handles the
    /// conversion.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor) && value != null)
        {
            var types = new[] { typeof(string), typeof(string), typeof(string), typeof(Type), typeof(string) };
            var constructor = typeof(ScadaArchiveNotConnectColumn).GetConstructor(types);

            if (constructor != null)
            {
                var column = (ScadaArchiveNotConnectColumn)value;
                // The argument order matches the constructor's parameters: nameInSource, name,
                // alias, type, nameInternal.
                var arguments = new object[]
                {
                    column.NameInSource,
                    column.Name,
                    column.Alias,
                    column.Type,
                    column.NameInternal
                };
                return new InstanceDescriptor(constructor, arguments);
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

[TypeConverter(typeof(ScadaVariableConnectColumnConverter))]
[StiSerializable(StiSerializationVisibility.Reference)]
public class ScadaVariableConnectColumn : ScadaConnectColumn
{
    public ScadaVariableConnectColumn()
    { }

    public ScadaVariableConnectColumn(ConnectionInfo info)
        : base(info)
    { }

    public ScadaVariableConnectColumn(string nameInSource, string name, string alias, ConnectionInfo info)
        : base(nameInSource, name, alias, info)
    { }

    public ScadaVariableConnectColumn(string nameInSource, string name, string alias, Type type, int connectionInternalID, string connectionID, string connectionName, string connectionPath)
        : base(nameInSource, name, alias, type, connectionInternalID, connectionID, connectionName, connectionPath)
    { }

    [Browsable(false)]
    public ScadaArchiveSource ArchiveSource { get; set; }

    /// <summary>
    /// Builds the column's qualified name from the archive source name and the column name. For
    /// example, source "Boiler" and column "Temp" give "Boiler_Temp". Returns null while no
    /// ArchiveSource is set.
    /// </summary>
    public string GetName()
    {
        if (ArchiveSource == null)
            return null;
        return ArchiveSource.Name + "_" + Name;
    }

    /// <summary>
    /// Writes the qualified name under all three name properties of the runtime JSON. When
    /// ArchiveSource is null, the base JSON is returned unchanged.
    /// </summary>
    public override Stimulsoft.Base.Json.Linq.JObject SaveToJsonRt(Stimulsoft.Base.StiJsonSaveMode mode)
    {
        var json = base.SaveToJsonRt(mode);
        var name = GetName();
        if (name != null)
        {
            json.AddPropertyString(nameof(Name), name);
            json.AddPropertyString(nameof(Alias), name);
            json.AddPropertyString(nameof(NameInSource), name);
        }

        return json;
    }
}

[TypeConverter(typeof(ScadaArchiveConnectColumnConverter))]
[StiSerializable(StiSerializationVisibility.Reference)]
public class ScadaArchiveConnectColumn : ScadaConnectColumn
{
    /// <summary>
    /// Backing fields, so the constructors can set values without running the setters' refresh and
    /// type-update side effects. Interval bounds are included by default.
    /// </summary>
    private bool _formatValue;
    private AggregateType _aggregateType;
    private DataAttributeType _dataAttribute;
    private bool _includeIntervalBounds = true;
    private BadValueSettings _stopSettings = BadValueSettings.Stop;
    private BadValueSettings _badSettings = BadValueSettings.Bad;
    private BadValueSettings _uncertainSettings = BadValueSettings.Uncertain;

    public ScadaArchiveConnectColumn()
    { }

    /// <summary>
    /// Assigning through the setters rather than relying on the field initialisers sets each
    /// settings object's IsShowIntegrationMode from the current aggregate type.
    /// </summary>
    public ScadaArchiveConnectColumn(ConnectionInfo info)
        : base(info)
    {
        StopSettings = BadValueSettings.Stop;
        BadSettings = BadValueSettings.Bad;
        UncertainSettings = BadValueSettings.Uncertain;
    }

    public ScadaArchiveConnectColumn(string nameInSource, string name, string alias, Type type, int connectionInternalID,
        string connectionID, string connectionName, string connectionPath, bool formatValue, bool main,
        AggregateType aggregateDataType, DataAttributeType outDataAttribute, IntegrationMethodType integrationMethod, bool includeIntervalBounds, double workUpParameter,
        BadValueSettings stopSettings, BadValueSettings badSettings, BadValueSettings uncertainSettings)
        : base(nameInSource, name, alias, type, connectionInternalID, connectionID, connectionName, connectionPath)
    {
        // Format, aggregate and attribute go straight into the fields, which skips UpdateType,
        // UpdateConnectionPath and the designer refresh. The settings are assigned last, so their
        // setters read the aggregate type already passed in. A null settings argument is ignored
        // by the setter and leaves the default in place.
        _formatValue = formatValue;
        Main = main;
        _aggregateType = aggregateDataType;
        _dataAttribute = outDataAttribute;
        IntegrationMethod = integrationMethod;
        _includeIntervalBounds = includeIntervalBounds;
        ProcessingParameter = workUpParameter;
        StopSettings = stopSettings;
        BadSettings = badSettings;
        UncertainSettings = uncertainSettings;
    }

    /// <summary>
    /// Gets or sets a value indicating whether to format.
    /// </summary>
    /// <value>
    /// <c>true</c> if format; otherwise, <c>false</c>.
    /// </value>
    [StiCategory("Data")]
    [StiSerializable] 
    [DisplayName("Форматировать значение")]
    [Description("Форматировать значение в соответствии с заданной шкалой")]
    public bool FormatValue
    {
        get => _formatValue;
        set
        {
            // Returns early on an unchanged value to avoid needless designer refreshes. A real
            // change makes UpdateType switch Type to string when formatting is on, or recompute it
            // from the attribute when it is off.
            if (_formatValue == value)
                return;
            _formatValue = value;
            UpdateType();
            ReportHlp.RefreshProperties(DataSource);            
        }
    }

    /// <summary>
    /// Устанавливается на основной колонке значения
    /// </summary>
    [StiOrder(1)]
    [StiCategory("Misc")]
    [BrowsableProperty(nameof(IsShowMain))]
    [StiSerializable]
    [DisplayName("Основной")]
    [Description("Настройка определяет, будет ли изменение значений в колонке данных создавать строку в таблице")]
    public bool Main { get; set; } = true;

    /// <summary>
    /// Main is shown only when the archive source generates rows by change. This includes the case
    /// with no data source, because SourceGenerateValuesType then falls back to ByChange.
    /// </summary>
    [Browsable(false)]
    public bool IsShowMain => SourceGenerateValuesType == GenerateValueType.ByChange;

    /// <summary>
    /// Тип обработки
    /// </summary>
    [StiOrder(2)]
    [StiCategory("DataProcessing")]
    [StiSerializable]
    [DisplayName("Обработка")]
    [Description("Настройка задает способ обработки значений на интервале")]
    [TypeConverter(typeof(StiEnumConverter))]
    public AggregateType AggregateDataType
    {
        get => _aggregateType;
        set
        {
            if (_aggregateType == value)
                return;
            // The integration-mode option in each bad-value settings object is shown only for
            // Integral and IntegralAverage, so that flag is pushed to all three objects whenever
            // the aggregate changes.
            _aggregateType = value;
            var isIntegralAggregate = IsIntegralAggregate;
            StopSettings.IsShowIntegrationMode = isIntegralAggregate;
            BadSettings.IsShowIntegrationMode = isIntegralAggregate;
            UncertainSettings.IsShowIntegrationMode = isIntegralAggregate;
            ReportHlp.RefreshProperties(DataSource);
        }
    }

    /// <summary>
    /// Атрибут данных
    /// </summary>
    [StiOrder(3)]
    [StiCategory("DataProcessing")]
    [StiSerializable]
    [DisplayName("Атрибут данных")]
    [Description("Настройка определяет выводимый атрибут переменной")]
    [TypeConverter(typeof(StiEnumConverter))]
    public DataAttributeType OutDataAttribute
    {
        get => _dataAttribute;
        set
        {
            if (_dataAttribute == value)
                return;
            // For system items, the connection path is updated to match the new attribute first.
            // The column type is then recomputed, for example DateTime for Time.
            _dataAttribute = value;
            UpdateConnectionPath();
            UpdateType();
            ReportHlp.RefreshProperties(DataSource);
        }
    }

    /// <summary>
    /// Integration method applies only to integral aggregates over the Value attribute of a
    /// non-boolean column. A bool? column never shows it.
    /// </summary>
    [Browsable(false)]
    public bool IsShowIntegrationMethod => IsIntegralAggregate
                                           && OutDataAttribute == DataAttributeType.Value
                                           && Type != typeof(bool?);

    /// <summary>
    /// Метод интегрирования
    /// </summary>
    [StiOrder(4)]
    [StiCategory("DataProcessing")]
    [StiSerializable]
    [DisplayName("Метод интегрирования")]
    [Description("Метод интегрирования")]
    [BrowsableProperty(nameof(IsShowIntegrationMethod))]
    [TypeConverter(typeof(StiEnumConverter))]
    public IntegrationMethodType IntegrationMethod { get; set; }

    [Browsable(false)]
    public bool IsShowIncludeIntervalBounds => AggregateDataType == AggregateType.FirstValue
                                               || AggregateDataType == AggregateType.LastValue
                                               || AggregateDataType == AggregateType.Max
                                               || AggregateDataType == AggregateType.Min
                                               || AggregateDataType == AggregateType.Average;

    /// <summary>
    /// Будут ли включены границы интервала в выборку для обработки
    /// </summary>
    [StiOrder(5)]
    [StiCategory("DataProcessing")]
    [BrowsableProperty(nameof(IsShowIncludeIntervalBounds))]
    [StiSerializable]
    [DisplayName("Учитывать границы интервала")]
    [Description("Настройка определяет, необходимо ли учитывать граничные значения интервала")]
    public bool IncludeIntervalBounds
    {
        // Reads true whenever the option is hidden, so a stored false takes effect only for
        // FirstValue, LastValue, Max, Min and Average. For example, with Integral and a stored
        // false, the getter still returns true, and that is the value written to the runtime JSON.
        get => !IsShowIncludeIntervalBounds || _includeIntervalBounds;
        set => _includeIntervalBounds = value;
    }

    /// <summary>
    /// Shown only for Integral, not for IntegralAverage, and only when the Value attribute is
    /// output.
    /// </summary>
    [Browsable(false)]
    public bool IsShowWorkUpParameter =>
        AggregateDataType == AggregateType.Integral
        && OutDataAttribute == DataAttributeType.Value;

    /// <summary>
    /// Параметр обработки
    /// </summary>
    [StiOrder(7)]
    [StiCategory("DataProcessing")]
    [BrowsableProperty(nameof(IsShowWorkUpParameter))]
    [StiSerializable]
    [Description("Настройка определяет значение, на которое делится результат вычисления интеграла (если оно не равно нулю)")]
    [DisplayName("Параметр обработки")]
    public double ProcessingParameter { get; set; }

    /// <summary>
    /// Параметры обработки признака Stop
    /// </summary>
    [StiOrder(8)]
    [StiCategory("BadValueProcessing")]
    [StiSerializable(StiSerializationVisibility.Reference)]
    [DisplayName("Обработка признака Stop")]
    public BadValueSettings StopSettings
    {
        get => _stopSettings;
        set
        {
            // A null assignment is ignored and keeps the current instance. Any new instance gets
            // its integration-mode visibility from the current aggregate.
            if (value == null) return;
            _stopSettings = value;
            _stopSettings.IsShowIntegrationMode = IsIntegralAggregate;
        }
    }

    /// <summary>
    /// Параметры обработки признака Bad
    /// </summary>
    [StiOrder(9)]
    [StiCategory("BadValueProcessing")]
    [StiSerializable(StiSerializationVisibility.Reference)]
    [DisplayName("Обработка признака Bad")]
    public BadValueSettings BadSettings
    {
        get => _badSettings;
        set
        {
            if (value == null) return;
            _badSettings = value;
            _badSettings.IsShowIntegrationMode = IsIntegralAggregate;
        }
    }

    /// <summary>
    /// Параметры обработки признака Uncertain
    /// </summary>
    [StiOrder(10)]
    [StiCategory("BadValueProcessing")]
    [StiSerializable(StiSerializationVisibility.Reference)]
    [DisplayName("Обработка признака Uncertain")]
    public BadValueSettings UncertainSettings
    {
        get => _uncertainSettings;
        set
        {
            if (value == null) return;
            _uncertainSettings = value;
            _uncertainSettings.IsShowIntegrationMode = IsIntegralAggregate;
        }
    }

    [Browsable(false)]
    public bool IsIntegralAggregate => AggregateDataType == AggregateType.Integral
                                       || AggregateDataType == AggregateType.IntegralAverage;

    /// <summary>
    /// Falls back to ByChange when there is no data source. A data source of any other type than
    /// ScadaArchiveSource makes the cast throw.
    /// </summary>
    [Browsable(false)]
    public GenerateValueType SourceGenerateValuesType =>
        ((ScadaArchiveSource)DataSource)?.GenerateValuesType ?? GenerateValueType.ByChange;

    /// <summary>
    /// Gets or sets the type of column data.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Type"/> object that represents the data type of column data.
    /// </returns>
    [StiSerializable]
    [ReadOnly(true)]
    [StiCategory("Data")]
    [DefaultValue(typeof(object))]
    [TypeConverter(typeof(Stimulsoft.Report.Dictionary.Design.StiTypeConverter))]
    [Editor(typeof(Stimulsoft.Base.Design.StiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Gets or sets the type of column data.")]
    public new Type Type
    {
        // Every read first recomputes the type from FormatValue, OutDataAttribute and Item.
        // UpdateType assigns through the setter, not the getter, so this does not recurse.
        get
        {
            UpdateType();
            return base.Type;
        }
        set
        {
            // Skips the assignment when the type is unchanged, which matters because each getter
            // call writes the type again through UpdateType.
            if (base.Type == value) return;
            base.Type = value;
        }
    }

    public override Stimulsoft.Base.Json.Linq.JObject SaveToJsonRt(Stimulsoft.Base.StiJsonSaveMode mode)
    {
        var json = base.SaveToJsonRt(mode);

        json.AddPropertyBool(nameof(FormatValue), FormatValue);
        json.AddPropertyBool(nameof(Main), Main);

        // The attribute and the aggregate type are written as their integer enum values, and
        // IncludeBounds uses the effective getter value.
        json.AddPropertyInt("Attribute", (int) OutDataAttribute);
        json.AddPropertyBool("IncludeBounds", IncludeIntervalBounds);
        json.AddPropertyDouble("ProcessingParameter", ProcessingParameter);

        var aggregation = new Stimulsoft.Base.Json.Linq.JObject();

        aggregation.AddPropertyInt("Type", (int) AggregateDataType);

        var stop = StopSettings;
        var bad = BadSettings;
        var uncertain = UncertainSettings;

        // Packs the three bad-value settings into one integer. Reading from the lowest bit: bits
        // 0-1 are zero; bits 2-3, 4-5 and 6-7 hold the Stop, Bad and Uncertain result qualities;
        // bit 8 is zero; bits 9, 10 and 11 are the Stop, Bad and Uncertain ignore flags. Each
        // two-bit field holds values 0 to 3.
        var quality = 0;

        // For integral aggregates only, the constant 3 occupies bits 12-13, and the Stop, Bad and
        // Uncertain integration modes occupy bits 14-15, 16-17 and 18-19. The integration method
        // is also added to the aggregation object as SubType.
        if (AggregateDataType == AggregateType.Integral ||
            AggregateDataType == AggregateType.IntegralAverage)
        {
            quality += (int) uncertain.IntegrationMode;
            quality <<= 2;
            quality += (int) bad.IntegrationMode;
            quality <<= 2;
            quality += (int) stop.IntegrationMode;
            quality <<= 2;
            quality += 3;

            aggregation.AddPropertyInt("SubType", (int) IntegrationMethod);
        }

        quality <<= 1;
        quality += uncertain.IgnoreValues ? 1 : 0;
        quality <<= 1;
        quality += bad.IgnoreValues ? 1 : 0;
        quality <<= 1;
        quality += stop.IgnoreValues ? 1 : 0;
        quality <<= 1;

        // Worked example for a non-integral aggregate with no ignore flags set and each result
        // quality casting to 1: (1<<2)+(1<<4)+(1<<6) = 4+16+64 = 84.
        quality <<= 2;
        quality += (int) uncertain.ResultQuality;
        quality <<= 2;
        quality += (int) bad.ResultQuality;
        quality <<= 2;
        quality += (int) stop.ResultQuality;
        quality <<= 2;

        json.AddPropertyInt("Quality", quality);
        json.AddPropertyJObject("Aggregation", aggregation);
        return json;
    }

    /// <summary>
    /// Applies only to items that ReportHlp treats as system items, mapping the attribute to a path
    /// suffix. An attribute value not listed in the switch leaves ConnectionPath unchanged.
    /// </summary>
    protected void UpdateConnectionPath()
    {
        var item = Item;
        if (item == null || !ReportHlp.IsSystemItemType(item))
            return;

        switch (_dataAttribute)
        {
            case DataAttributeType.Value:
                ConnectionPath = "_Value";
                break;
            case DataAttributeType.Time:
                ConnectionPath = "_SourceTime";
                break;
            case DataAttributeType.Quality:
                ConnectionPath = "_StatusCode";
                break;
        }
    }

    /// <summary>
    /// Formatting takes precedence: a formatted value is always a string, whatever the attribute.
    /// For Value, the type comes from the connected item and stays unchanged while Item is null.
    /// </summary>
    private void UpdateType()
    {
        if (_formatValue)
        {
            Type = typeof(string);
            return;
        }

        switch (_dataAttribute)
        {
            case DataAttributeType.Value:
                var item = Item;
                if (item != null)
                    Type = ReportHlp.GetItemType(item);
                break;

            case DataAttributeType.Time:
                Type = typeof (DateTime);
                break;

            case DataAttributeType.Quality:
                Type = typeof (string);
                break;
        }
    }
}

/// <summary>
/// Its five-argument constructor is the one that ScadaArchiveNotConnectColumnConverter looks up to
/// rebuild the column in generated designer code.
/// </summary>
[TypeConverter(typeof(ScadaArchiveNotConnectColumnConverter))]
[StiSerializable(StiSerializationVisibility.Reference)]
public class ScadaArchiveNotConnectColumn : ScadaNotConnectColumn
{
    public ScadaArchiveNotConnectColumn()
    { }

    public ScadaArchiveNotConnectColumn(string nameInSource, string name, string alias, Type type, string nameInternal)
        : base(nameInSource, name, alias, type, nameInternal)
    { }
}

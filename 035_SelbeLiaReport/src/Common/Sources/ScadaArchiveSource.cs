/*
 * Describes a report data source for archived SCADA values. Its designer settings control how rows
 * are formed, the preferred storage layer, fallback to other layers, null and bad-value handling,
 * and a deadband. InitParameters seeds a fixed time column and three connect parameters for begin,
 * end and resample interval. The runtime JSON writer flattens the settings into integer, boolean
 * and double fields, and data loading goes to ScadaArchiveAdapter. The companion converter gives
 * designers an InstanceDescriptor for the nine-argument constructor, so a source can be rebuilt
 * from its settings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using FB;
using AlvaVio.Library.Extensions;
using SelbeLia.Report.Common.Adapters;
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Parameters;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common.Sources
{
    [TypeConverter(typeof(ScadaArchiveSourceConverter))]
    public class ScadaArchiveSource : ScadaSourceBase
    {
        private GenerateValueType _generateValuesType;
        private LayerType _preferredLayerType;
        // ReSharper disable once InconsistentNaming
        private bool _scanOtherLayers = true;
        /// <summary>
        /// Inherit defers to the report-wide ConvertNulls flag, and that flag is resolved only when
        /// the runtime JSON is written.
        /// </summary>
        private ConvertNullType _convertNullsType = ConvertNullType.Inherit;
        private bool _convertBadValuesToNull;
        private double _deadband;

        #region Свойства
        
        /// <summary>
        /// Способ формирования строк таблицы в отчете
        /// </summary>
        [StiOrder(1)]
        [StiSerializable]
        [TypeConverter(typeof(StiEnumConverter))]
        [Description("Cпособ формирования строк таблицы в отчете")]
        [DisplayName(@"Формирование значений")]
        [StiCategory("DataProcessing")]
        public GenerateValueType GenerateValuesType
        {
            get => _generateValuesType;
            set
            {
                _generateValuesType = value;
                // ShowDeadband depends on this value, so ReportHlp is asked to refresh the
                // displayed properties and let the Deadband row appear or disappear.
                ReportHlp.RefreshProperties(this);
            }
        }

        /// <summary>
        /// Значение задает предпочитаемый слой для получения данных из перечня слоев системы
        /// </summary>
        [StiOrder(2)]
        [StiSerializable]
        [TypeConverter(typeof(StiEnumConverter))]
        [Description("Значение задает предпочитаемый слой для получения данных из перечня слоев системы")]
        [DisplayName(@"Предпочитаемый слой")]
        [StiCategory("DataProcessing")]
        public LayerType PreferredLayerType
        {
            get => _preferredLayerType;
            set => _preferredLayerType = value;
        }

        /// <summary>
        /// Значение определяет, следует ли читать из других слоев, если слой не содержит данных на некоторых частях интервала
        /// </summary>
        [StiOrder(3)]
        [StiSerializable]
        [Description("Значение определяет, следует ли читать из других слоев, если слой не содержит данных на некоторых частях интервала")]
        [DisplayName(@"Использовать другие слои")]
        [StiCategory("DataProcessing")]
        // ReSharper disable once InconsistentNaming
        public bool UseOtherLayers
        {
            get => _scanOtherLayers;
            set => _scanOtherLayers = value;
        }

        /// <summary>
        /// Значение определяет, следует ли преобразовывать пустые значения (Null) источника данных в нули
        /// </summary>
        [StiOrder(4)]
        [StiSerializable]
        [TypeConverter(typeof(StiEnumConverter))]
        [Description("Значение определяет, следует ли преобразовывать пустые значения (Null) источника данных в нули")]
        [DisplayName(@"Преобразовывать Nulls")]
        [StiCategory("DataProcessing")]
        public ConvertNullType ConvertNullsType
        {
            get => _convertNullsType;
            set => _convertNullsType = value;
        }

        /// <summary>
        /// Значение определяет, следует ли преобразовать недостоверные значения в Null
        /// </summary>
        [StiOrder(5)]
        [StiSerializable]
        [Description("Значение определяет, следует ли преобразовать недостоверные значения в Null")]
        [DisplayName(@"Конвертировать недостоверные значения в Null")]
        [StiCategory("DataProcessing")]
        public bool ConvertBadValuesToNull
        {
            get => _convertBadValuesToNull;
            set => _convertBadValuesToNull = value;
        }
        
        /// <summary>
        /// Read by the BrowsableProperty attribute on Deadband. The deadband is shown only for the
        /// ByChange mode, but it is serialized in every mode.
        /// </summary>
        [Browsable(false)]
        public bool ShowDeadband => GenerateValuesType == GenerateValueType.ByChange;

        /// <summary>
        /// Настройка определяет максимальный интервал времени между значениями, в пределах которого можно считать значения одновременными
        /// </summary>
        [StiOrder(7)]
        [BrowsableProperty("ShowDeadband")]
        [StiSerializable]
        [Description("Настройка определяет максимальный интервал времени между значениями, в пределах которого можно считать значения одновременными")]
        [DisplayName(@"Мертвая зона (с)")]
        [StiCategory("DataProcessing")]
        public double Deadband
        {
            get => _deadband;
            set => _deadband = value;
        }

        #endregion

        /// <summary>
        /// Used by CreateNew. It adds no columns or parameters, so InitParameters must be called
        /// separately to get the time column and connect parameters.
        /// </summary>
        public ScadaArchiveSource()
        {
            
        }
        
        public ScadaArchiveSource(string nameInSource, string name, string tableName) :
            base(nameInSource, name, tableName)
        {
        }

        /// <summary>
        /// Constructor targeted by ScadaArchiveSourceConverter. Its parameter list must match the
        /// type array there, or GetConstructor returns null and the converter falls back to the
        /// base conversion.
        /// </summary>
        public ScadaArchiveSource(
            string nameInSource, 
            string name, 
            string tableName, 
            GenerateValueType generateValuesType, 
            LayerType preferredLayerType, 
            bool useOtherLayers, 
            ConvertNullType convertNullsType, 
            bool convertBadValuesToNull, 
            double deadband) :
            base(nameInSource, name, tableName)
        {
            // Assigned through the setter, so RefreshProperties also runs during construction.
            GenerateValuesType = generateValuesType;
            PreferredLayerType = preferredLayerType;
            UseOtherLayers = useOtherLayers;
            ConvertNullsType = convertNullsType;
            ConvertBadValuesToNull = convertBadValuesToNull;
            Deadband = deadband;
        }
        
        /// <summary>
        /// Appends rather than replaces, so a second call adds a duplicate time column and three
        /// duplicate parameters. Display names come from ReportHlp, and the internal names match
        /// the constants in ScadaParameterBase.
        /// </summary>
        public void InitParameters()
        {
            var timeName = ReportHlp.TimeName;
            var beginName = ReportHlp.BeginName;
            var endName = ReportHlp.EndName;
            var intervalName = ReportHlp.IntervalName;
            
            // Time column whose last argument maps it to the "time" field.
            Columns.Add(new ScadaArchiveNotConnectColumn(timeName, timeName, timeName, typeof(DateTime), @"time"));
            // Begin and end are nullable DateTime values and the interval is a nullable TimeSpan,
            // so each of them can be left unset.
            Parameters.Add(new ScadaArchiveConnectParameter(beginName, "startTime", typeof(DateTime?)));
            Parameters.Add(new ScadaArchiveConnectParameter(endName, "endTime", typeof(DateTime?)));
            Parameters.Add(new ScadaArchiveConnectParameter(intervalName, "resampleInterval", typeof(TimeSpan?)));
        }

        /// <summary>
        /// Builds on the base runtime JSON, which already holds TableName. The enum settings are
        /// written as their integer values, so reordering enum members changes the saved numbers.
        /// </summary>
        public override JObject SaveToJsonRt(StiJsonSaveMode mode)
        {
            var jObject = base.SaveToJsonRt(mode);
            jObject.AddPropertyString("Ident", "ScadaArchiveDataSource");
            jObject.AddPropertyInt("FormingMethod", (int) GenerateValuesType);
            jObject.AddPropertyInt("Layer", (int) PreferredLayerType);
            jObject.AddPropertyBool("UseOtherLayers", UseOtherLayers);
            // Reduces the three-way setting to a bool. True and False are taken as they are, and
            // any other value, such as Inherit, uses the owning report's ConvertNulls. For
            // example, Inherit with a report setting of true writes ConvertNull: true.
            var convertNull = ConvertNullsType == ConvertNullType.True 
                ? true 
                : ConvertNullsType == ConvertNullType.False 
                    ? false 
                    : Dictionary.Report.ConvertNulls;
            jObject.AddPropertyBool("ConvertNull", convertNull);
            jObject.AddPropertyBool("ConvertBad", ConvertBadValuesToNull);
            jObject.AddPropertyDouble("Deadband", Deadband);
            return jObject;
        }

        /// <summary>
        /// Returns a blank source on which InitParameters has not run.
        /// </summary>
        public override StiDataSource CreateNew() => new ScadaArchiveSource();

        /// <summary>
        /// The parameter set is fixed by InitParameters, so adding a parameter through the base API
        /// throws.
        /// </summary>
        public override StiDataParameter AddParameter()
        {
            throw new NotSupportedException();
        }

        protected override Type GetDataAdapterType() => typeof(ScadaArchiveAdapter);
    }
    
    public class ScadaArchiveSourceConverter : TypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Asks TypeDescriptor for the instance's own properties. For a source this goes
            // through its ICustomTypeDescriptor, which keeps the BrowsableProperty filtering.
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

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only InstanceDescriptor conversion of a non-null value is handled here. Every other
            // request, including a null value, goes to the base converter.
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                var parameterTypes = new []
                {
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(GenerateValueType),
                    typeof(LayerType),
                    typeof(bool),
                    typeof(ConvertNullType),
                    typeof(bool),
                    typeof(double)
                };
                // Matches parameter types exactly. If the constructor signature changes, this
                // returns null and the base conversion is used instead.
                var constructor = typeof(ScadaArchiveSource).GetConstructor(parameterTypes);
                if (constructor != null)
                {
                    // Casts directly, so a value of any other type throws InvalidCastException.
                    var v = (ScadaArchiveSource) value;
                    // Values follow the constructor's parameter order. Columns and parameters are
                    // not included, so a source rebuilt from this descriptor has none until
                    // InitParameters runs.
                    var parameterValues = new object[]
                    {
                        v.NameInSource, 
                        v.Name, 
                        v.TableName, 
                        v.GenerateValuesType,
                        v.PreferredLayerType,
                        v.UseOtherLayers,
                        v.ConvertNullsType,
                        v.ConvertBadValuesToNull,
                        v.Deadband
                    };
                    return new InstanceDescriptor(constructor, parameterValues);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

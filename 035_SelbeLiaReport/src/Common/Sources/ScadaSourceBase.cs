/*
 * Turns Stimulsoft's SQL data source into a base for SCADA sources that have no SQL text. The
 * command is empty, connection options are fixed read-only values, and the column and parameter
 * collections live in private fields created by every constructor. Column values read through the
 * indexer are post-processed for nulls. Connect hands loading to the adapter chosen by
 * GetDataAdapterType. The ICustomTypeDescriptor members pass through to TypeDescriptor, except
 * GetProperties, which filters by BrowsablePropertyAttribute so that properties can be hidden per
 * instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FB;
using AlvaVio.Library.Extensions;
using SelbeLia.Report.Common.Adapters;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common.Sources
{
    public abstract class ScadaSourceBase : StiSqlSource, ICustomTypeDescriptor
    {
        /// <summary>
        /// Table names compared against TableName. ScadaVariableSource adds archive connect columns
        /// only when its TableName equals VariableSourceName.
        /// </summary>
        public const string VariableSourceName = "lua_items";
        public const string ArchiveSourceName = "archived_items";
        /// <summary>
        /// Backing fields used instead of the base collections. Init fills them in both
        /// constructors, and the setters can replace them.
        /// </summary>
        private StiDataColumnsCollection _columns;
        private StiDataParametersCollection _parameters;

        [Browsable(false)]
        public override  StiDataColumnsCollection Columns { get => _columns; set => _columns = value; }
        
        [Browsable(false)]
        public override StiDataParametersCollection Parameters { get => _parameters; set => _parameters = value; }
        
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public override string SqlCommand => string.Empty;

        [Browsable(false)]
        [StiSerializable]
        public new string Name { get => base.Name; set => base.Name = value; }
        
        [Browsable(false)]
        [StiSerializable]
        public new string Alias { get => base.Alias; set => base.Alias = value; }
        
        [Browsable(false)]
        [StiSerializable]
        public new string NameInSource { get => base.NameInSource; set => base.NameInSource = value; }
        
        /// <summary>
        /// These new read-only members hide the base properties only when accessed through this
        /// type. Code holding a StiSqlSource reference still reads the base values.
        /// </summary>
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public new bool ConnectOnStart => true;

        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public new bool AllowExpressions => true;
        
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public new bool ReconnectOnEachRow => false;
        
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public new StiSqlSourceType Type => StiSqlSourceType.Table;
        
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public new int CommandTimeout => 0;

        [Browsable(false)]
        [StiSerializable]
        public string TableName { get; set; }

        /// <summary>
        /// Reads the base value first. When the report's ConvertNulls is set and the column is
        /// declared Nullable&lt;T&gt;, DBNull becomes default(T); for example, DBNull in a double?
        /// column becomes 0.0. Any DBNull still left is returned as null.
        /// </summary>
        public override object this[string columnName]
        {
            get
            {
                var result = base[columnName];
                if (Dictionary.Report.ConvertNulls)
                {
                    var columnType = _columns[columnName].Type;
                    if (columnType.IsNullableType() && DBNull.Value.Equals(result))
                    {
                        // GetUnderlyingType returns null for types that are not Nullable<T>, and
                        // in that case no instance is created.
                        columnType = Nullable.GetUnderlyingType(columnType);
                        if (columnType != null)
                            result = Activator.CreateInstance(columnType);
                    }
                }
                return DBNull.Value.Equals(result) ? null : result;
            }
        }

        /// <summary>
        /// Init runs in both constructors, so Columns and Parameters are never null on a new
        /// source.
        /// </summary>
        protected ScadaSourceBase()
        {
            Init();
        }
        
        protected ScadaSourceBase(string nameInSource, string name, string tableName) : base(nameInSource, name)
        {
            TableName = tableName;
            Init();
        }

        public override JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            return !ReportHlp.IsJsonRt ? SaveToJson(mode) : SaveToJsonRt(mode);
        }

        public virtual JObject SaveToJson(StiJsonSaveMode mode)
        {
            return base.SaveToJsonObject(mode);
        }

        /// <summary>
        /// The runtime format adds TableName to the base JSON. Subclasses call this first and then
        /// append their own fields.
        /// </summary>
        public virtual JObject SaveToJsonRt(StiJsonSaveMode mode)
        {
            var jObject = base.SaveToJsonObject(mode);
            jObject.AddPropertyString("TableName", TableName);
            return jObject;
        }
        
        private void Init()
        {
            _columns = new StiDataColumnsCollection(this);
            _parameters = new StiDataParametersCollection(this);
        }
        
        protected override System.Type GetDataAdapterType() => typeof(ScadaAdapterBase);

        /// <summary>
        /// Ignores datas and passes the dictionary and this source instead. If GetDataAdapter
        /// returns null, nothing is connected and no error is raised.
        /// </summary>
        public override void Connect(StiDataCollection datas, bool loadData)
        {
            GetDataAdapter()?.ConnectDataSourceToData(Dictionary, this, loadData);
        }

        public virtual AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public virtual string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public virtual string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public virtual TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public virtual EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public virtual PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        public virtual object GetEditor(System.Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public virtual EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        /// <summary>
        /// A null attribute array means no attribute filtering before the BrowsableProperty step.
        /// </summary>
        public virtual PropertyDescriptorCollection GetProperties() => GetProperties(null);
        /// <summary>
        /// Passes this instance to the filter, so per-instance conditions such as ShowDeadband can
        /// be evaluated.
        /// </summary>
        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes) => 
            BrowsablePropertyAttribute.FilterProperties(
                TypeDescriptor.GetProperties(this, attributes, true)
                    .Cast<PropertyDescriptor>().ToArray(), this);
        public virtual object GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}

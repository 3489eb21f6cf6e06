// Stand-in for Stimulsoft's report dictionary (Stimulsoft.Report.Dictionary), not served: the databases,
// data sources with their columns and parameters, variables and business objects of a report, the data
// adapters that fill a source's DataTable, and their JSON form (each object writes "Ident", its class name,
// and its own fields; collections are objects keyed "0", "1" ...).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Base.Services;

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
        public StiDictionary(StiReport report)
        {
            Report = report;
            Databases = new StiDatabaseCollection();
            DataSources = new StiDataSourcesCollection(this);
            Variables = new List<StiVariable>();
            BusinessObjects = new List<StiBusinessObject>();
        }

        public StiReport Report { get; }

        public StiDatabaseCollection Databases { get; }

        public StiDataSourcesCollection DataSources { get; }

        public List<StiVariable> Variables { get; }

        public List<StiBusinessObject> BusinessObjects { get; }

        public JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = new JObject();
            json.AddPropertyJObject("Databases", StiJsonHlp.SaveList(Databases, d => d.SaveToJsonObject(mode)));
            json.AddPropertyJObject("DataSources", StiJsonHlp.SaveList(DataSources, d => d.SaveToJsonObject(mode)));
            return json;
        }
    }

    internal static class StiJsonHlp
    {
        /// <summary>
        /// A collection as an object keyed by index; null when it is empty.
        /// </summary>
        public static JObject SaveList<T>(IEnumerable<T> items, Func<T, JObject> save)
        {
            var json = new JObject();
            foreach (var item in items)
                json.AddPropertyJObject(json.Count.ToString(), save(item));
            return json.Count == 0 ? null : json;
        }
    }

    public class StiDatabaseCollection : List<StiDatabase>
    {
    }

    public class StiDataSourcesCollection : List<StiDataSource>
    {
        private readonly StiDictionary dictionary;

        public StiDataSourcesCollection(StiDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        public new void Add(StiDataSource source)
        {
            source.Dictionary = dictionary;
            base.Add(source);
        }
    }

    public class StiVariable
    {
        public string Name { get; set; }
    }

    public class StiBusinessObject
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The data given to the report at run time; the SCADA sources fill themselves through their adapters.
    /// </summary>
    public class StiDataCollection : List<object>
    {
    }

    public class StiDatabase : StiService
    {
        [StiSerializable]
        public string Name { get; set; }

        [StiSerializable]
        public string Alias { get; set; }

        public virtual StiComponentId ComponentId
        {
            get { return StiComponentId.StiSqlDatabase; }
        }

        /// <summary>
        /// The database reads the SCADA project rather than an outside server.
        /// </summary>
        public virtual bool IsScadaService
        {
            get { return false; }
        }

        public virtual StiDatabase CreateNew()
        {
            return (StiDatabase)Activator.CreateInstance(GetType());
        }

        protected virtual Type GetDataAdapterType()
        {
            return null;
        }

        public virtual JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = new JObject();
            json.AddPropertyString("Ident", GetType().Name);
            json.AddPropertyString("Name", Name);
            json.AddPropertyString("Alias", Alias);
            return json;
        }
    }

    public class StiSqlDatabase : StiDatabase
    {
        public string ConnectionString { get; set; }

        public string ConnectionStringEncrypted
        {
            get { return ConnectionString; }
        }

        public virtual bool CanEditConnectionString
        {
            get { return true; }
        }

        public override JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = base.SaveToJsonObject(mode);
            json.AddPropertyStringNullOfEmpty("ConnectionString", ConnectionString);
            return json;
        }
    }

    public abstract class StiDataSource : StiService
    {
        protected StiDataSource()
        {
        }

        protected StiDataSource(string nameInSource, string name)
        {
            NameInSource = nameInSource;
            Name = name;
            Alias = name;
        }

        [StiSerializable]
        public string Name { get; set; }

        [StiSerializable]
        public string Alias { get; set; }

        [StiSerializable]
        public string NameInSource { get; set; }

        public StiDictionary Dictionary { get; set; }

        public virtual StiDataColumnsCollection Columns { get; set; }

        public virtual StiDataParametersCollection Parameters { get; set; }

        /// <summary>
        /// The data of the source after Connect.
        /// </summary>
        public DataTable DataTable { get; set; }

        /// <summary>
        /// The current row's value of the column; DBNull without a row.
        /// </summary>
        public virtual object this[string columnName]
        {
            get
            {
                if (DataTable == null || Position < 0 || Position >= DataTable.Rows.Count)
                    return DBNull.Value;
                return DataTable.Rows[Position][columnName];
            }
        }

        public int Position { get; set; }

        public virtual void Connect(StiDataCollection datas, bool loadData)
        {
        }

        public virtual StiDataSource CreateNew()
        {
            return (StiDataSource)Activator.CreateInstance(GetType());
        }

        public virtual StiDataParameter AddParameter()
        {
            var parameter = new StiDataParameter();
            Parameters.Add(parameter);
            return parameter;
        }

        protected virtual Type GetDataAdapterType()
        {
            return null;
        }

        /// <summary>
        /// The registered adapter of the source's adapter type.
        /// </summary>
        public StiDataAdapterService GetDataAdapter()
        {
            var type = GetDataAdapterType();
            if (type == null)
                return null;
            return StiConfig.Services.GetServices(type).OfType<StiDataAdapterService>().FirstOrDefault();
        }

        public virtual JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = new JObject();
            json.AddPropertyString("Ident", GetType().Name);
            json.AddPropertyString("Name", Name);
            json.AddPropertyString("Alias", Alias);
            json.AddPropertyString("NameInSource", NameInSource);
            if (Columns != null)
                json.AddPropertyJObject("Columns", StiJsonHlp.SaveList(Columns, c => c.SaveToJsonObject(mode)));
            if (Parameters != null)
                json.AddPropertyJObject("Parameters", StiJsonHlp.SaveList(Parameters, p => p.SaveToJsonObject(mode)));
            return json;
        }
    }

    public enum StiSqlSourceType
    {
        Table,
        StoredProcedure
    }

    public class StiSqlSource : StiDataSource
    {
        public StiSqlSource()
        {
            Columns = new StiDataColumnsCollection(this);
            Parameters = new StiDataParametersCollection(this);
        }

        public StiSqlSource(string nameInSource, string name)
            : base(nameInSource, name)
        {
            Columns = new StiDataColumnsCollection(this);
            Parameters = new StiDataParametersCollection(this);
        }

        public virtual string SqlCommand { get; set; }

        public bool ConnectOnStart { get; set; }

        public bool AllowExpressions { get; set; }

        public bool ReconnectOnEachRow { get; set; }

        public StiSqlSourceType Type { get; set; }

        public int CommandTimeout { get; set; }

        public override JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = base.SaveToJsonObject(mode);
            json.AddPropertyStringNullOfEmpty("SqlCommand", SqlCommand);
            return json;
        }
    }

    public class StiDataColumn
    {
        public StiDataColumn()
        {
        }

        public StiDataColumn(string nameInSource, string name, string alias, Type type)
        {
            NameInSource = nameInSource;
            Name = name;
            Alias = alias;
            Type = type;
        }

        public StiDataColumn(string nameInSource, string name, string alias, Type type, string key)
            : this(nameInSource, name, alias, type)
        {
            Key = key;
        }

        [StiSerializable]
        public string Name { get; set; }

        [StiSerializable]
        public string Alias { get; set; }

        [StiSerializable]
        public string NameInSource { get; set; }

        /// <summary>
        /// The key that identifies the column's data (e.g. the id of the item it reads).
        /// </summary>
        [StiSerializable]
        public string Key { get; set; }

        [StiSerializable]
        public virtual Type Type { get; set; } = typeof(object);

        public StiDataSource DataSource { get; set; }

        public virtual JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = new JObject();
            json.AddPropertyString("Ident", GetType().Name);
            json.AddPropertyString("Name", Name);
            json.AddPropertyString("NameInSource", NameInSource);
            json.AddPropertyString("Alias", Alias);
            json.AddPropertyString("Type", Type?.FullName);
            return json;
        }
    }

    public class StiDataColumnsCollection : List<StiDataColumn>
    {
        private readonly StiDataSource source;

        public StiDataColumnsCollection(StiDataSource source)
        {
            this.source = source;
        }

        public StiDataColumn this[string name]
        {
            get { return this.FirstOrDefault(c => c.Name == name); }
        }

        public new void Add(StiDataColumn column)
        {
            column.DataSource = source;
            base.Add(column);
        }

        public new void AddRange(IEnumerable<StiDataColumn> columns)
        {
            foreach (var column in columns)
                Add(column);
        }
    }

    public class StiDataParameter
    {
        [StiSerializable]
        public string Name { get; set; } = "Parameter";

        [StiSerializable]
        public virtual int Size { get; set; }

        [StiSerializable]
        public virtual int Type { get; set; }

        public StiDataSource DataSource { get; set; }

        public virtual JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            var json = new JObject();
            json.AddPropertyString("Ident", GetType().Name);
            json.AddPropertyString("Name", Name);
            json.AddPropertyInt("Type", Type);
            json.AddPropertyInt("Size", Size);
            return json;
        }
    }

    public class StiDataParametersCollection : List<StiDataParameter>
    {
        private readonly StiDataSource source;

        public StiDataParametersCollection(StiDataSource source)
        {
            this.source = source;
        }

        public new void Add(StiDataParameter parameter)
        {
            parameter.DataSource = source;
            base.Add(parameter);
        }
    }

    public abstract class StiDataAdapterService : StiService
    {
        public virtual Type GetDataSourceType()
        {
            return typeof(StiDataSource);
        }

        public virtual void ConnectDataSourceToData(StiDictionary dictionary, StiDataSource dataSource, bool loadData)
        {
        }

        /// <summary>
        /// A new source of the adapter's source type, added to the dictionary when asked.
        /// </summary>
        public virtual StiDataSource Create(StiDictionary dictionary, bool addToDictionary)
        {
            var source = (StiDataSource)Activator.CreateInstance(GetDataSourceType());
            source.Dictionary = dictionary;
            if (addToDictionary)
                dictionary.DataSources.Add(source);
            return source;
        }
    }

    public class StiVirtualAdapterService : StiDataAdapterService
    {
    }

    public class StiCsvAdapterService : StiDataAdapterService
    {
    }

    public class StiCrossTabAdapterService : StiDataAdapterService
    {
    }
}

/*
 * Base for report columns bound to an item, ItemInstance from the framework. It stores the binding
 * as ConnectionInternalID, ConnectionID, ConnectionName and ConnectionPath. The ID, name, initial
 * value, item and full path are resolved through ReportHlp against the owning DataSource, so
 * results depend on the column already belonging to a source. Connect fills the four fields from
 * an item, and Disconnect clears them.
 */
using System;
using System.ComponentModel;
using SelbeLia.Report.Interfaces;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Dictionary;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Report.Common.Columns
{
    public abstract class ScadaConnectColumn : ScadaColumnBase, IConnectedToScada
    {
        private string _connectionName;
        
        protected ScadaConnectColumn() { }

        /// <summary>
        /// The info's DisplayName serves as name in source, name and alias alike, and its ValueType
        /// becomes the column type. A null info throws NullReferenceException.
        /// </summary>
        protected ScadaConnectColumn(ConnectionInfo info)
            : base(info.DisplayName, info.DisplayName, info.DisplayName, info.ValueType)
        {
            ConnectionInternalID = info.InternalID;
            ConnectionID = info.ID;
            ConnectionName = info.Name;
            ConnectionPath = info.Path;
        }

        protected ScadaConnectColumn(string nameInSource, string name, string alias, ConnectionInfo info)
            : base(nameInSource, name, alias, info.ValueType)
        {
            ConnectionInternalID = info.InternalID;
            ConnectionID = info.ID;
            ConnectionName = info.Name;
            ConnectionPath = info.Path;
        }

        /// <summary>
        /// This is the full-argument constructor that the converters' InstanceDescriptor calls with
        /// eight values, so its parameter order must match theirs.
        /// </summary>
        protected ScadaConnectColumn(string nameInSource, string name, string alias, Type type, int connectionInternalID, string connectionID, string connectionName, string connectionPath)
            : base(nameInSource, name, alias, type)
        {
            ConnectionInternalID = connectionInternalID;
            ConnectionID = connectionID;
            ConnectionName = connectionName;
            ConnectionPath = connectionPath;
        }

        [DisplayName("ID связи")]
        [Description("ID связи с переменной дерева объектов")]
        [StiCategory("Data")]
        public string ConnectionIdDisplay
        {
            get
            {
                return ReportHlp.GetConnectionID(DataSource, ConnectionID, ConnectionName);
            }
            set
            {
                ReportHlp.SetConnectionID(DataSource, value, this);
            }
        }

        [DisplayName("Имя связи")]
        [Description("Имя связи с переменной дерева объектов")]
        [StiCategory("Data")]
        public string ConnectionNameDisplay
        {
            get
            {
                return ReportHlp.GetConnectionName(DataSource, ConnectionID, ConnectionName);
            }
            set
            {
                ReportHlp.SetConnectionName(DataSource, value, this);
            }
        }

        [DisplayName("Дополнительный путь")]
        [Description("Дополнительный путь для связи со сложной переменной дерева объектов")]
        [StiCategory("Data")]
        public string ConnectionPathDisplay
        {
            get
            {
                return ConnectionPath;
            }
            set
            {
                ConnectionPath = value;
            }
        }

        [DisplayName("Начальное значение")]
        [StiCategory("Data")]
        public string InitialValue
        {
            get
            {
                return ReportHlp.GetInitialValue(DataSource, ConnectionID, ConnectionName);
            }
        }

        public override JObject SaveToJsonRt(Stimulsoft.Base.StiJsonSaveMode mode)
        {
            var jObject = base.SaveToJsonRt(mode);
            // Adds the resolved full path under the key "Ref" to the runtime JSON, after the base
            // column properties.
            jObject.AddPropertyStringNullOfEmpty("Ref", ConnectionFullPath);
            return jObject;
        }

        #region IScadaItem Members

        [Browsable(false)]
        public ItemInstance Item
        {
            get
            {
                return ReportHlp.GetItem(DataSource, ConnectionID, ConnectionName);
            }
        }

        [Browsable(false)]
        public string ConnectionFullPath
        {
            get
            {
                return ReportHlp.GetConnectionFullPath(DataSource, ConnectionID, ConnectionName, ConnectionPath);
            }
        }
        #endregion

        #region IScadaColumn Members

        [Browsable(false)]
        [StiSerializable]
        public int ConnectionInternalID { get; set; }

        [Browsable(false)]
        [StiSerializable]
        public string ConnectionID { get; set; }

        [Browsable(false)]
        [StiSerializable]
        public string ConnectionName
        {
            get
            {
                // The name is loaded lazily. While the stored name is null or empty, each read
                // asks ReportHlp for the item name by ConnectionID and caches the result. If the
                // lookup yields an empty name, the lookup repeats on the next read. After
                // Disconnect, the next read queries with a null ConnectionID.
                if (String.IsNullOrEmpty(_connectionName))
                {
                    return _connectionName = ReportHlp.GetItemName(ConnectionID, DataSource);
                }
                return _connectionName;
            }
            set { _connectionName = value; }
        }

        [Browsable(false)]
        [StiSerializable]
        public string ConnectionPath { get; set; }
        #endregion

        #region IConnectedToScada Members

        public void Connect(ItemInstance item)
        {
            // The item is turned into connection info against this column's DataSource, with false
            // as the third argument. All four binding fields then come from that one info.
            var info = ReportHlp.CreateConnectionInfo(item, DataSource, false);
            
            ConnectionID = info.ID;
            ConnectionName = info.Name;
            ConnectionPath = info.Path;
            ConnectionInternalID = info.InternalID;
        }
        
        /// <summary>
        /// Clears the binding: the three strings become null and the internal ID becomes 0.
        /// </summary>
        public void Disconnect()
        {
            ConnectionID = null;
            ConnectionName = null;
            ConnectionPath = null;
            ConnectionInternalID = 0;
        }
        #endregion

    }
}

using System;
using System.ComponentModel;
using SelbeLia.Report.Common.Columns;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Serializing;

namespace SelbeLia.Report.Common.Parameters
{
    /// <summary>
    /// Parameter of an archive source (start, end, resample interval) that may take its value from a
    /// tree item; while it is connected, the variable source reads that item through ColumnInternal.
    /// </summary>
    [TypeConverter(typeof(ScadaArchiveConnectParameterConverter))]
    [StiSerializable(StiSerializationVisibility.Reference)]
    public class ScadaArchiveConnectParameter : ScadaConnectParameter
    {
        private ScadaVariableConnectColumn _columnInternal;

        public ScadaArchiveConnectParameter()
        {
        }

        public ScadaArchiveConnectParameter(string name, string nameInternal, Type type)
            : base(name, nameInternal, type)
        {
        }

        public ScadaArchiveConnectParameter(string name, string nameInternal, Type type, int connectionInternalID,
            string connectionID, string connectionName, string connectionPath)
            : base(name, nameInternal, type, connectionInternalID, connectionID, connectionName, connectionPath)
        {
        }

        /// <summary>
        /// The variable column of the connected item, named as the parameter; null while not connected.
        /// </summary>
        [Browsable(false)]
        public ScadaVariableConnectColumn ColumnInternal
        {
            get
            {
                if (string.IsNullOrEmpty(ConnectionID))
                    return null;
                return _columnInternal ?? (_columnInternal = new ScadaVariableConnectColumn(Name, Name, Name,
                    TypeInternal, ConnectionInternalID, ConnectionID, ConnectionName, ConnectionPath));
            }
        }

        public override void Connect(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance item)
        {
            base.Connect(item);
            _columnInternal = null;
        }

        public override void Disconnect()
        {
            base.Disconnect();
            _columnInternal = null;
        }

        /// <summary>
        /// The runtime reads the parameter by its internal name (startTime, endTime, resampleInterval).
        /// </summary>
        public override JObject SaveToJsonRt(StiJsonSaveMode mode)
        {
            var jObject = base.SaveToJsonRt(mode);
            jObject.AddPropertyString(nameof(NameInternal), NameInternal);
            jObject.AddPropertyStringNullOfEmpty("Ref", ConnectionFullPath);
            return jObject;
        }
    }
}

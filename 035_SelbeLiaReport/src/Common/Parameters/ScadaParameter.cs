/*
 * Defines two abstract report parameter bases: one with no link to the object tree, and one bound
 * to a tree item through an ID, a name, an extra path and an internal ID. The four link fields are
 * serialized and hidden from the property grid. The visible "Data" properties resolve them through
 * ReportHlp against DataSource. Connect fills all four fields from one ConnectionInfo, and
 * Disconnect clears them.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Common;
using System;
using System.ComponentModel;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common.Parameters {
  public abstract class ScadaNotConnectParameter : ScadaParameterBase {
    public ScadaNotConnectParameter() {
    }

    public ScadaNotConnectParameter(string name, string nameInternal, Type type) : base(name, nameInternal, type) {
    }
  }

  public abstract class ScadaConnectParameter : ScadaParameterBase, Interfaces.IConnectedToScada {
    string _connectionName;

    protected ScadaConnectParameter() {
    }

    protected ScadaConnectParameter(string name, string nameInternal, Type type) : base(name, nameInternal, type) {
    }

    protected ScadaConnectParameter(string name, string nameInternal, Type type, int connectionInternalID, string connectionID, string connectionName, string connectionPath) : base(name, nameInternal, type) {
      ConnectionInternalID = connectionInternalID;
      ConnectionID = connectionID;
      ConnectionName = connectionName;
      ConnectionPath = connectionPath;
    }

    [DisplayName("ID связи")]
    [StiCategory("Data")]
    [Description("ID связи с переменной дерева объектов")]
    public string ConnectionIdDisplay {
      // Both ID and name go to the helper, so either can be used to find the item. The setter
      // passes this so the helper can write back into this parameter's fields.
      get { return ReportHlp.GetConnectionID(DataSource, ConnectionID, ConnectionName); }
      set { ReportHlp.SetConnectionID(DataSource, value, this); }
    }

    [DisplayName("Имя связи")]
    [StiCategory("Data")]
    [Description("Имя связи с переменной дерева объектов")]
    public string ConnectionNameDisplay {
      get { return ReportHlp.GetConnectionName(DataSource, ConnectionID, ConnectionName); }
      set { ReportHlp.SetConnectionName(DataSource, value, this); }
    }

    [DisplayName("Дополнительный путь")]
    [StiCategory("Data")]
    [Description("Дополнительный путь для связи со сложной переменной дерева объектов")]
    public string ConnectionPathDisplay {
      // Unlike ID and name, the path is stored as typed, with no lookup.
      get { return ConnectionPath; }
      set { ConnectionPath = value; }
    }

    [DisplayName("Начальное значение")]
    [StiCategory("Data")]
    public string InitialValue {
      // Read-only. It is recomputed on each read from the current connection.
      get { return ReportHlp.GetInitialValue(DataSource, ConnectionID, ConnectionName); }
    }

    [Browsable(false)]
    public ItemInstance Item {
      get { return ReportHlp.GetItem(DataSource, ConnectionID, ConnectionName); }
    }

    [Browsable(false)]
    public string ConnectionFullPath {
      get { return ReportHlp.GetConnectionFullPath(DataSource, ConnectionID, ConnectionName, ConnectionPath); }
    }

    [StiSerializable]
    [Browsable(false)]
    public int ConnectionInternalID { get; set; }

    [StiSerializable]
    [Browsable(false)]
    public string ConnectionID { get; set; }

    [StiSerializable]
    [Browsable(false)]
    public string ConnectionName {
      get {
        // Lazy cache: a null or empty name is looked up from ConnectionID and stored. A lookup
        // that returns empty is retried on the next read.
        if(string.IsNullOrEmpty(_connectionName))
          return _connectionName = ReportHlp.GetItemName(ConnectionID, DataSource);

        return _connectionName;
      }
      set {
        _connectionName = value;
      }
    }

    [StiSerializable]
    [Browsable(false)]
    public string ConnectionPath { get; set; }

    public virtual void Connect(ItemInstance item) {
      // The false argument and DataSource are passed straight to the helper that builds the
      // connection info.
      ConnectionInfo e = ReportHlp.CreateConnectionInfo(item, DataSource, false);

      ConnectionID = e.ID;
      ConnectionName = e.Name;
      ConnectionPath = e.Path;
      ConnectionInternalID = e.InternalID;
    }

    public virtual void Disconnect() {
      ConnectionID = null;
      // A later read of ConnectionName will try a lookup with the ID just set to null.
      ConnectionName = null;
      ConnectionPath = null;
      // Zero is also the value an unset int field holds.
      ConnectionInternalID = 0;
    }
  }
}

/*
 * Serves as the base Stimulsoft SQL database entry for SCADA-service connections, which have no
 * user-editable connection string. Name and Alias are serialized but hidden from the designer.
 * Both connection-string members read empty through this type, and editing is disabled. JSON
 * saving switches between runtime and ordinary output on ReportHlp.IsJsonRt, as the column base
 * does, and data adapters are resolved to ScadaAdapterBase.
 */
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Dictionary;
using System;
using System.ComponentModel;

namespace SelbeLia.Report.Common.Databases;

public abstract class ScadaDatabaseBase : StiSqlDatabase
{
    protected ScadaDatabaseBase() { }

    /// <summary>
    /// With a single argument, the name doubles as the alias.
    /// </summary>
    protected ScadaDatabaseBase(string name)
    {
        Name = name;
        Alias = name;
    }

    protected ScadaDatabaseBase(string name, string alias)
    {
        Name = name;
        Alias = alias;
    }
    
    [Browsable(false)]
    [StiSerializable(StiSerializationVisibility.None)]
    public override bool IsScadaService => true;

    
    [Browsable(false)]
    [StiSerializable]
    public new string Name
    {
        get => base.Name;
        set => base.Name = value;
    }
    
    [Browsable(false)]
    [StiSerializable]
    public new string Alias
    {
        get => base.Alias;
        set => base.Alias = value;
    }
    
    /// <summary>
    /// These members hide the base ones with new, so the empty values apply only when the object is
    /// accessed through this type.
    /// </summary>
    [Browsable(false)]
    [StiSerializable(StiSerializationVisibility.None)]
    public new string ConnectionString => string.Empty;

    [Browsable(false)]
    [StiSerializable(StiSerializationVisibility.None)]
    public new string ConnectionStringEncrypted => string.Empty;
    
    [Browsable(false)]
    [StiSerializable(StiSerializationVisibility.None)]
    public override bool CanEditConnectionString => false;

    /// <summary>
    /// Derived databases override only the writer they need. Both default to the standard
    /// Stimulsoft JSON.
    /// </summary>
    public override Stimulsoft.Base.Json.Linq.JObject SaveToJsonObject(Stimulsoft.Base.StiJsonSaveMode mode)
    {
        return ReportHlp.IsJsonRt ? SaveToJsonRt(mode) : SaveToJson(mode);
    }

    public virtual Stimulsoft.Base.Json.Linq.JObject SaveToJson(Stimulsoft.Base.StiJsonSaveMode mode) => base.SaveToJsonObject(mode);

    public virtual Stimulsoft.Base.Json.Linq.JObject SaveToJsonRt(Stimulsoft.Base.StiJsonSaveMode mode) => base.SaveToJsonObject(mode);

    /// <summary>
    /// Tells the Stimulsoft dictionary which adapter type to use for data from these databases.
    /// </summary>
    protected override Type GetDataAdapterType() => typeof(Adapters.ScadaAdapterBase);
}

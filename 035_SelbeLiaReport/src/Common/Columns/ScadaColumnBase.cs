/*
 * Provides the shared base for SCADA report columns on top of Stimulsoft's data column. It
 * re-exposes the name, alias, source name and type with designer attributes, and refreshes the
 * data source's dictionary entry whenever the name or alias is set. JSON saving goes through one
 * override that picks the runtime or the ordinary writer from ReportHlp.IsJsonRt, so derived
 * columns override only the variant they change. The ICustomTypeDescriptor implementation gives
 * the standard descriptors, except that properties are passed through BrowsablePropertyAttribute
 * filtering, so IsShow* properties on derived columns can hide settings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FB;
using Stimulsoft.Base.Design;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Dictionary.Design;

namespace SelbeLia.Report.Common.Columns;

public abstract class ScadaColumnBase : StiDataColumn, ICustomTypeDescriptor
{
    protected ScadaColumnBase()
    { }

    protected ScadaColumnBase(string nameInSource, string name, string alias, Type type)
        : base(nameInSource, name, alias, type)
    { }

    /// <summary>
    /// Gets or sets a column name.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> that represents the column name.
    /// </returns>
    [StiSerializable]
    [StiCategory("Data")]
    [DefaultValue("Column")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Gets or sets a column name.")]
    [ParenthesizePropertyName(true)]
    public new string Name
    {
        get => base.Name;
        // Every assignment, even one with the same value, refreshes the dictionary of the owning
        // data source so the renamed column shows up there.
        set
        {
            base.Name = value;
            ReportHlp.RefreshDictionary(DataSource);
        }
    }

    /// <summary>
    /// Gets or sets an alias of column data.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> object that represents an alias of column data.
    /// </returns>
    [StiSerializable]
    [Browsable(false)]
    [Description("Gets or sets an alias of column data.")]
    [StiCategory("Data")]
    [DefaultValue("Column")]
    [ParenthesizePropertyName(true)]
    public new string Alias
    {
        get => base.Alias;
        set
        {
            base.Alias = value;
            ReportHlp.RefreshDictionary(DataSource);
        }
    }

    /// <summary>
    /// Gets or sets a column original name.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> object that represents the original column name.
    /// </returns>
    [StiCategory("Data")]
    [DefaultValue("Column")]
    [Browsable(false)]
    [Description("Gets or sets a column original name.")]
    [RefreshProperties(RefreshProperties.All)]
    [ParenthesizePropertyName(true)]
    public new string NameInSource
    {
        get => base.NameInSource;
        set => base.NameInSource = value;
    }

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
    [TypeConverter(typeof(StiTypeConverter))]
    [Editor(typeof(StiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Gets or sets the type of column data.")]
    public new Type Type
    {
        get => base.Type;
        set => base.Type = value;
    }

    /// <summary>
    /// The single serialization entry point. The ReportHlp.IsJsonRt flag chooses between the two
    /// virtual writers below, and both default to the standard Stimulsoft output.
    /// </summary>
    public override Stimulsoft.Base.Json.Linq.JObject SaveToJsonObject(Stimulsoft.Base.StiJsonSaveMode mode)
    {
        return ReportHlp.IsJsonRt ? SaveToJsonRt(mode) : SaveToJson(mode);
    }

    public virtual Stimulsoft.Base.Json.Linq.JObject SaveToJson(Stimulsoft.Base.StiJsonSaveMode mode) =>
        base.SaveToJsonObject(mode);

    public virtual Stimulsoft.Base.Json.Linq.JObject SaveToJsonRt(Stimulsoft.Base.StiJsonSaveMode mode) =>
        base.SaveToJsonObject(mode);

    #region Реализация по умолчанию для FB.BrowsablePropertyAttribute

    /// <summary>
    /// Each TypeDescriptor call passes noCustomTypeDesc = true, so it reads this type's metadata
    /// directly instead of calling back into this ICustomTypeDescriptor implementation, which would
    /// recurse.
    /// </summary>
    public virtual AttributeCollection GetAttributes()
    {
        return TypeDescriptor.GetAttributes(this, true);
    }

    public virtual string GetClassName()
    {
        return TypeDescriptor.GetClassName(this, true);
    }

    public virtual string GetComponentName()
    {
        return TypeDescriptor.GetComponentName(this, true);
    }

    public virtual TypeConverter GetConverter()
    {
        return TypeDescriptor.GetConverter(this, true);
    }

    public virtual EventDescriptor GetDefaultEvent()
    {
        return TypeDescriptor.GetDefaultEvent(this, true);
    }

    public virtual PropertyDescriptor GetDefaultProperty()
    {
        return TypeDescriptor.GetDefaultProperty(this, true);
    }

    public virtual object GetEditor(Type editorBaseType)
    {
        return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    public virtual EventDescriptorCollection GetEvents()
    {
        return TypeDescriptor.GetEvents(this, true);
    }

    public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
        return TypeDescriptor.GetEvents(this, attributes, true);
    }

    public virtual PropertyDescriptorCollection GetProperties()
    {
        return GetProperties(null);
    }

    public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
        // Collects the standard property descriptors, then hands them to
        // BrowsablePropertyAttribute.FilterProperties with this instance. This lets attributes
        // such as BrowsableProperty(nameof(IsShowMain)) hide properties for the instance's current
        // state.
        var properties = TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>().ToArray();
        var filteredProperties = BrowsablePropertyAttribute.FilterProperties(properties, this);
        return filteredProperties;
    }

    /// <summary>
    /// Every property descriptor belongs to this column itself, so the designer edits the column
    /// directly.
    /// </summary>
    public virtual object GetPropertyOwner(PropertyDescriptor pd)
    {
        return this;
    }

    #endregion Реализация по умолчанию для FB.BrowsablePropertyAttribute
}

/*
 * Describes a property's kind, plus its ST type name and type hash.
 */
namespace BelvaLia.Interpreters.Core.Elements.Base
{
    public interface IPropertyDescription
    {
        PropertyType Type { get; }
        string STType { get; set; }
        uint TypeHash { get; set; }
    }
}

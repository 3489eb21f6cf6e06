/*
 * Exposes a properties object and finds a PropertyDescriptor by property name.
 */
namespace AlvaVio.Framework.Core.Services.Base
{
    using global::System.ComponentModel;

    public interface IPropertiesObjectProvider
    {
        object PropertiesObject { get; }

        PropertyDescriptor FindProperty(string name);

    }
}

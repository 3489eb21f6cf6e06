using System.ComponentModel;
using System.Windows;

namespace AlvaVio.Library.Property.Inheritance
{
    /// <summary>
    /// Объект поддерживающий механизм наследования свойств.
    /// </summary>
    [Inherit]
    public class InheritableSettings : CommonSettings
    {
    }
}

using System.ComponentModel;
using System.Windows;
using AlvaVio.Library.Property.VisualTreeHelpers;
using AlvaVio.Library.Property.History;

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

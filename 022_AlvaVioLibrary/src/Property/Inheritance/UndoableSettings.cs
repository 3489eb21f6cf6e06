using System.ComponentModel;
using AlvaVio.Library.Property.UndoRedo;

namespace AlvaVio.Library.Property.Inheritance
{
    /// <summary>
    /// Объект с функцией отмены действий и историей изменений.
    /// </summary>
    [UndoRedo]
    public class UndoableSettings : CommonSettings
    {
    }
}

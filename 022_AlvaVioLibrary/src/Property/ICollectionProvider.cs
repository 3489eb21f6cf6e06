using System.Collections;

namespace AlvaVio.Library.Property
{
    /// <summary>
    /// Источник списка значений свойства для редактора (выбор из коллекции).
    /// </summary>
    public interface ICollectionProvider
    {
        bool IsEditableCollection { get; }

        ICollection Collection { get; }
    }
}

using AlvaVio.Library.Property.UndoRedo;

namespace AlvaVio.Library.Property.Inheritance
{
    /// <summary>
    /// Объект поддерживающий механизм наследования свойств, сохраняет историю измененний свойств. 
    /// См. здесь: http://ru.wikipedia.org/wiki/%D0%90%D0%BD%D0%B4%D0%BE_(%D0%B0%D1%80%D1%85%D0%B8%D1%82%D0%B5%D0%BA%D1%82%D1%83%D1%80%D0%BD%D0%BE%D0%B5_%D1%80%D0%B5%D1%88%D0%B5%D0%BD%D0%B8%D0%B5)
    /// </summary>
    [UndoRedo]
    public class InheritableUndoableSettings : InheritableSettings
    {
    }
}

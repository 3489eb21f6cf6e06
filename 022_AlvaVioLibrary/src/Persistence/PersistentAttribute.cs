using System;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// Запись значения, равного значению по умолчанию.
    /// </summary>
    public enum DefaultValuePersistence
    {
        Show,
        Hide
    }

    /// <summary>
    /// Правила сохранения свойства: имя элемента (Name, для коллекций - и XmlItemName элементов),
    /// запись null, значения по умолчанию и пустой коллекции.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PersistentAttribute : Attribute
    {
        public PersistentAttribute()
        {
            SerializeNull = true;
        }

        public string Name { get; set; }

        public string XmlItemName { get; set; }

        public bool SerializeNull { get; set; }

        public DefaultValuePersistence SerializeDefaultValue { get; set; }

        public object DefaultValue { get; set; }

        public bool AllowEmptyCollection { get; set; }
    }
}

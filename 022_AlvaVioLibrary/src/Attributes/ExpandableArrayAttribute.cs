using System;

namespace AlvaVio.Library
{
    /// <summary>
    /// Свойство-коллекция, элементы которой показываются раскрываемыми, с подписью из свойства элемента.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExpandableArrayAttribute : Attribute
    {
        public ExpandableArrayAttribute(string namePropertyName)
        {
            NamePropertyName = namePropertyName;
        }

        public string NamePropertyName { get; private set; }
    }
}

using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Базовый элемент модели с идентификатором и ссылкой на родителя.
    /// </summary>
    public class BaseIDElement
    {
        public UID ID;

        public UID Parent;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string ShortName;

        /// <summary>
        /// Идентификатор объекта проекта, из которого построен элемент (для сообщений).
        /// </summary>
        [XmlAttribute]
        public long Tag;

        public BaseIDElement()
        {
        }

        public BaseIDElement(UID parent)
        {
            Parent = parent;
        }
    }
}

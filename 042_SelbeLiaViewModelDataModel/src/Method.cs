using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Метод элемента.
    /// </summary>
    public class Method : BaseIDElement
    {
        [XmlAttribute]
        public string Role;

        public Parameter[] Parameters;

        public Method(UID parent)
            : base(parent)
        {
        }

        public Method()
        {
        }
    }
}

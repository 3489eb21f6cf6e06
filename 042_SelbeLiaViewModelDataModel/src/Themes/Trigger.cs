using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel.Themes
{
    /// <summary>
    /// Триггер: при выполнении условий Conditions выполняются Setters.
    /// </summary>
    public class Trigger : BaseIDElement
    {
        public Action[] Setters;

        public Condition[] Conditions;

        public Trigger(UID parent) : base(parent) { }

        public Trigger() { }
    }

    /// <summary>
    /// Условие триггера: Operand сравнивается с Value по Comparer; вложенные условия в Conditions.
    /// </summary>
    public class Condition : BaseIDElement
    {
        [XmlAttribute]
        public string Role;

        [XmlAttribute]
        public string Comparer;

        public Parameter Operand;

        public Parameter Value;

        public Condition[] Conditions;

        public Condition(UID parent) : base(parent) { }

        public Condition() { }
    }
}

namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Элемент списка значений перечисления: Name показывается, Value хранится.
    /// </summary>
    public class EnumValue
    {
        private readonly string _name;
        private readonly object _value;

        public EnumValue(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
        }

        public object Value
        {
            get { return _value; }
        }
    }
}

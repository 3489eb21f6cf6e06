namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Интерфейсный тип для описания перечислений.
    /// </summary>
    [System.Serializable]
    public class LocalizedEnumStruct
    {
        /// <summary>
        /// Значение.
        /// </summary>
        public object Value;

        /// <summary>
        /// Локализованное имя.
        /// </summary>
        public string Name;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public LocalizedEnumStruct(object value, string name)
        {
            // Value holds the enum member, Name its localized display name; neither is checked for
            // null.
            Value = value;
            Name = name;
        }

        /// <summary>
        /// Возвращает локализованное имя.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The list box displays items through this, so Name is the visible text.
            return Name;
        }
    }
}

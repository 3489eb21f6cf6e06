using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Для информации о событии изменения агрегата контрола.
    /// </summary>
    [ComVisible(true)]
    public class LocalizedEnumSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Single selected item passed to handlers; handlers may replace it.
        /// </summary>
        private LocalizedEnumStruct _localizedEnum;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        /// <param name="locallizedEnum"></param>
        public LocalizedEnumSelectionEventArgs(LocalizedEnumStruct locallizedEnum)
        {
            _localizedEnum = locallizedEnum;
        }

        /// <summary>
        /// Выбранный тип перечисления, можно считывать и записывать результат,
        /// таким образом изменяя поведение 
        /// </summary>
        public LocalizedEnumStruct LocalizedEnum
        {
            get { return _localizedEnum; }
            set { _localizedEnum = value; }
        }
    }
}

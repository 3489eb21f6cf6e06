using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Для информации о событии изменения агрегата контрола.
    /// </summary>
    [ComVisible(true)]
    public class LocalizedEnumMultiplySelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Selected items passed to handlers; the array is shared, not copied, so handlers may
        /// replace it.
        /// </summary>
        private LocalizedEnumStruct[] _localizedEnum;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="qualities"></param>
        public LocalizedEnumMultiplySelectionEventArgs(LocalizedEnumStruct[] qualities)
        {
            _localizedEnum = qualities;
        }

        /// <summary>
        /// Выбранные типы перечислений, можно считывать и записывать результат,
        /// таким образом изменяя поведение 
        /// </summary>
        public LocalizedEnumStruct[] LocalizedEnum
        {
            get { return _localizedEnum; }
            set { _localizedEnum = value; }
        }
    }
}

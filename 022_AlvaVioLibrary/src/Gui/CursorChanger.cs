using System.Windows.Forms;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Switches the cursor for a using block and puts the previous one back on Dispose.
    /// </summary>
    public class CursorChanger : System.IDisposable
    {
        #region Fields

        /// <summary>
        /// Представляет оригинальный курсор.
        /// </summary>
        private Cursor _originalCursor;

        #endregion


        #region Constructor

        public CursorChanger(bool notRestore = false)
            : this(Cursors.WaitCursor, notRestore)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="newCursor">Новый курсор для применения.</param>
        public CursorChanger(Cursor newCursor, bool notRestore = false)
        {
            // If the cursor is already the requested one, nothing is stored, so Dispose leaves it
            // unchanged.
            if (Cursor.Current != newCursor)
            {
                // With notRestore the new cursor stays after Dispose because no original is kept.
                if (notRestore)
                {
                    _originalCursor = null;
                }
                else
                {
                    _originalCursor = Cursor.Current;
                }
                
                Cursor.Current = newCursor;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
        /// </summary>
        public void Dispose()
        {
            if (_originalCursor != null)
            {
                Cursor.Current = _originalCursor;
            }
        }
        #endregion
    }
}

using System;
using System.Drawing;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Класс, который представляет элемент управления DataGrid с событием начала редактирования.
    /// </summary>
    public class DataGridEx : System.Windows.Forms.DataGrid
    {
        public DataGridEx()
        {
        }

        /// <summary>
        /// StartedEditing is raised after the base class has begun editing the cell.
        /// </summary>
        protected override void ColumnStartedEditing(Rectangle bounds)
        {
            base.ColumnStartedEditing(bounds);
            if (StartedEditing != null)
            {
                StartedEditing(this, EventArgs.Empty);
            }
        }

        public event System.EventHandler StartedEditing;
    }
}

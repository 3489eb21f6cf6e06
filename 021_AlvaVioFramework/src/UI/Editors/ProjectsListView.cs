/*
 * Opens a project when a row of this list is double-clicked. FindAncestor walks up from the
 * click's original source to a ListViewItem. If the list sits inside an OpenProjectDialog,
 * ApplicationCommands.Open runs on that dialog with the list's Tag as parameter. The base handler
 * runs afterwards in every case.
 */
using AlvaVio.Framework.UI.Tables;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Framework.UI.Dialogs;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Контрол списка открытых проектов для дерева проектов
    /// </summary>
    public class ProjectsListView : AsyncListViewControl
    {
        /// <summary>
        /// Обработчик двойного щелчка ЛК мыши
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            ListViewItem icProxy = e.OriginalSource.FindAncestor<ListViewItem>();
            if (icProxy != null)
            {
                OpenProjectDialog prjDialog = this.FindAncestor<OpenProjectDialog>();
                if (prjDialog != null)
                {
                    ApplicationCommands.Open.Execute(Tag, prjDialog);
                }
            }
            base.OnMouseDoubleClick(e);
        }
    }
}

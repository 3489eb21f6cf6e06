/*
 * Sets up the project tree as a TableControl. It uses a theme style keyed by ProjectsTable,
 * headers that cannot be renamed, single-column sorting and ItemInstanceComparer. Views and
 * groupings are component resources keyed by ProjectsTable and the requested name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Library.CustomControls;
namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Делает из наследника табличный контрол дерева проектов
    /// </summary>
    public class ProjectsTable : TableControl<ProjectsTable>
    {
        static ProjectsTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectsTable),
                new FrameworkPropertyMetadata(typeof(ProjectsTable)));
        }
        public ProjectsTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            defaultComparer = new ItemInstanceComparer();
        }
        public override ViewBase GetView(string res)
        {
            // Returns null if nothing is stored under that key or the resource is not a ViewBase.
            return this.TryFindResource(new ComponentResourceKey(typeof(ProjectsTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(ProjectsTable), res)) as CollectionViewSource;
        }
    }
}

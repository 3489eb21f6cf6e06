/*
 * Sets up the project's layer list as a TableControl. It uses a theme style keyed by LayersTable,
 * fixed headers, single-column sorting and ItemInstanceComparer. GetView and GetGroup look up
 * component resources keyed by LayersTable and the given name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Library.CustomControls;
namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Делает из наследника табличный контрол списка слоёв проекта
    /// </summary>
    public class LayersTable : TableControl<LayersTable>
    {
        static LayersTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayersTable),
                new FrameworkPropertyMetadata(typeof(LayersTable)));
        }
        public LayersTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            defaultComparer = new ItemInstanceComparer();
        }
        public override ViewBase GetView(string res)
        {
            return this.TryFindResource(new ComponentResourceKey(typeof(LayersTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            // TryFindResource searches up the element tree and then the application and theme
            // resources, so a missing key gives null rather than an exception.
            return TryFindResource(new ComponentResourceKey(typeof(LayersTable), res)) as CollectionViewSource;
        }
    }
}

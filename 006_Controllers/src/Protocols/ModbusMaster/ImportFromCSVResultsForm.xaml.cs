/*
 * Shows the result of a CSV import as a checkable tree. The form takes a root ItemDefElement,
 * loads it into the Sources tree control, and sets DialogResult to true only through the OK
 * button. ItemDefElement wraps an ItemDef and its nested Elements behind the ITreeViewElement
 * interface that the tree control reads.
 */
using System.Collections.Generic;

using FB;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.CustomWindows;
using AlvaVio.OPC;

using Controllers.Configuration;
using Controllers.ModuleTypes;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// Interaction logic for ImportFromCSVResultsForm.xaml
    /// </summary>
    public partial class ImportFromCSVResultsForm : DialogWindow
    {
        private readonly ItemDefElement _root;

        public ImportFromCSVResultsForm(ItemDefElement root)
        {
            _root = root;

            InitializeComponent();

            // Tree updates are held off while the tree is filled. The single added tree is
            // Trees[0], so all its groups start selected and fully expanded.
            Sources.suspended = true;
            Sources.AddTree(_root);
            Sources.Trees[0].GroupSelected = true;
            Sources.ExpandAll(true);
            Sources.suspended = false;
        }

        private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes without setting DialogResult, unlike buttonOK_Click.
            Close();
        }
    }

    public class ItemDefElement : ITreeViewElement
    {
        public List<ItemDefElement> Elements;

        public ItemDef ItemDef;

        public ItemDefElement(ItemDef itemDef)
        {
            ItemDef = itemDef;
        }

        public string Name
        {
            get { return ItemDef.Name; }
        }

        /// <summary>
        /// The wrapper instance itself is the key, so two wrappers of the same ItemDef count as
        /// different nodes.
        /// </summary>
        public object GetKey()
        {
            return this;
        }

        List<ITreeViewElement> ITreeViewElement.Childs
        {
            get
            {
                // A null Elements list yields an empty child list; otherwise a new list is built
                // on every read.
                if (Elements == null)
                    return new List<ITreeViewElement>();
                return Elements.ConvertAll(input => (ITreeViewElement) input);
            }
        }
    }
}

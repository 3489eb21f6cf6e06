/*
 * Loads a MasterOPCConfig.Element tree from an XML file and lets the user choose which top-level
 * branches to import. The constructor deserializes the file before InitializeComponent, under a
 * cursor change, and the OK button sets DialogResult to true.
 */
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.CustomWindows;
using AlvaVio.OPC;

namespace Controllers.Protocols.ModbusMaster
{
	public partial class ImportModuleForm : DialogWindow
	{
        private readonly string _file;
	    private MasterOPCConfig.Element _root;

		public ImportModuleForm(string file)
		{
		    _file = file;
            using (new AlvaVio.Library.Gui.CursorChanger(false))
            {
                _root = XmlSerializerCache.Load<MasterOPCConfig.Element>(file);

                InitializeComponent();

                Sources.suspended = true;
                // Each direct child of the loaded root becomes its own tree and is selected as
                // soon as it is added, since the newest tree is the last one in Trees.
                foreach (MasterOPCConfig.Element child in _root.Elements)
                {
                    Sources.AddTree(child);
                    Sources.Trees[Sources.Trees.Count - 1].Selected = true;
                }
                Sources.suspended = false;
            }
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Close();
		}
	}
}

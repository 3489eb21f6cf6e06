using System.ComponentModel;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using TestSupport;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using Alvavio.PropertyGrid.Props;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// The editor's property panel over a node selected in the tree: the panel hands its grid the selection's
    /// properties (SelectionService.SelectedProperties) wrapped in AlvavioPropertiesPresenterObject; a row edits its
    /// wrapped value. The node's settings (the children of its Settings) are its properties.
    /// </summary>
    public partial class ControllerConfigurationTests
    {
        [TestMethod]
        public void ANodesSettingShownInThePanelIsWrittenToItAndReadAsTheNodesProperty()
        {
            string folder;
            var project = CreateProject(out folder);
            var node = AddMenu.Add(project.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot), "Узел Стандартный");
            // what SelectionService.SelectedProperties holds for the selected node (selecting needs WPF's input types)
            var shown = new AlvavioPropertiesPresenterObject(node.GetService<PropertiesPresenterService>().PropertiesPresenterObject);

            var row = TypeDescriptor.GetProperties(shown).Cast<PropertyDescriptor>().Single(p => p.DisplayName == "WebPort");
            ((AlvavioWrappedPropertyValue)row.GetValue(shown)).Value = "8080";

            // the controller manager reads the node's web port so (OpenClientWindow)
            Assert.AreEqual(8080, node.GetPropertyValue<int>("WebPort"));
            project.ActionManager.ExecuteCommand("ApplicationCommands.Undo", null);
            Assert.AreEqual(0, node.GetPropertyValue<int>("WebPort"));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}

using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using Alvavio.PropertyGrid.Props;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The editor's property panel (AlvavioProjectSettingsControl, WPF) hands its grid each selected item's
    /// PropertiesPresenterObject (what SelectionService.SelectedProperties holds for it) wrapped in an
    /// AlvavioPropertiesPresenterObject; a grid row edits the wrapped value of its property. The tests go through those
    /// objects as the grid does.
    /// </summary>
    [TestClass]
    public class PropertyPanelTests : UITestBase
    {
        [TestMethod]
        public void APropertyEditedInThePanelIsWrittenToTheItemAndUndone()
        {
            string folder;
            var project = CreateProject(out folder);
            var variable = project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Var"), "Level", "Level");
            var shown = new AlvavioPropertiesPresenterObject(variable.GetService<PropertiesPresenterService>().PropertiesPresenterObject);
            var properties = TypeDescriptor.GetProperties(shown);

            var type = (AlvavioWrappedPropertyValue)properties["SelbeLia.Var.Type"].GetValue(shown);
            type.Value = "INT";
            var initial = (AlvavioWrappedPropertyValue)properties["SelbeLia.Var.InitialValue"].GetValue(shown);
            initial.Value = "42";

            Assert.AreEqual("INT", variable.GetPropertyValue("SelbeLia.Var.Type"));
            Assert.AreEqual("42", variable.GetPropertyValue("SelbeLia.Var.InitialValue"));
            Assert.AreEqual("42", initial.ToString());
            project.ActionManager.ExecuteCommand("ApplicationCommands.Undo", null);
            Assert.IsNull(variable.GetPropertyValue("SelbeLia.Var.InitialValue"));
            project.Dispose();
        }
    }
}

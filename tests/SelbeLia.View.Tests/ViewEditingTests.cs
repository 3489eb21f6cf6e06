using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.View.Common;
using SelbeLia.View.Services;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// The view editing services on a small view: the model after each edit.
    /// </summary>
    [TestClass]
    public class ViewEditingTests : ViewTestBase
    {
        private static ItemInstance Source(ItemInstance connection) => connection.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).Single();

        private static ItemInstance Target(ItemInstance connection) => connection.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).Single();

        [TestMethod]
        public void CreateViewLinkConnectsVariableOnceInItsScreen()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var connections = hmi.Screen1.GetService<ViewService>().ConnectionsNode;
            var connection = connections.Childs.Single(c => Target(c) == hmi.LabelText);
            Assert.AreEqual(hmi.Level, Source(connection));

            // the same drop again is refused: the link exists
            Assert.IsFalse(hmi.LabelText.GetService<CreateViewLinkService>().CreateLink(hmi.Level, hmi.LabelText, true, null));
            Assert.AreEqual(1, connections.Childs.Count(c => Target(c) == hmi.LabelText));
        }

        [TestMethod]
        public void CreateEventLinkAddsActionBoundToScreen()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var service = hmi.Event.GetService<CreateEventLinkService>();

            // a screen dropped with OpenDialog: an OpenDialog action whose window parameter is connected to the screen
            service.CreateLink(hmi.Screen2, hmi.Event, true, "OpenDialog");
            var dialog = hmi.Event.Childs.Single(a => a.ItemType == ViewTypes.OpenDialogAction);
            var window = dialog.FindChildBySubtypeName("WindowID");
            var connection = window.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).Single();
            Assert.AreEqual(hmi.Screen2, Source(connection));
            Assert.AreEqual(hmi.Screen1, connection.Parent.Parent);

            // an identifier (the action's own window parameter) can't be dropped on the event
            var count = hmi.Event.Childs.Count;
            Assert.IsFalse(service.CreateLink(window, hmi.Event, true, null));
            Assert.AreEqual(count, hmi.Event.Childs.Count);
        }

        [TestMethod]
        public void ViewEditRotationWrapsAngleInOneUndoStep()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var service = hmi.Label.GetService<ViewEditService>();
            hmi.Label.SetProperty("Designer.Transform.Angle", 315.0);

            Assert.IsTrue(service.CanExecuteCommand("Rotate90Clock", null));
            service.ExecuteCommand("Rotate90Clock", null);
            Assert.AreEqual(45.0, hmi.Label.GetPropertyValue<double>("Designer.Transform.Angle"));

            hmi.Label.ActionManager.Undo(false);
            Assert.AreEqual(315.0, hmi.Label.GetPropertyValue<double>("Designer.Transform.Angle"));
        }

        [TestMethod]
        public void MoveToGroupOffersPanelsOfElementsScreen()
        {
            // the move itself (Group) reaches ArrangeCanvasService, whose WPF config Mono can't load
            var hmi = HmiGenerationTests.BuildProject();
            var panel = HmiGenerationTests.AddWindow(hmi.Screen1.GetService<ViewService>().ElementsNode, ViewTypes.ViewPanelUsage, "Panel1");
            var commands = hmi.Label.GetService<ViewEditService>().GetSubcommands(new Command { CommandName = "MoveToGroup" });
            Assert.AreEqual(panel, commands.Single().CommandParameter);
        }

        [TestMethod]
        public void ConvertationKeepsParameterCopiesInPoints()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var converter = hmi.Screen1.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
            var parameters = converter.ManagementService.InsertChild(ViewTypes.ConverterParameters, "Parameters", "ConverterParameters");
            var points = new[] { converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint), converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint) };

            // a variable added to the converter's parameters gets a copy in every point, referring to it, once it is used for the table
            var factor = parameters.ManagementService.InsertChild(SchemeTypes.Var, "Factor");
            foreach (var point in points)
                Assert.AreEqual(0, point.Childs.Count(c => c.ItemType == ViewTypes.ConverterParameter));
            factor.SetProperty(ViewProperties.UseForTableConvertation, true);
            foreach (var point in points)
                Assert.AreEqual(factor, point.Childs.Single(c => c.ItemType == ViewTypes.ConverterParameter).FollowLink(CommonLinks.Reference).Single());

            // removed from the parameters, its copies go
            factor.ManagementService.Delete();
            foreach (var point in points)
                Assert.AreEqual(0, point.Childs.Count(c => c.ItemType == ViewTypes.ConverterParameter));
        }

        [TestMethod]
        public void JournalServiceEditsFiltersAndColumns()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var journal = HmiGenerationTests.AddWindow(hmi.Screen1.GetService<ViewService>().ElementsNode, ViewTypes.JournalUsage, "Journal");
            var parameters = journal.GetService<ViewService>().ParametersNode;
            foreach (var node in new[] { ViewRefNames.Filters, ViewRefNames.TableColumns, ViewRefNames.LegendColumns })
                parameters.ManagementService.InsertChild(CommonItems.Item, node, node);
            var service = journal.GetService<JournalService>();

            service.AddFilter();
            var filter = service.Filters.Single();
            filter.ManagementService.InsertChild(CommonItems.Item, "Conditions", "Conditions");
            service.AddCondition(filter, null);
            Assert.AreEqual("Условие", filter.FindChildByRefName("Conditions").Childs.Single().DisplayName);

            service.AddTableColumn();
            service.AddTableColumn();
            service.AddLegendColumn();
            Assert.AreEqual(2, service.TableColumns.Length);
            Assert.AreEqual(1, service.LegendColumns.Length);
            service.DeleteTableColumn(service.TableColumns[0]);
            Assert.AreEqual(1, service.TableColumns.Length);

            service.DeleteFilter(filter);
            Assert.AreEqual(0, service.Filters.Length);
        }

        [TestMethod]
        public void PropBagOfElementReadsAndAnnouncesItsParameters()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var properties = hmi.Label.GetService<ViewService>().Properties;
            var changed = new System.Collections.Generic.List<string>();
            properties.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            hmi.LabelText.SetProperty(SchemeProperties.InitialValue, "5");
            CollectionAssert.AreEqual(new[] { "Text" }, changed);
            Assert.AreEqual(5.0, System.Convert.ToDouble(properties.GetPropValue("Text", out var parameter)));
            Assert.AreEqual(hmi.LabelText, parameter);

            // a name that is no parameter of the element gives nothing
            Assert.IsNull(properties.GetPropValue("Missing", out parameter));
            Assert.IsNull(parameter);
        }

        [TestMethod]
        public void ViewConnectionServiceNamesItsEndsAndFollowsThem()
        {
            var hmi = HmiGenerationTests.BuildProject();
            var connection = hmi.Screen1.GetService<ViewService>().ConnectionsNode.Childs.Single(c => Target(c) == hmi.LabelText);
            var service = connection.GetService<ItemConnectionService>();
            Assert.AreEqual(hmi.Level, service.Source);
            Assert.AreEqual(hmi.LabelText, service.Target);
            var root = hmi.Controller.Parent.DisplayName;
            Assert.AreEqual(root + ".Level-Label1.Text", connection.DisplayName);

            // a renamed end renames the connection; a deleted one shows it broken
            hmi.Level.SetProperty(CommonProperties.DisplayName, "Height");
            Assert.AreEqual(root + ".Height-Label1.Text", connection.DisplayName);
            hmi.Level.ManagementService.Delete();
            Assert.IsNull(service.Source);
            Assert.AreEqual(".Связь_разорвана-Label1.Text", connection.DisplayName);
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.DataModel.Messages;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.View.Common;
using SelbeLia.View.Helpers;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Services;
using STtoJS;
using TranslatorST.Metadata;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// HMI generation: a controller with two screens, a label element bound to a controller variable, an event
    /// action opening the second screen -> TranslateHelper.BuildMnemoscheme -> the HTML5 generator writes its modules.
    /// </summary>
    [TestClass]
    public class HmiGenerationTests : ViewTestBase
    {
        private static ItemType Item => CommonItems.Item;

        /// <summary>
        /// A window (screen, element type or element) with its Parameters, Elements, Connections and Events nodes
        /// </summary>
        internal static ItemInstance AddWindow(ItemInstance parent, ItemType type, string name)
        {
            var window = parent.ManagementService.InsertChild(type, name);
            foreach (var node in new[] { ViewRefNames.Parameters, ViewRefNames.Elements, ViewRefNames.Connections, ViewRefNames.Events })
                window.ManagementService.InsertChild(Item, node, node);
            return window;
        }

        private static ItemInstance AddParam(ItemInstance window, ItemType type, string name, string stType, string value)
        {
            var param = window.GetService<ViewService>().ParametersNode.ManagementService.InsertChild(type, name, name);
            param.SetProperty(CommonProperties.SubTypeName, name);
            param.SetProperty("SelbeLia.Var.Type", stType);
            param.SetProperty(SchemeProperties.InitialValue, value);
            return param;
        }

        private static void AddEnum(ItemInstance library, string name, params string[] values)
        {
            var type = library.ManagementService.InsertChild(SchemeTypes.Enum, name);
            foreach (var value in values)
                type.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Types.EnumValue"), value, value);
        }

        internal class Hmi
        {
            public ProjectInstance Project;
            public ItemInstance Controller, Level, MainScreen, Screen1, Screen2, Label, LabelText, Event;
        }

        internal static Hmi BuildProject()
        {
            var hmi = new Hmi();
            hmi.Project = CreateProject(out _);
            var root = hmi.Project.RootItem;
            hmi.Controller = root.ManagementService.InsertChild(SelbeLiaTypes.Controller, "PLC");
            hmi.Controller.SetProperty(ViewProperties.CodegeneratorType, "HTML5");
            hmi.Level = hmi.Controller.ManagementService.InsertChild(SchemeTypes.Var, "Level");
            hmi.Level.SetProperty("SelbeLia.Var.Type", "REAL");

            var library = root.ManagementService.InsertChild(Item, "Library", "Library");
            // the HMI library's layout enumerations: every window's XType/YType/WidthType/HeightType and ProportionType
            AddEnum(library, "SizeType", "Pixel", "Relative");
            AddEnum(library, "ProportionType", "No", "Width", "Height", "Min", "Max");
            var labelType = AddWindow(library, ViewTypes.ViewType, "Label");
            AddParam(labelType, ViewTypes.ViewParam, "Text", "REAL", "0");

            var group = hmi.Controller.ManagementService.InsertChild(Item, "HMI", ViewService.VisualizationGroupRefName);
            // the controller's loading screen, and its screens
            hmi.MainScreen = AddWindow(group, ViewTypes.Screen, "Start");
            hmi.MainScreen.SetProperty(CommonProperties.RefName, ViewRefNames.MainScreen);
            var screens = group.ManagementService.InsertChild(Item, ViewRefNames.Mnemoschemes, ViewRefNames.Mnemoschemes);
            hmi.Screen1 = AddWindow(screens, ViewTypes.Screen, "Main");
            hmi.Screen2 = AddWindow(screens, ViewTypes.Screen, "Details");

            hmi.Label = AddWindow(hmi.Screen1.GetService<ViewService>().ElementsNode, ViewTypes.ViewDeclarationUsage, "Label1");
            hmi.Project.AddLink(CommonLinks.Reference, hmi.Label, labelType, false);
            hmi.LabelText = AddParam(hmi.Label, ViewTypes.ViewUsageParam, "Text", "REAL", "0");
            // the editor's drops: the variable onto the label's Text, the second screen onto the click event
            Assert.IsTrue(hmi.LabelText.GetService<CreateViewLinkService>().CreateLink(hmi.Level, hmi.LabelText, true, null));
            hmi.Event = hmi.Screen1.GetService<ViewService>().EventsNode.ManagementService.InsertChild(ViewTypes.Event, "OnClick");
            hmi.Event.SetProperty(CommonProperties.SubTypeName, "Click");
            hmi.Event.GetService<CreateEventLinkService>().CreateLink(hmi.Screen2, hmi.Event, true, "OpenWindow");
            return hmi;
        }

        private static SystemMessage[] Generate(Hmi hmi, out string path, out TranslateHelper helper, JSTask screenTask = null)
        {
            path = Path.Combine(Path.GetTempPath(), "view-hmi-" + Path.GetRandomFileName());
            helper = new TranslateHelper(hmi.Project, hmi.Controller, ref path, new BuildOptions());
            // the controller's views, as the controller configuration collects them: its loading screen and its screens
            var mainScreen = ViewService.GetMainScreen(hmi.Controller);
            var screens = new[] { mainScreen }.Concat(ViewService.GetObjectViews(hmi.Controller)).ToList();
            return helper.BuildMnemoscheme(TranslateHelper.GetCodogeneratorByController(hmi.Controller), screens, hmi.Screen1,
                new Dictionary<string, ResolvedLexeme>(), mainScreen, null, screenTask);
        }

        [TestMethod]
        public void BuildMnemoschemeWritesModules()
        {
            var hmi = BuildProject();
            var task = new JSTask { JSCode = "// screen task", StandardFBMetadata = new List<FBMetadata>() };
            var messages = Generate(hmi, out var path, out var helper, task);
            try
            {
                Assert.AreEqual(0, messages.Length, string.Join("; ", messages.Select(m => m.Message)));

                // the model: the loading screen starts, showing the first screen; the event opens the second screen
                var root = helper.Root;
                Assert.AreEqual(3, root.Mnemoschemes.Length);
                Assert.AreEqual(hmi.MainScreen.Id, root.StartScreen.ItemID);
                Assert.AreEqual(hmi.Screen1.Id, root.StartMnemoscheme.ItemID);
                var main = root.Mnemoschemes.Single(m => m.Tag == hmi.Screen1.Id);
                var open = (OpenWindowAction)main.Events.Single().Actions.Single();
                Assert.AreEqual(hmi.Screen2.Id, open.WindowID.ItemID);

                // the generator's modules: the label's Text reads the controller variable
                string Read(params string[] p) => File.ReadAllText(Path.Combine(path, Path.Combine(p)));
                var variables = Read("scripts", "core", "connection", "ProjectServerVariables.js");
                StringAssert.Contains(variables, "'itemId': " + hmi.Level.Id + ",");
                StringAssert.Contains(variables, "'fbType': 'REAL'");
                var connections = Read("scripts", "core", "connection", "ProjectConnections.js");
                StringAssert.Contains(connections, "'typeVariable': '" + hmi.Level.Id + "'");
                StringAssert.Contains(connections, "'property': 'Text'");
                Assert.AreEqual("// screen task", Read("scripts", "core", "functionBlocks", "ST", "tasks", "generatedTask.js"));
            }
            finally
            {
                Directory.Delete(path, true);
            }
        }

        [TestMethod]
        public void ElementBoundToMissingVariableComesBackAsMessage()
        {
            var hmi = BuildProject();
            var connection = hmi.LabelText.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).Single();
            hmi.Level.ManagementService.Delete();

            var messages = Generate(hmi, out var path, out var helper);
            Directory.Delete(path, true);

            var message = messages.Single();
            Assert.AreEqual(connection, message.Source);
            StringAssert.Contains(message.Message, connection.FullName);
            Assert.IsNull(helper.Root.Mnemoschemes.Single(m => m.Tag == hmi.Screen1.Id).Elements.Single().Elements.Single()
                .Parameters.Single(p => p.Role == "Text").Connections?.FirstOrDefault());
        }
    }
}

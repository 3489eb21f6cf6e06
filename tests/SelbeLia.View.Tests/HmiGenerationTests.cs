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
    /// HMI generation in a project of the shipped template (its library holds the layout enumerations): a controller
    /// with two variables and two screens, two label elements and a gauge bound to the variables, an event action
    /// opening the second screen -> TranslateHelper.BuildMnemoscheme -> the HTML5 generator writes its modules.
    /// </summary>
    [TestClass]
    public class HmiGenerationTests : ViewTestBase
    {
        private static ItemType Item => CommonItems.Item;

        /// <summary>
        /// A window (screen, element type or element) with its Parameters, Elements, Connections and Events nodes (a
        /// screen's type creates its Elements)
        /// </summary>
        internal static ItemInstance AddWindow(ItemInstance parent, ItemType type, string name)
        {
            var window = parent.ManagementService.InsertChild(type, name);
            foreach (var node in new[] { ViewRefNames.Parameters, ViewRefNames.Elements, ViewRefNames.Connections, ViewRefNames.Events })
                if (window.FindChildByRefName(node) == null)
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

        /// <summary>
        /// An element of the type on the screen, its parameter bound to the variable by the editor's drop
        /// </summary>
        private static ItemInstance AddElement(Hmi hmi, ItemInstance type, string name, string parameter, ItemInstance variable)
        {
            var element = AddWindow(hmi.Screen1.GetService<ViewService>().ElementsNode, ViewTypes.ViewDeclarationUsage, name);
            hmi.Project.AddLink(CommonLinks.Reference, element, type, false);
            var param = AddParam(element, ViewTypes.ViewUsageParam, parameter, "REAL", "0");
            Assert.IsTrue(param.GetService<CreateViewLinkService>().CreateLink(variable, param, true, null));
            return param;
        }

        internal class Hmi
        {
            public ProjectInstance Project;
            public ItemInstance Controller, Level, Pressure, MainScreen, Screen1, Screen2, Label, LabelText, Event;
        }

        internal static Hmi BuildProject()
        {
            var hmi = new Hmi();
            hmi.Project = CreateProject(out _, SelbeLiaTypes.GeneralProjectTemplate);
            var root = hmi.Project.RootItem;
            hmi.Controller = root.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller, "PLC");
            hmi.Controller.SetProperty(ViewProperties.CodegeneratorType, "HTML5");
            hmi.Level = hmi.Controller.ManagementService.InsertChild(SchemeTypes.Var, "Level");
            hmi.Level.SetProperty("SelbeLia.Var.Type", "REAL");
            hmi.Pressure = hmi.Controller.ManagementService.InsertChild(SchemeTypes.Var, "Pressure");
            hmi.Pressure.SetProperty("SelbeLia.Var.Type", "REAL");

            var library = root.ManagementService.InsertChild(Item, "Library", "Library");
            var labelType = AddWindow(library, ViewTypes.ViewType, "Label");
            AddParam(labelType, ViewTypes.ViewParam, "Text", "REAL", "0");
            var gaugeType = AddWindow(library, ViewTypes.ViewType, "Gauge");
            AddParam(gaugeType, ViewTypes.ViewParam, "Value", "REAL", "0");

            var group = hmi.Controller.ManagementService.InsertChild(Item, "HMI", ViewService.VisualizationGroupRefName);
            // the controller's loading screen, and its screens
            hmi.MainScreen = AddWindow(group, ViewTypes.Screen, "Start");
            hmi.MainScreen.SetProperty(CommonProperties.RefName, ViewRefNames.MainScreen);
            var screens = group.ManagementService.InsertChild(Item, ViewRefNames.Mnemoschemes, ViewRefNames.Mnemoschemes);
            hmi.Screen1 = AddWindow(screens, ViewTypes.Screen, "Main");
            hmi.Screen2 = AddWindow(screens, ViewTypes.Screen, "Details");

            // the editor's drops: the variables onto the elements' parameters, the second screen onto the click event
            hmi.LabelText = AddElement(hmi, labelType, "Label1", "Text", hmi.Level);
            hmi.Label = hmi.LabelText.Parent.Parent;
            AddElement(hmi, labelType, "Label2", "Text", hmi.Pressure);
            AddElement(hmi, gaugeType, "Gauge1", "Value", hmi.Pressure);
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

                // the generator's modules: the labels' Text and the gauge's Value read the controller variables
                string Read(params string[] p) => File.ReadAllText(Path.Combine(path, Path.Combine(p)));
                var variables = Read("scripts", "core", "connection", "ProjectServerVariables.js");
                var connections = Read("scripts", "core", "connection", "ProjectConnections.js");
                foreach (var variable in new[] { hmi.Level, hmi.Pressure })
                {
                    StringAssert.Contains(variables, "'itemId': " + variable.Id + ",");
                    StringAssert.Contains(connections, "'typeVariable': '" + variable.Id + "'");
                }
                StringAssert.Contains(variables, "'fbType': 'REAL'");
                StringAssert.Contains(connections, "'property': 'Text'");
                StringAssert.Contains(connections, "'property': 'Value'");
                Assert.AreEqual("// screen task", Read("scripts", "core", "functionBlocks", "ST", "tasks", "generatedTask.js"));
            }
            finally
            {
                Directory.Delete(path, true);
            }
        }

        [TestMethod]
        public void DurationParameterIsWrittenInMilliseconds()
        {
            var hmi = BuildProject();
            AddParam(hmi.Screen1, ViewTypes.ViewParam, "Delay", "TIME", "T#1m30s");

            Generate(hmi, out var path, out var helper);
            Directory.Delete(path, true);

            var main = helper.Root.Mnemoschemes.Single(m => m.Tag == hmi.Screen1.Id);
            Assert.AreEqual("90000", main.Parameters.Single(p => p.Role == "Delay").Value);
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
            Assert.IsNull(helper.Root.Mnemoschemes.Single(m => m.Tag == hmi.Screen1.Id).Elements.Single(e => e.Tag == hmi.Label.Id).Elements.Single()
                .Parameters.Single(p => p.Role == "Text").Connections?.FirstOrDefault());
        }
    }
}

using System;
using System.IO;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Protocol;
using BelvaLia.Interpreters.Core.Elements.Tasks;
using BelvaLia.Interpreters.Html;
using BelvaLia.Interpreters.HtmlExtended.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BelvaLia.Interpreters.Tests
{
    /// <summary>
    /// JsonInterpreter.Process writes a RootNode out as the AMD modules of the HMI bundle.
    /// </summary>
    [TestClass]
    public class JsonInterpreterTests
    {
        private string output;

        [TestInitialize]
        public void Init()
        {
            output = Path.Combine(Path.GetTempPath(), "JsonInterpreterTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(output);
        }

        [TestCleanup]
        public void Cleanup()
        {
            Directory.Delete(output, true);
        }

        private string Read(params string[] path)
        {
            return File.ReadAllText(Path.Combine(output, Path.Combine(path)));
        }

        private static RootNode CreateRoot()
        {
            var root = new RootNode { Id = "p1" };
            root.RequestServerPrefix = new ComplexValue { Value = "/hmi", STType = "STRING" };
            root.Language = new ComplexValue { Value = "ru", STType = "STRING" };
            root.UpdateInterval = new ComplexValue { Value = 500, STType = "INT" };

            var window = new WindowElement { Id = "10", RoleAttribute = "Window" };
            window.Resources = root.Resources;
            var button = new ButtonElement { Id = "11", RoleAttribute = "Button", ShortName = "Start" };
            button.Resources = root.Resources;
            button.ChangedProperties.Add("Text", "Пуск", 4L, "STRING");
            window.Children.Add(button);
            root.Windows.Add(window);
            root.MergedTypes.Add(window);

            root.Tasks.Add(new ControllerTask { Name = "generatedTask", Interval = 1000, GeneratedJS = "// task code" });
            root.ProtocolsSettings.Add(new ProtocolSettings { Id = "MPLCDataSource", ProtocolType = "MASTERPLC" });
            root.GlobalParameters.Add(new ComplexParameter { Role = "WebPort", ComplexValue = new ComplexValue { Value = 8043 } });
            return root;
        }

        [TestMethod]
        public void Process_WritesModulesOfTheRoot()
        {
            var interpreter = new JsonInterpreter { OutputDirectory = output };

            interpreter.Process(CreateRoot());

            // The type gets its own folder: the serialized type and a control module copied from the
            // Window template with the type dependency filled in.
            StringAssert.StartsWith(Read("scripts", "controls", "10", "10Type.js"), "define(['base/ControlType']");
            StringAssert.Contains(Read("scripts", "controls", "10", "10Type.js"), "\"value\": \"Пуск\"");
            string control = Read("scripts", "controls", "10", "10Control.js");
            StringAssert.Contains(control, "define(['controls/10/10Type']");
            StringAssert.Contains(control, "'Window'");
            // Both factories bind the type by the same argument.
            StringAssert.Contains(Read("scripts", "controls", "ControlFactoryConfig.js"), "controlMap['10'] = arg0;");
            StringAssert.Contains(Read("scripts", "controls", "ControlFactoryConfig.js"), "'controls/10/10Control'");
            StringAssert.Contains(Read("scripts", "controls", "ControlTypeFactoryConfig.js"), "typeMap['10'] = arg0;");
            Assert.IsFalse(Read("scripts", "controls", "ControlTypeFactoryConfig.js").Contains("{{"));
            // The scheme lists the window as a child model.
            StringAssert.Contains(Read("scripts", "controls", "Scheme", "SchemeType.js"), "\"childModelId\": \"10\"");
            // Task list, task code, sources, global settings, connections, variables, login.
            StringAssert.Contains(Read("scripts", "core", "functionBlocks", "TaskList.js"), "generatedTask");
            Assert.AreEqual("// task code", Read("scripts", "core", "functionBlocks", "ST", "tasks", "generatedTask.js"));
            StringAssert.Contains(Read("scripts", "server", "sources", "SourcesSettings.js"), "MASTERPLC");
            StringAssert.Contains(Read("scripts", "core", "global", "GlobalSettingsType.js"), "8043");
            StringAssert.StartsWith(Read("scripts", "core", "connection", "ProjectConnections.js"), "define([], function () { return ");
            StringAssert.StartsWith(Read("scripts", "core", "connection", "ProjectServerVariables.js"), "define([], function () { return ");
            StringAssert.Contains(Read("scripts", "controls", "Login", "LoginType.js"), "RequestServerPrefix: '/hmi'");
        }

        [TestMethod]
        public void PredefinedTypeSettings_PickTheTemplateByElementKind()
        {
            // Windows: the start screen, a wrapper window and any other role.
            Assert.AreEqual("Screen", FilesConfigurationManager.GetPredefinedTypeSettings(new WindowElement { RoleAttribute = "Wrap12", IsStartScreen = true }).TypeId);
            Assert.AreEqual("Window", FilesConfigurationManager.GetPredefinedTypeSettings(new WindowElement { RoleAttribute = "Wrap12" }).TypeId);
            Assert.AreEqual("Journal", FilesConfigurationManager.GetPredefinedTypeSettings(new WindowElement { RoleAttribute = "Journal" }).TypeId);
            // Text boxes by input type; other text boxes keep their role.
            Assert.AreEqual("TextBox", FilesConfigurationManager.GetPredefinedTypeSettings(new TextBoxElement { RoleAttribute = "PasswordBox", InputType = TextBoxElementTypes.Password }).TypeId);
            Assert.AreEqual("TextInput", FilesConfigurationManager.GetPredefinedTypeSettings(new TextBoxElement { RoleAttribute = "TextInput" }).TypeId);
            // Geometry roles share one template only for Arrow, Rect and Oval; panels by role.
            Assert.AreEqual("Geometry", FilesConfigurationManager.GetPredefinedTypeSettings(new GeometryElement { RoleAttribute = "Oval" }).TypeId);
            Assert.AreEqual("Line", FilesConfigurationManager.GetPredefinedTypeSettings(new GeometryElement { RoleAttribute = "Line" }).TypeId);
            Assert.AreEqual("TabControlItem", FilesConfigurationManager.GetPredefinedTypeSettings(new PanelElement { RoleAttribute = "TabItemPanel" }).TypeId);
            var panel = FilesConfigurationManager.GetPredefinedTypeSettings(new PanelElement { RoleAttribute = "Panel.Canvas" });
            Assert.AreEqual("Panel", panel.TypeId);
            Assert.AreEqual("'controls/Panel/PanelControl'", panel.ControlDependency);
        }
    }
}

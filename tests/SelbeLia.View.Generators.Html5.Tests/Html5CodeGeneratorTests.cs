using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.View.Generators.Html5.Adapter;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.Interfaces;
using STtoJS;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.Metadata;

namespace SelbeLia.View.Generators.Html5.Tests
{
    /// <summary>
    /// Html5CodeGenerator.Generate on a Root built the way 040's TranslateHelper builds it.
    /// </summary>
    [TestClass]
    public class Html5CodeGeneratorTests
    {
        private const string GeneratorType = "SelbeLia.View.Generators.Html5.Html5CodeGenerator, SelbeLia.View.Generators.Html5";

        private string output;

        [TestInitialize]
        public void Init()
        {
            output = Path.Combine(Path.GetTempPath(), "Html5CodeGeneratorTests_" + Guid.NewGuid().ToString("N"));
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

        private static UID Uid(long id, IType type = null, string uidType = "Inner", string path = "")
        {
            return new UID(0, id, path, uidType, type);
        }

        private static Parameter Param(BaseIDElement owner, long id, string role, IType type, string value, params Connection[] connections)
        {
            return new Parameter(owner.ID) { ID = Uid(id, type), Name = role, ShortName = role, Role = role, Value = value, Tag = id, Connections = connections, IsDynamized = connections.Length > 0 };
        }

        private static Element NewElement(BaseIDElement parent, long id, string role, string name)
        {
            return new Element(parent?.ID) { ID = Uid(id), Role = role, ShortName = name, Name = id.ToString(), Tag = id };
        }

        /// <summary>
        /// Two screens: the start screen holds a button opening the second screen and a label bound
        /// to a controller variable; the second holds an instance of the button type and a button
        /// with a parameter it does not support. A screen task writes into the label.
        /// </summary>
        private static Root BuildRoot()
        {
            var root = new Root
            {
                UpdateInterval = 1000, FlashInterval = 500, RequestServerPrefix = "/hmi", FullScreenMode = "Scheme",
                ProjectName = "Plant", BrowserLog = true, Language = "ru", DialogFontName = "Arial", DialogFontSize = 12,
                DialogHeaderSize = 20, MainIP = "127.0.0.1", WebPort = 8043,
                Groups = new List<Group>(), Permissions = new List<Permission>(),
            };
            root.DataTypes = new IType[] { ElementaryType.STRING, ElementaryType.REAL, ElementaryType.BOOL, ElementaryType.INT };
            root.ConverterTypes = new ConvertationType[0];

            var buttonType = NewElement(null, 900, "Button", "PumpButton");
            buttonType.Parameters = new[] { Param(buttonType, 901, "Text", ElementaryType.STRING, "Насос") };
            root.Types = new[] { buttonType };

            var main = NewElement(null, 100, "Window", "Main");
            var second = NewElement(null, 200, "Window", "Details");
            main.Parameters = new[] { Param(main, 110, "Width", ElementaryType.REAL, "800"), Param(main, 111, "Height", ElementaryType.REAL, "600") };

            var open = NewElement(main, 101, "Button", "Open");
            open.Parameters = new[] { Param(open, 120, "Text", ElementaryType.STRING, "Далее") };
            var click = new Event(open.ID) { ID = Uid(130), Role = Event.ClickEvent, Tag = 130 };
            var openWindow = new OpenWindowAction(click.ID) { ID = Uid(131), Tag = 131, WindowID = second.ID };
            openWindow.OpenNew = Param(openWindow, 132, "OpenNew", ElementaryType.BOOL, "0");
            click.Actions = new SelbeLia.View.Model.DataModel.Action[] { openWindow };
            open.Events = new[] { click };

            var level = NewElement(main, 102, "TextOutput", "Level");
            var toController = new Connection(Uid(140)) { ID = Uid(141), Tag = 141, Direction = "Backward", UpdateType = true, Target = Uid(500, ElementaryType.REAL, "MasterPLC", "Plant.Level") };
            level.Parameters = new[] { Param(level, 140, "Text", ElementaryType.STRING, "0", toController) };
            level.HasConnections = true;
            main.Elements = new[] { open, level };

            var pump = new Element(second.ID) { ID = Uid(201), TypeID = buttonType.ID, ShortName = "Pump", Name = "201", Tag = 201 };
            var misplaced = NewElement(second, 202, "Button", "Misplaced");
            misplaced.Parameters = new[] { Param(misplaced, 210, "BorderGeometry", ElementaryType.STRING, "M 0 0 L 10 10") };
            second.Elements = new[] { pump, misplaced };

            root.Mnemoschemes = new[] { main, second };
            root.StartScreen = main.ID;
            root.StartMnemoscheme = main.ID;

            var task = new JSTask { JSCode = "// screen task", StandardFBMetadata = new List<FBMetadata>() };
            task.FBMetadata.Add(new FBMetadata { Name = "Counter", HashCode = 7 });
            task.Metadata.Parameters.Add(new TaskParameter
            {
                ID = Uid(700, ElementaryType.STRING, "ScreenTask", "Counter.Out"),
                Connections = new[] { new ParameterConnection { Target = Uid(140, ElementaryType.STRING), Direction = ConnectionDirection.Forward } }
            });
            root.ScreenTasks = new object[] { task };
            return root;
        }

        private List<ModelBridgeMessageEventArgs> Generate(Root root)
        {
            // The generator is created the way 040 creates it: by its type name.
            var generator = (ICodeGenerator)Activator.CreateInstance(Type.GetType(GeneratorType, true));
            var messages = new List<ModelBridgeMessageEventArgs>();
            generator.WriteLog = messages.Add;
            generator.WriteException = e => Assert.Fail(e.Exception.ToString());
            generator.OutputDirectory = output;

            generator.Generate(root);
            return messages;
        }

        [TestMethod]
        public void Generate_WritesTheModulesAndReportsAnElementItCannotPlace()
        {
            var messages = Generate(BuildRoot());

            // Control types: the element type and both screens, each with its own type and control.
            StringAssert.Contains(Read("scripts", "controls", "900", "900Type.js"), "Насос");
            StringAssert.Contains(Read("scripts", "controls", "900", "900Control.js"), "'controls/900/900Type'");
            StringAssert.Contains(Read("scripts", "controls", "100", "100Control.js"), "control: 'Screen'");
            StringAssert.Contains(Read("scripts", "controls", "200", "200Control.js"), "control: 'Window'");
            string screen = Read("scripts", "controls", "100", "100Type.js");
            StringAssert.Contains(screen, "Далее");
            StringAssert.Contains(screen, "OpenWindow");
            StringAssert.Contains(screen, "IsDefault");
            // Factory configs bind the three types.
            string factory = Read("scripts", "controls", "ControlFactoryConfig.js");
            foreach (var id in new[] { "900", "100", "200" })
                StringAssert.Contains(factory, "controlMap['" + id + "']");
            StringAssert.Contains(Read("scripts", "controls", "ControlTypeFactoryConfig.js"), "typeMap['200']");
            // Scheme, task list and the screen task, sources and global settings, connections,
            // server variables and login type.
            StringAssert.Contains(Read("scripts", "controls", "Scheme", "SchemeType.js"), "\"childModelId\": \"200\"");
            StringAssert.Contains(Read("scripts", "core", "functionBlocks", "TaskList.js"), "generatedTask");
            Assert.AreEqual("// screen task", Read("scripts", "core", "functionBlocks", "ST", "tasks", "generatedTask.js"));
            StringAssert.Contains(Read("scripts", "server", "sources", "SourcesSettings.js"), "MPLCDataSource");
            StringAssert.Contains(Read("scripts", "core", "global", "GlobalSettingsType.js"), "Plant");
            string connections = Read("scripts", "core", "connection", "ProjectConnections.js");
            StringAssert.Contains(connections, "Plant.Level");
            StringAssert.Contains(connections, "Counter.Out");
            StringAssert.Contains(Read("scripts", "core", "connection", "ProjectServerVariables.js"), "Plant.Level");
            StringAssert.Contains(Read("scripts", "controls", "Login", "LoginType.js"), "RequestServerPrefix: '/hmi'");

            // The button cannot take a border geometry: reported for that parameter, not fatal.
            var warning = messages.Single(m => m.Tag == 210);
            Assert.AreEqual(ModelBridgeMessageTypes.ProvidesLimitedDisplay, warning.Type);
            StringAssert.Contains(warning.Message, "BorderGeometry");
        }
    
        [TestMethod]
        public void Generate_ConvertsColoursByNameAndReportsUnknownOnes()
        {
            var root = BuildRoot();
            var colour = new ElementaryType("HMI.SolidColorType", ElementaryType.STRING, ElementaryType.STRING, "");
            root.DataTypes = root.DataTypes.Concat(new IType[] { colour }).ToArray();
            var main = root.Mnemoschemes[0];
            main.Parameters = main.Parameters.Concat(new[] { Param(main, 150, "Background", colour, "Solid Orange") }).ToArray();
            var label = main.Elements[1];
            label.Parameters = label.Parameters.Concat(new[] { Param(label, 151, "Background", colour, "Solid NoSuchColour"), Param(label, 152, "Foreground", colour, "#80FF0000") }).ToArray();

            var messages = Generate(root);

            string screen = Read("scripts", "controls", "100", "100Type.js");
            StringAssert.Contains(screen, "#FFA500");
            StringAssert.Contains(screen, "#80FF0000");
            StringAssert.Contains(screen, "transparent");
            Assert.IsTrue(messages.Any(m => m.Tag == 151 && m.Type == ModelBridgeMessageTypes.ProvidesLimitedDisplay
                && m.Message.Contains("Значение цвета") && m.Message.Contains("NoSuchColour")));
            Assert.IsFalse(messages.Any(m => m.Tag == 150 || m.Tag == 152));
        }

        [TestMethod]
        public void Generate_KeepsAnUnsignedValueAboveTheInt32Range()
        {
            var root = BuildRoot();
            var table = new HashConvertationType { ID = Uid(800), SourceSTType = "UDINT", TargetSTType = "STRING", SourceInterpolationType = "number", TargetInterpolationType = "string" };
            table.Points = new[] { new HashPoint(table.ID) { ID = Uid(801), Name = "P1", SourceValue = Param(table, 802, "Source", ElementaryType.UDINT, "3000000000"), TargetValue = Param(table, 803, "Target", ElementaryType.STRING, "Full") } };
            table.DefaultValue = Param(table, 804, "Default", ElementaryType.STRING, "");
            root.ConverterTypes = new ConvertationType[] { table };

            Generate(root);

            StringAssert.Contains(Read("scripts", "controls", "Scheme", "SchemeType.js"), "\"value\": 3000000000");
        }

        [TestMethod]
        public void AdaptedTablePoint_ReadsItsNumberWhateverTheCulture()
        {
            var table = new HashConvertationType { ID = Uid(810), SourceSTType = "REAL", TargetSTType = "STRING", SourceInterpolationType = "number", TargetInterpolationType = "string" };
            table.Points = new[] { new HashPoint(table.ID) { ID = Uid(811), Name = "P1", SourceValue = Param(table, 812, "Source", ElementaryType.REAL, "1.5"), TargetValue = Param(table, 813, "Target", ElementaryType.STRING, "Half") } };
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var adapted = (AdaptedHashConvertation)AdaptedConvertationFactory.CreateAdaptedConvertation(new ConvertationUsage { Type = table });
                Assert.AreEqual(1.5m, adapted.Points[0].Source.value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [TestMethod]
        public void Generate_WithoutStartWindowReportsEachWindowAndMarksNoDefault()
        {
            var root = BuildRoot();
            root.StartMnemoscheme = null;

            var messages = Generate(root);

            var errors = messages.Where(m => m.Type == ModelBridgeMessageTypes.Error && m.Message == "Стартовое окно не обнаружено!").Select(m => m.Tag).ToList();
            CollectionAssert.AreEquivalent(new long[] { 100, 200 }, errors);
            Assert.IsFalse(Read("scripts", "controls", "100", "100Type.js").Contains("IsDefault"));
        }
    }
}

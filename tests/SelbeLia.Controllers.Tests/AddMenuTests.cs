using System.ComponentModel;
using System.IO;
using System.Linq;
using Alvavio.PropertyGrid.Props;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;
using SelbeLia.Controllers.Adapters.Archives;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using TestSupport;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// The tree's «Добавить» over the shipped type files: each item is made by the add menu's sub-command, run as a menu
    /// item runs it (tests/Shared's AddMenu).
    /// </summary>
    public partial class ControllerConfigurationTests
    {
        [TestMethod]
        public void TheAddMenuMakesANodeWithItsMainTaskAGlobalParameterAProgramInItItsArchivesAProtocolAnObjectsScreenAndALibraryBlock()
        {
            string folder;
            var project = CreateProject(out folder);

            var node = AddMenu.Add(project.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot), "Узел Стандартный");
            Assert.AreEqual(SelbeLiaTypes.Controller, node.ItemType);
            var mainTask = node.FindChildByRefName("Tasks").FindChildByRefName("MainTask");
            Assert.AreEqual(SchemeTypes.Task, mainTask.ItemType);
            var program = AddMenu.Add(AddMenu.Add(node, "Программы"), "Программа ST");
            Assert.AreEqual("Программа ST 1", program.DisplayName);
            var ticks = AddMenu.Add(program.FindChildByRefName("Declarations"), "Локальная переменная");
            Assert.AreEqual(SchemeTypes.LocalVar, ticks.ItemType);
            ticks.GetService<ValueTypeService>().ValueTypeString = "INT";
            // a global parameter of the node, typed as a variable is
            var parameter = AddMenu.Add(AddMenu.Add(node, "Параметры"), "Параметр");
            parameter.GetService<ValueTypeService>().ValueTypeString = "INT";
            // the text the ST editor edits
            program.FindChildByRefName("Scheme").SetProperty("Designer.Font.Text", "Локальная_переменная_1 := Локальная_переменная_1 + Параметр_1 + 7;");

            // a data archive and an events archive, each made with its Settings, which the property panel shows as its own
            var archive = AddMenu.Add(AddMenu.Add(node, "Архивы"), "Архив");
            var events = AddMenu.Add(archive.Parent, "Журнал событий");
            void TypeInPanel(ItemInstance item, string setting, string text)
            {
                var shown = new AlvavioPropertiesPresenterObject(item.GetService<PropertiesPresenterService>().PropertiesPresenterObject);
                var row = TypeDescriptor.GetProperties(shown).Cast<PropertyDescriptor>().Single(p => p.DisplayName == setting);
                ((AlvavioWrappedPropertyValue)row.GetValue(shown)).Value = text;
            }
            TypeInPanel(archive, "Deadband", "0.5");
            TypeInPanel(events, "Location", "events.db");

            // the configuration compiles the node's program, which reads the global, into the main task's code
            var service = node.GetService<ControllerConfigurationService>();
            Assert.IsTrue(service.CreateConfig(), string.Join("; ", service.Errors.Select(e => e.Message + " " + e.Description)));
            var taskConfig = service.Config.POUTaskConfigs.Values.Single(task => task.TaskItem == mainTask);
            StringAssert.Contains(taskConfig.ConfigCreator.TranslatedLUACode, "self._Lokalnaya_peremennaya_1+GLOBAL._Parametr_1+7");
            // the parameter is a global of the task, published under the node's parameters folder
            Assert.IsNotNull(taskConfig.GetVarForItem(parameter));
            StringAssert.Contains(File.ReadAllText(Path.Combine(service.FolderPath, "cfg", "VMInfo.json")), "\"Name\":\"Параметр 1\"");
            // each archive is written into its block under its name, with the value typed for it
            var data = (DataArchivesSettings)((ArchiveBlockConfig)service.Config.DataBlocks["DataArchive"]).archives.Single();
            Assert.AreEqual("Архив 1", data.name);
            Assert.AreEqual(0.5, data.filter.deadband);
            var log = ((ArchiveBlockConfig)service.Config.DataBlocks["EventsArchive"]).archives.Single();
            Assert.AreEqual("Журнал событий 1", log.name);
            Assert.AreEqual("events.db", log.connection.location);

            // a protocol is made with its Settings, which its menu does not offer again
            var protocol = AddMenu.Add(AddMenu.Add(node, "Протоколы"), "OPC UA");
            Assert.IsNotNull(protocol.FindChildByRefName("Settings").FindChildByRefName("URI"));
            var offers = ItemCommandsPresenterService.GetMergedCommands(new[] { protocol }).Single(c => c.CommandName == "AddItem").SubCommands;
            Assert.IsFalse(offers.Any(c => c.DisplayName == "Настройки"));

            var obj = AddMenu.Add(project.RootItem.FindChildByRefName(SelbeLiaRefNames.ObjectRoot), "Объект");
            var screen = AddMenu.Add(AddMenu.Add(AddMenu.Add(obj, "Ресурсы"), "Мнемосхемы"), "Экран");
            Assert.AreEqual("Экран 1", screen.DisplayName);
            Assert.IsNotNull(screen.FindChildByRefName("Elements"));

            // a block of the project library is made with its parameters and variables
            var library = project.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("ProjectLibrary");
            var block = AddMenu.Add(AddMenu.Add(library, "Функциональные блоки"), "Функциональный блок ST");
            Assert.IsNotNull(block.FindChildByRefName("Parameters"));
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }

        [TestMethod]
        public void AFolderInTheNodesParametersIsPublishedInVMInfoUnderTheParametersFolder()
        {
            string folder;
            var project = CreateProject(out folder);
            var node = AddMenu.Add(project.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot), "Узел Стандартный");
            var parameters = AddMenu.Add(node, "Параметры");
            var group = AddMenu.Add(parameters, "Папка");

            var service = node.GetService<ControllerConfigurationService>();
            Assert.IsTrue(service.CreateConfig(), string.Join("; ", service.Errors.Select(e => e.Message + " " + e.Description)));
            var tree = JObject.Parse(File.ReadAllText(Path.Combine(service.FolderPath, "cfg", "VMInfo.json")));
            var published = tree.SelectTokens("$..Childs[?(@.ID == " + group.Id + ")]").Single();
            Assert.AreEqual(parameters.Id, (long)published["ParentID"]);
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }
    }
}

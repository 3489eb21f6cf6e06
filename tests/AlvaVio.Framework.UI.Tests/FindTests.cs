using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// A text editor that records what the text search asks of it (the code editor is WPF).
    /// </summary>
    public class RecordingTextEditor : ITextEditor
    {
        public readonly List<string> Calls = new List<string>();

        public string DocumentText { get { return ""; } }
        public int Pos { get { return 0; } }
        public void SetCursor(int position, int length) { }
        public void FindNext(string text) { Calls.Add("next " + text); }
        public void FindPrev(string text) { Calls.Add("prev " + text); }
        public void Replace(string text) { Calls.Add("replace " + text); }
    }

    /// <summary>
    /// Find and replace: FindService searches the project tree by words of free text (FindAll lists
    /// every match; the step search and the results window need IUIService and WPF);
    /// TextFindService hands find, find-back and replace to the text editor of its visual.
    /// </summary>
    [TestClass]
    public class FindTests : UITestBase
    {
        [TestMethod]
        public void FindAllListsTheItemsMatchingAWord()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump1", "Pump1");
            var valve = root.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");
            var inner = pump.ManagementService.InsertChild(CommonItems.Item, "Pump2", "Pump2");
            var phrase = root.ManagementService.InsertChild(CommonItems.Item, "Pump 1", "Pump 1");
            var visual = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", null, root, false, false, null);
            var find = new FindService { Instance = visual };

            Assert.IsFalse(find.CanExecuteCommand("FindAll", ""));
            var results = find.InternalFind(true, "Pump", false);

            CollectionAssert.AreEquivalent(new[] { pump, inner, phrase }, results.Select(r => r.Instance).ToArray());
            // a quoted phrase lists only the items it names; a double space adds no empty word, which matched every item
            CollectionAssert.AreEqual(new[] { phrase }, find.InternalFind(true, "\"Pump 1\"", false).Select(r => r.Instance).ToArray());
            CollectionAssert.AreEqual(new[] { valve }, find.InternalFind(true, "Valve  ", false).Select(r => r.Instance).ToArray());
            project.Dispose();
        }

        [TestMethod]
        public void TextSearchAndReplaceGoToTheTextEditor()
        {
            string folder;
            var project = CreateProject(out folder);
            var visual = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", null, project.RootItem, false, false, null);
            var editor = new RecordingTextEditor();
            visual.VisualCreator.SetVisualElement(editor);
            var find = new TextFindService { Instance = visual };

            Assert.IsTrue(find.CanExecuteCommand("Replace", "x"));
            ItemCommandsPresenterService.ExecuteCommand(find, "Find", "a");
            ItemCommandsPresenterService.ExecuteCommand(find, "FindReverse", "b");
            ItemCommandsPresenterService.ExecuteCommand(find, "Replace", "c");
            // FindAll searches and leaves the text alone
            ItemCommandsPresenterService.ExecuteCommand(find, "FindAll", "d");

            CollectionAssert.AreEqual(new[] { "next a", "prev b", "replace c", "next d" }, editor.Calls);
            project.Dispose();
        }
    }
}

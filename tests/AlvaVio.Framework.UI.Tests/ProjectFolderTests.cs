using System;
using System.Collections.Generic;
using System.IO;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// Answers the move-projects question as the user would and records what it was asked.
    /// </summary>
    public class AnsweringProjectDialogs : IProjectDialogService
    {
        public MoveProjectsDialogOption Answer;
        public readonly List<string> Asked = new List<string>();

        public MoveProjectsDialogResult ShowMoveProjectsDialog(string oldFolder, string newFolder)
        {
            Asked.Add(oldFolder + " -> " + newFolder);
            return new MoveProjectsDialogResult(Answer);
        }

        public bool ShowItemDeleteDialog(IEnumerable<ITreeViewElement> treeViewElements, out IEnumerable<ITreeViewElement> selectedElements) { throw new NotSupportedException(); }
        public ConvertationDialogResult ShowConvertationDialog(bool isProjectOlder, string projectOrRequiredVersion, string currentVersion, string projectName, bool isProjectReadOnly, string projectTypeDisplayName) { throw new NotSupportedException(); }
        public void ShowErrorReportPathDialog(string path) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Before a project is created or opened, the editor offers to move the projects of the
    /// program's common folder into the user's folder (AppStatic.MoveProjectsIfNeeded).
    /// </summary>
    [TestClass]
    public class ProjectFolderTests : UITestBase
    {
        private static AnsweringProjectDialogs Prepare(MoveProjectsDialogOption answer, out string oldFolder, out string newFolder)
        {
            oldFolder = NewFolder();
            newFolder = Path.Combine(NewFolder(), "Projects");
            Directory.CreateDirectory(Path.Combine(oldFolder, "Plant"));
            File.WriteAllText(Path.Combine(oldFolder, "Plant", "Plant.ifproj"), "<Project />");
            StoreProj.CommonAppFolder = oldFolder;
            StoreProj.DefaultFolder = newFolder;
            var dialogs = new AnsweringProjectDialogs { Answer = answer };
            ((ServiceHolder)SystemServices.Instance).RemoveService(typeof(IProjectDialogService));
            ((ServiceHolder)SystemServices.Instance).AddService(typeof(IProjectDialogService), dialogs);
            return dialogs;
        }

        [TestMethod]
        public void ProjectsOfTheCommonFolderMoveToTheUserFolderWhenTheUserAgrees()
        {
            string oldFolder, newFolder;
            var dialogs = Prepare(MoveProjectsDialogOption.Move, out oldFolder, out newFolder);

            AppStatic.MoveProjectsIfNeeded();

            CollectionAssert.AreEqual(new[] { oldFolder + " -> " + newFolder }, dialogs.Asked);
            Assert.IsTrue(File.Exists(Path.Combine(newFolder, "Plant", "Plant.ifproj")));
            Assert.IsFalse(Directory.Exists(Path.Combine(oldFolder, "Plant")));
        }

        [TestMethod]
        public void ProjectsStayWhenTheUserDeclinesAndAnEmptyCommonFolderAsksNothing()
        {
            string oldFolder, newFolder;
            var dialogs = Prepare(MoveProjectsDialogOption.DontMove, out oldFolder, out newFolder);

            AppStatic.MoveProjectsIfNeeded();
            Assert.IsTrue(File.Exists(Path.Combine(oldFolder, "Plant", "Plant.ifproj")));
            Assert.IsFalse(Directory.Exists(newFolder));

            Directory.Delete(Path.Combine(oldFolder, "Plant"), true);
            AppStatic.MoveProjectsIfNeeded();
            Assert.AreEqual(1, dialogs.Asked.Count);
        }
    }
}

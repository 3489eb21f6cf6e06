using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// A tree presenter that records which nodes it was told to hide or show.
    /// </summary>
    public class RecordingPresenter : PresenterService
    {
        public readonly HashSet<ItemInstance> Hidden = new HashSet<ItemInstance>();

        public override void HideChildTree(ItemInstance instance) { Hidden.Add(instance); }
        public override void ShowChildTree(ItemInstance instance) { Hidden.Remove(instance); }
        public override bool IsChildTreeShown(ItemInstance instance) { return !Hidden.Contains(instance); }
    }

    /// <summary>
    /// Node protection through the tree item's SecurityService (type AlvaVio.Tree.CommonTreeItem of
    /// the UI's type configuration). The password dialogs need IUIService, which can't be
    /// implemented under Mono (TextAlignment in a signature): the tests set the node's password
    /// property as Protect and Unprotect do after their dialogs.
    /// </summary>
    [TestClass]
    public class SecurityTests : UITestBase
    {
        [TestMethod]
        public void PasswordHidesTheNodesChildrenAndSwitchesTheCommands()
        {
            string folder;
            var project = CreateProject(out folder);
            var node = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Secret", "Secret");
            node.ManagementService.InsertChild(CommonItems.Item, "Inner", "Inner");
            var visual = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", null, node, false, false, null);
            var presenter = new RecordingPresenter();
            visual.Services.AddService(typeof(PresenterService), presenter);
            var security = visual.GetService<SecurityService>();

            Assert.IsTrue(security.CheckPermission());
            Assert.IsTrue(security.CanExecuteCommand("Protect", null));
            Assert.IsFalse(security.CanExecuteCommand("Unprotect", null));
            Assert.IsFalse(security.CanExecuteCommand("DisableProtect", null));

            node.SetProperty(CommonProperties.Password, "hash");
            Assert.IsFalse(security.CheckPermission());
            Assert.IsTrue(presenter.Hidden.Contains(node));
            Assert.IsFalse(security.CanExecuteCommand("Protect", null));
            Assert.IsTrue(security.CanExecuteCommand("Unprotect", null));
            Assert.IsTrue(security.CanExecuteCommand("DisableProtect", null));

            // shown for this session: DisableProtect is no longer offered, the password stays
            presenter.ShowChildTree(node);
            Assert.IsFalse(security.CanExecuteCommand("DisableProtect", null));
            Assert.IsTrue(security.CanExecuteCommand("Unprotect", null));

            node.SetProperty(CommonProperties.Password, null);
            Assert.IsTrue(security.CheckPermission());
            Assert.IsFalse(presenter.Hidden.Contains(node));
            project.Dispose();
        }

        [TestMethod]
        public void ProtectCommandsDoNothingWithoutTheDialogService()
        {
            string folder;
            var project = CreateProject(out folder);
            var node = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Open", "Open");
            var visual = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", null, node, false, false, null);
            var security = visual.GetService<SecurityService>();

            Assert.AreEqual(false, security.ExecuteCommand("Protect", null));
            Assert.IsTrue(security.CheckPermission());
            project.Dispose();
        }
    }
}

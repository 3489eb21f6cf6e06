using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace TestSupport
{
    /// <summary>
    /// Shared by the test projects that make items as the user does (linked into each): the tree's «Добавить», its
    /// entries the add command's sub-commands among the selection's merged commands, run as a menu item runs one
    /// (ExecSelected with the menu's ItemCommandWrap).
    /// </summary>
    internal static class AddMenu
    {
        /// <summary>
        /// Runs the entry caption of parent's add menu and gives the item it made
        /// </summary>
        public static ItemInstance Add(ItemInstance parent, string caption)
        {
            var add = ItemCommandsPresenterService.GetMergedCommands(new[] { parent }).Single(c => c.CommandName == "AddItem");
            var entry = add.SubCommands.SingleOrDefault(c => c.DisplayName == caption);
            Assert.IsNotNull(entry, parent.DisplayName + ": " + string.Join(", ", add.SubCommands.Select(c => c.DisplayName)));
            var before = parent.Childs.ToList();
            Assert.IsTrue(ItemCommandsPresenterService.ExecSelected(new[] { parent }, new ItemCommandWrap(null, entry, entry.CommandParameter, CommandExecuteType.Selection), null, null), caption);
            return parent.Childs.Single(c => !before.Contains(c));
        }
    }
}

/*
 * Builds add-child menu entries for an item. GetAddSubCommands collects the add subcommands that
 * the item's ManagementService reports as executable. FillSubCommands turns each command into a
 * MenuItem whose click runs ExecAddCom. When a command returns an ItemInstance, the item raises
 * change notifications for OrderedChilds and UngroupedChilds so bound views refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Visual
{
    public static class AddMenuHelper
    {
        public static void FillSubCommands(ItemInstance inst, ItemCollection items, List<Command> list)
        {
            foreach (var addSubcom in list)
            {
                var mItem = new MenuItem() { Header = addSubcom.DisplayName };
                // foreach gives each iteration its own addSubcom, so each handler runs the command
                // it was created for.
                mItem.Click += (c, e) => { ExecAddCom(addSubcom, inst); };
                items.Add(mItem);
            }
        }

        public static void ExecAddCom(Command com, ItemInstance inst)
        {
            var newcom = com;
            // The notifications fire only when the command result is an ItemInstance; a null
            // result or another type leaves the views untouched.
            var obj = inst.ManagementService.ExecuteCommand(newcom.CommandName, newcom.CommandParameter) as ItemInstance;
            if (obj != null)
            {
                inst.NotifyPropertyChanged("OrderedChilds");
                inst.NotifyPropertyChanged("UngroupedChilds");
            }
        }

        /// <summary>
        /// Returns an empty list for a null item; null entries from GetAddSubcommands are skipped
        /// before CanExecuteCommand is asked.
        /// </summary>
        public static List<Command> GetAddSubCommands(ItemInstance inst)
        {
            var list = new List<Command>();
            if (inst != null)
            {
                var coms = inst.ManagementService.GetAddSubcommands();
                foreach (var com1 in coms.Where(c => c != null))
                {
                    if (inst.ManagementService.CanExecuteCommand(com1.CommandName, com1.CommandParameter))
                    {
                        list.Add(com1);
                    }
                }
            }
            return list;
        }
    }
}

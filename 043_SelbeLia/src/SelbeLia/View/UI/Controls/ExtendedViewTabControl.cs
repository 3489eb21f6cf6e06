/*
 * Tab control for the tabs inside a view that handles the New and Delete commands. New searches
 * the project cache for a "Linear" entry of type SelbeLia.View.ViewType whose SubTypeName is
 * Panel.Canvas. It inserts that entry into the view service's elements node inside one undo
 * transaction, then names and positions each tab it creates. Delete removes the item bound to the
 * nearest FrameworkElement ancestor of the command's source.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.Property;
using SelbeLia.View.Services;
using SelbeLia.View.Types;
using SelbeLia.View.UI.Properties;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SelbeLia.View.UI.Controls
{
    /// <summary>
    /// Перекрывает базовый контрол для работы с динамическими вкладками View, т.е. внутри графиков 
    /// </summary>
    public class ExtendedViewTabControl : ExtendedTabControl
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ExtendedViewTabControl()
        {
            InitializeCommands();
        }

        public void InitializeCommands()
        {
            // Inserting at index 0 places these bindings ahead of any bindings already in the
            // collection, so they are matched before them.
            CommandBindings.Insert(0, new CommandBinding(ApplicationCommands.New, NewCommand_Executed));
            CommandBindings.Insert(0, new CommandBinding(ApplicationCommands.Delete, DeleteCommand_Executed));
        }

        private static void NewCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var control = sender as ExtendedTabControl;

            // The command does nothing unless the control's data context is a VisualInstance.
            var visual = control.DataContext as VisualInstance;
            if (visual == null)
                return;

            var instance = visual.ItemInstance;

            var pcService = instance.ProjectInstance.GetService<ProjectCacheService>();
            // The cache lookup returns candidates, and the first one whose instance has
            // SubTypeName "Panel.Canvas" is used as the template. Without one, nothing is added.
            var searchResult = pcService["Linear", "SelbeLia.View.ViewType"];
            var palCont = searchResult.FirstOrDefault(c => c.Instance?.GetPropertyValue<string>(CommonProperties.SubTypeName) == "Panel.Canvas");
            if (palCont == null)
            {
                return;
            }

            // The canvas found above is the only source item for every insert command.
            ItemInstance[] items = { palCont.Instance };

            var viewService = instance.GetService<ViewService>();
            if (viewService == null)
            {
                return;
            }

            //Панель для добавления вкладки
            ItemInstance addInInst = viewService.ElementsNode;

            // The elements node supplies the insert commands that accept these items.
            List<ConditionCommand> addCiclCommands = addInInst.ManagementService.GetInsertbyConditionCommand(items);

            // All inserts share one undo transaction, described by the target name and the
            // inserted elements.
            using (Transaction transaction = instance.ActionManager.CreateTransaction(string.Format(" '{1}' в {0}", addInInst.DisplayName, ActionManager.GetElementsString(items))))
            {
                foreach (var ciclCopyCommand in addCiclCommands)
                {
                    ciclCopyCommand.Source = items;
                    var res = (IEnumerable<ItemInstance>)addInInst.ManagementService.ExecuteCommand(ciclCopyCommand.Command.CommandName, ciclCopyCommand);

                    foreach (ItemInstance ci in res)
                    {
                        // Each new tab is named from the resource text with the "{DisplayName}
                        // {Number}" pattern. It is placed 25 units down and positioned as an
                        // offset from its parent in X and Y.
                        ci.Parent.ManagementService.SetNewItemName(ci, Properties.Resources.ExtendedTabControl_NewCommand_Executed_Вкладка, "{DisplayName} {Number}");

                        ci.SetProperty("Designer.Layout.Y", 25);
                        ci.SetProperty("Designer.Layout.XType", CoordTypes.ParentOffset);
                        ci.SetProperty("Designer.Layout.YType", CoordTypes.ParentOffset);
                    }
                    transaction.Commit();
                }
            }
        }

        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The item to delete is taken from the data context of the nearest FrameworkElement
            // above the element that raised the command. A context that is not an ItemInstance is
            // ignored.
            var source = e.OriginalSource.FindAncestor<FrameworkElement>();
            var item = source.DataContext as ItemInstance;
            if (item != null)
            {
                item.ManagementService.Delete();
            }
        }
    }
}

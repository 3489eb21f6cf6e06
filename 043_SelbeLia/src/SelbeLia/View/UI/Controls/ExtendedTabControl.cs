/*
 * A tab control that handles the standard New and Delete commands for the view's elements. New
 * reads the control's DataContext as a VisualInstance and finds a cached "Panel.Canvas" palette
 * entry in the project. It asks the view service's elements node for insert commands for that
 * entry and runs them inside one undo transaction, then names and positions each new tab instance.
 * Delete finds the item bound to the element the command came from and deletes it.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.CustomControls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel;
using System.Windows;
using System.ComponentModel;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Library.Resources;
using System.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using SelbeLia.View.Services;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using SelbeLia.View.Types;
using AlvaVio.Framework.UI;
using AlvaVio.Library.Property;
using SelbeLia.View.UI.Properties;

namespace SelbeLia.View.UI.Controls
{
    public class ExtendedTabControl : TabControl
    {
        public ExtendedTabControl()
        {
            // The bindings are added per instance, so each tab control handles New and Delete that
            // are routed to it.
            InitializeCommands();
        }


        public  void InitializeCommands()
        {

            // Подключаем команды создания и удаления
            CommandBindings.Add(
               new CommandBinding(ApplicationCommands.New,
                                 NewCommand_Executed));
            CommandBindings.Add(
              new CommandBinding(ApplicationCommands.Delete,
                                 DeleteCommand_Executed));
        }

        private static void NewCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ExtendedTabControl elementsControl = sender as ExtendedTabControl;

            // When the DataContext is not a VisualInstance, the command does nothing.
            var viewInstance = elementsControl.DataContext as VisualInstance;
            if (viewInstance != null)
            {
                var item = viewInstance.ItemInstance;
                var projectService = item.ProjectInstance.GetService<ProjectCacheService>();
                // Takes the first entry cached under "Linear" and "SelbeLia.View.ViewType" whose
                // SubTypeName is "Panel.Canvas". The null-conditional makes entries without an
                // Instance fail the match instead of throwing.
                var canvasPalette = projectService["Linear", "SelbeLia.View.ViewType"].FirstOrDefault(c => c.Instance?.GetPropertyValue<string>(AlvaVio.Framework.Core.Common.CommonProperties.SubTypeName) == "Panel.Canvas");
                if (canvasPalette != null)
                {
                    // The same one-element source array is used to get the insert commands, to
                    // label the transaction and as each command's Source.
                    ItemInstance[] sources = new[] {canvasPalette.Instance};

                    var viewService = item.GetService<ViewService>();
                    if (viewService != null)
                    {
                        var target = viewService.ElementsNode;
                        var commands = target.ManagementService.GetInsertbyConditionCommand(sources);
                        // The transaction label combines the target node's display name with the
                        // source element names, and the using block disposes the transaction on
                        // exit.
                        using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(" '{1}' в {0}", target.DisplayName, ActionManager.GetElementsString(sources))))
                        {
                            foreach (ConditionCommand cparam in commands)
                            {
                                cparam.Source = sources;
                                var instances = target.ManagementService.ExecuteCommand(cparam.Command.CommandName, cparam);
                                // The command result is cast to a sequence of created instances,
                                // and each one is set up below.
                                foreach (var newInstance in (IEnumerable<ItemInstance>)instances)
                                {
                                    // The name comes from a localized resource and the
                                    // "{DisplayName} {Number}" pattern, applied by the parent's
                                    // management service.
                                    newInstance.Parent.ManagementService.SetNewItemName(newInstance, SelbeLia.View.UI.Properties.Resources.ExtendedTabControl_NewCommand_Executed_Вкладка, "{DisplayName} {Number}");
                                    // The new element is placed at Y = 25, and both its X and Y
                                    // are in relative coordinates.
                                    newInstance.SetProperty("Designer.Layout.Y", 25);
                                    newInstance.SetProperty("Designer.Layout.XType", CoordTypes.Relative);
                                    newInstance.SetProperty("Designer.Layout.YType", CoordTypes.Relative);
                                }
                                // Commit runs once for each ConditionCommand, after that command's
                                // instances have been set up.
                                transaction.Commit();

                            }
                        }
                        
                    }
                }
            }

        }

        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Searches up from the command's original source to the nearest FrameworkElement,
            // whose DataContext should be the tab item to delete.
            var sourceElement = e.OriginalSource.FindAncestor<FrameworkElement>();
            var instance = sourceElement.DataContext as ItemInstance;
            if (instance != null)
            {
                instance.ManagementService.Delete(false);
            }
        }
    }
}

/*
 * User control that exposes EditJournalCommand. Because the static constructor registers a class
 * binding, every JournalEditor handles the command. Executing it opens an EditJournalWindow, bound
 * to the ItemInstance of the sender's VisualInstance data context, through the UI service from
 * SystemServices. Nothing happens when that service or the VisualInstance is missing. The command
 * can always execute.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using SelbeLia.View.UI.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeLia.View.UI.Controls
{
    public class JournalEditor : UserControl
    {
        #region Commands

        public static RoutedCommand EditJournalCommand;

        static JournalEditor()
        {
            EditJournalCommand = new RoutedCommand();            
            // A class-level binding applies to every JournalEditor without any per-instance setup.
            CommandManager.RegisterClassCommandBinding(typeof(JournalEditor), new CommandBinding(EditJournalCommand, OnEditCommand, OnCanEditCommand));
        }

        static void OnEditCommand(object sender, ExecutedRoutedEventArgs args)
        {
            IUIService ui = SystemServices.Instance.GetService<IUIService>();
            if (ui != null)
            {
                FrameworkElement element = sender as FrameworkElement;
                VisualInstance visual = element.DataContext as VisualInstance;
                if (visual != null)
                {
                    EditJournalWindow window = new EditJournalWindow();
                    window.DataContext = visual.ItemInstance;
                    ui.OpenWindow(window);
                }
            }
        }

        static void OnCanEditCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        #endregion        
    }
}

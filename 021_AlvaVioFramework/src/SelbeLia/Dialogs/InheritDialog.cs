/*
 * A WPF control for picking an item instance that exposes SelectedType, a CanDelete switch and an
 * Inheritors list as dependency properties for its template. The constructor binds the standard
 * Save, Delete and Close commands. Save sets Result to true and Delete sets it to false before
 * closing, while Close leaves it as it was. Closing affects the host window only when that window
 * is an InheritDialogWindow.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.SelbeLia.Windows;

namespace AlvaVio.Framework.SelbeLia.Dialogs
{
    public class InheritDialog : UserControl, INotifyPropertyChanged
    {

        public static DependencyProperty SelectedTypeProperty;
        public static DependencyProperty CanDeleteProperty;
        public static DependencyProperty InheritorsProperty;

        /// <summary>
        /// Read by the caller after the dialog closes: true after Save, false after Delete, null
        /// while neither has run.
        /// </summary>
        public bool? Result;

        public ItemInstance SelectedType
        {
            get { return (ItemInstance)GetValue(SelectedTypeProperty); }
            set { SetValue(SelectedTypeProperty, value); }
        }

        public bool CanDelete
        {
            get { return (bool)GetValue(CanDeleteProperty); }
            set { SetValue(CanDeleteProperty, value); }
        }

        public IEnumerable<ItemInstance> Inheritors
        {
            get { return (IEnumerable<ItemInstance>)GetValue(InheritorsProperty); }
            set { SetValue(InheritorsProperty, value); }
        }

        static InheritDialog()
        {
            SelectedTypeProperty = DependencyProperty.Register("SelectedType", typeof(ItemInstance), typeof(InheritDialog));
            CanDeleteProperty = DependencyProperty.Register("CanDelete", typeof(bool), typeof(InheritDialog));
            InheritorsProperty = DependencyProperty.Register("Inheritors", typeof(IEnumerable<ItemInstance>), typeof(InheritDialog));
            // Makes the control look up its default style under its own type, so its template
            // comes from a theme.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InheritDialog), new FrameworkPropertyMetadata(typeof(InheritDialog)));
        }

        /// <summary>
        /// Each call adds a further set of the three command bindings.
        /// </summary>
        public void InitializeCommands()
        {
            // Save
            CommandBindings.Add(new CommandBinding(
              ApplicationCommands.Save,
              SaveCommand_Executed,
              SaveCommand_CanExecute));
            // Delete binding
            CommandBindings.Add(new CommandBinding(
              ApplicationCommands.Delete,
              DeleteCommand_Executed,
              DeleteCommand_CanExecute));
            // Close dialog
            CommandBindings.Add(new CommandBinding(
              ApplicationCommands.Close,
              CloseCommand_Executed)
              );
        }

        #region Ctor
        public InheritDialog()
        {
            InitializeCommands();            
        }
        #endregion

        /// <summary>
        /// The sender is the element that owns the binding, this control, so the work is passed to
        /// its instance method; any other sender is ignored.
        /// </summary>
        private static void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dialogWindow = sender as InheritDialog;
            if (dialogWindow != null)
                dialogWindow.SaveCommand();
        }

        /// <summary>
        /// Save stays disabled until a SelectedType is set.
        /// </summary>
        private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (SelectedType == null)
            { e.CanExecute = false; return; }
            e.CanExecute = true;
        }

        private void SaveCommand()
        {
            Result = true;
            this.Close();
        }

        private static void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dialogWindow = sender as InheritDialog;
            if(dialogWindow != null)
                dialogWindow.DeleteCommand();
        }

        private void DeleteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete is enabled by the CanDelete property alone.
            e.CanExecute = CanDelete;
        }

        private void DeleteCommand()
        {
            Result = false;
            this.Close();
        }

        private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((InheritDialog)sender).Close();
        }

        /// <summary>
        /// Window.GetWindow returns the window hosting the control; nothing is closed when that is
        /// some other window or there is none.
        /// </summary>
        public void Close()
        {
            var window = Window.GetWindow(this);
            if (window is InheritDialogWindow)
                window.Close();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

    }
}

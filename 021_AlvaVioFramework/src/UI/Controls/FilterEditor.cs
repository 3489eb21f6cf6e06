/*
 * Control that edits a FilterCollection and reports whether the user saved. Each instance binds
 * the standard Save and Close commands: Save sets Result to true and then closes, Close only
 * closes. Closing marks the control and shuts the hosting window only when that window is a
 * FilterEditorWindow, so a caller reads Result once that window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.UI.Windows;

namespace AlvaVio.Framework.UI.Controls
{
    public class FilterEditor : Control
    {
        #region Свойства
        /// <summary>
        /// Registered with type object while the wrapper casts to FilterCollection, so any value
        /// stored here must be a FilterCollection or null.
        /// </summary>
        public static DependencyProperty FiltersProperty = DependencyProperty.Register("Filters", typeof(object), typeof(FilterEditor), new PropertyMetadata());
        public FilterCollection Filters
        {
            get
            {
                return (FilterCollection)this.GetValue(FiltersProperty);
            }
            set
            {
                this.SetValue(FiltersProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Stays false unless Save runs; the Close command alone leaves it unchanged.
        /// </summary>
        public Boolean Result;

        private Boolean Closed;

        static FilterEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterEditor), new FrameworkPropertyMetadata(typeof(FilterEditor)));
        }

        public FilterEditor()
        {
            // Bindings are added per instance, so each editor handles Save and Close raised from
            // inside it.
            InitializeCommands();
        }

        #region Команды

        private static void SaveCommand_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            FilterEditor cntrl = sender as FilterEditor;
            if (cntrl != null)
            {
                cntrl.SaveCommand();
            }
        }

        private void SaveCommand_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is always enabled; nothing about Filters is checked before saving.
            e.CanExecute = true;
        }

        private void SaveCommand()
        {
            Result = true;
            Close();
        }

        private static void CloseCommand_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            // The binding lives on a FilterEditor, so the sender here is that editor.
            FilterEditor cntrl = (FilterEditor)sender;
            cntrl.Close();
        }

        public void Close()
        {
            this.Closed = true;
            // GetWindow gives null when the control is not in a window; then, as with any other
            // window type, only Closed is set.
            Window wnd = Window.GetWindow(this);
            if (wnd is FilterEditorWindow)
            {
                wnd.Close();
            }
        }

        public void InitializeCommands()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveCommand_Executed, SaveCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
        }
        #endregion
    }
}

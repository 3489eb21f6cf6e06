/*
 * Routes editor commands (select all, copy, cut, paste, delete, duplicate) to the AvalonEdit text
 * area inside a CodeEditor, and supplies a binding converter that joins a parameter and a value
 * into one string. Each On* override runs a command, and its On*Enabled partner decides whether
 * the command is currently available. Except for select all, every handler expects the sender to
 * be a ContentControl whose Content is a CodeEditor. It forwards the matching ApplicationCommands
 * command to that editor's textEditor.TextArea. The enabled checks return false when there is no
 * CodeEditor; cut, paste, delete and duplicate also refuse a read-only editor, and copy, cut and
 * duplicate need a non-empty selection.
 */
using ICSharpCode.AvalonEdit;
using AlvaVio.Library;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Media;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Example: with parameter "Copy" and value 3 the result is "Copy,3". A null parameter returns
    /// the value unchanged, and a null value returns the parameter.
    /// </summary>
    public class ConcatCommandConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter == null)
                {
                    return value;
                }

                if (value == null)
                {
                    return parameter;
                }

                return parameter.ToString() + "," + value.ToString();
            }
            catch (Exception ex)
            {
                // Any exception is logged, and Binding.DoNothing leaves the binding target
                // unchanged.
                TimedTrace.WriteException(ex);
                return System.Windows.Data.Binding.DoNothing;
            }
        }

        /// <summary>
        /// Passes the value straight back, so the joined string is never split again.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    [DisplayName("Сервис команд редактора кода")]
    [Description("Перенаправляет команды редактору кода")]
    [Core.Services.ServiceDefinition(typeof(CodeEditorCommandsPresenterServiceConfig))]
    public class CodeEditorCommandsPresenterService : EditorCommandsPresenterService
    {
        /// <summary>
        /// Unlike the other handlers, this one takes the editor as the sender itself, either a
        /// CodeEditor or a bare AvalonEdit TextEditor.
        /// </summary>
        protected override void OnSelectAll(object sender, object parameter)
        {
            if (sender is CodeEditor)
            {
                (sender as CodeEditor).textEditor.SelectAll();
            }
            else if (sender is TextEditor)
            {
                (sender as TextEditor)?.SelectAll();
            }
        }

        /// <summary>
        /// Select all is disabled for an empty document, and for any sender that is neither kind of
        /// editor.
        /// </summary>
        protected override bool OnSelectAllEnabled(object sender, object parameter)
        {
            if (sender is CodeEditor)
            {
                return !string.IsNullOrEmpty((sender as CodeEditor).textEditor.Document.Text);
            }
            if (sender is TextEditor)
            {
                return !string.IsNullOrEmpty((sender as TextEditor).Document.Text);
            }
            return false;
        }

        /// <summary>
        /// The selection is not checked here. The enabled check and the command's own CanExecute
        /// handle that.
        /// </summary>
        protected override void OnCopy(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                if (control.Content is CodeEditor)
                {
                    ApplicationCommands.Copy.Execute(parameter, (control.Content as CodeEditor).textEditor.TextArea);
                }
            }
        }

        /// <summary>
        /// A missing text area or an empty selection disables copy before the command is asked.
        /// Exceptions are logged as non-fatal and reported as disabled.
        /// </summary>
        protected override bool OnCopyEnabled(object sender, object parameter)
        {
            try
            {
                if (sender is ContentControl)
                {
                    var control = sender as ContentControl;

                    var textEditor = control.Content as CodeEditor;

                    if (textEditor?.textEditor?.TextArea == null || textEditor.textEditor.TextArea.Selection.IsEmpty)
                    {
                        return false;
                    }

                    return ApplicationCommands.Copy.CanExecute(parameter, textEditor.textEditor.TextArea);
                }
            }
            catch(Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
            return false;
        }

        protected override void OnCut(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                if (control.Content is CodeEditor)
                {
                    ApplicationCommands.Cut.Execute(parameter, (control.Content as CodeEditor).textEditor.TextArea);
                }
            }
        }

        /// <summary>
        /// Cut needs a selection and a writable editor, since it removes text.
        /// </summary>
        protected override bool OnCutEnabled(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                var textEditor = control.Content as CodeEditor;

                if (textEditor?.textEditor == null || textEditor.textEditor.TextArea.Selection.IsEmpty)
                {
                    return false;
                }

                if (textEditor.Readonly)
                {
                    return false;
                }

                return ApplicationCommands.Cut.CanExecute(parameter, textEditor.textEditor.TextArea);
            }
            return false;
        }

        protected override void OnPaste(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                var textEditor = control.Content as CodeEditor;
                if (textEditor?.textEditor != null)
                {
                    ApplicationCommands.Paste.Execute(parameter, textEditor.textEditor.TextArea);
                }
            }
        }

        /// <summary>
        /// Paste does not need a selection; it only requires a writable editor.
        /// </summary>
        protected override bool OnPasteEnabled(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                var textEditor = control.Content as CodeEditor;

                if (textEditor == null || textEditor.Readonly)
                {
                    return false;
                }
                return ApplicationCommands.Paste.CanExecute(parameter, textEditor.textEditor.TextArea);
            }
            return false;
        }

        protected override void OnDelete(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                if (control.Content is CodeEditor)
                {
                    ApplicationCommands.Delete.Execute(parameter, (control.Content as CodeEditor).textEditor.TextArea);
                }
            }
        }

        protected override bool OnDeleteEnabled(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                var textEditor = control.Content as CodeEditor;

                if (textEditor == null || textEditor.Readonly)
                {
                    return false;
                }
                return ApplicationCommands.Delete.CanExecute(parameter, textEditor.textEditor.TextArea);
            }
            return false;
        }

        /// <summary>
        /// Returns without doing anything when the parameter is null. Otherwise it copies the
        /// selection to the clipboard, replacing what was there. A numeric parameter n then pastes
        /// n+1 times, and a non-numeric one pastes nothing.
        /// </summary>
        protected override void OnDublicate(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                var textEditor = control.Content as CodeEditor;

                if (parameter == null)
                {
                    return;
                }
                if (textEditor == null)
                {
                    return;
                }

                ApplicationCommands.Copy.Execute(parameter, textEditor.textEditor.TextArea);
                int count;
                // Example: parameter "2" gives three pastes. The first replaces the selection with
                // the same text, so the text ends up three times in a row.
                if (int.TryParse(parameter.ToString(), out count))
                {
                    count++;
                    for (int i = 0; i < count; i++)
                    {
                        ApplicationCommands.Paste.Execute(parameter, textEditor.textEditor.TextArea);
                    }
                }
            }
        }

        /// <summary>
        /// Duplicate is enabled only with a writable editor, a document and a non-empty selection,
        /// because it starts by copying the selection.
        /// </summary>
        protected override bool OnDublicateEnabled(object sender, object parameter)
        {
            if (sender is ContentControl)
            {
                var control = sender as ContentControl;

                var textEditor = control.Content as CodeEditor;

                if (textEditor == null || textEditor.Readonly)
                {
                    return false;
                }
                return textEditor.textEditor.TextArea?.Document != null && !textEditor.textEditor.TextArea.Selection.IsEmpty;
            }
            return false;
        }
    }
}

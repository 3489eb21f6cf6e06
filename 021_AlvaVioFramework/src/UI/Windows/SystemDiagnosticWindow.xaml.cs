/*
 * Shows system messages and lets the user run a message's actions, copy all message texts, or
 * close the window. A button click climbs from the button to its list item, takes the bound
 * message from there and runs the action whose code is in the button's Tag. Copying reads the
 * window's DataContext as a sequence and puts the joined texts on the clipboard.
 */
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Library.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.Windows
{
    /// <summary>
    /// Окно системной диагностики.
    /// </summary>
    public partial class SystemDiagnosticWindow : CustomWindow
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public SystemDiagnosticWindow()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Обработчик для события нажатия кнопок действий.
        /// </summary>
        /// <param name="sender">Объект - источник события.</param>
        /// <param name="e">Данные события.</param>
        void ActionButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
                return;

            // The button sits inside a list item template, so the enclosing item's DataContext is
            // the message the button belongs to.
            var listBoxItem = button.FindAncestor<ListBoxItem>();
            if (listBoxItem == null)
                return;

            var systemMessage = listBoxItem.DataContext as SystemMessage;
            if (systemMessage == null)
                return;

            // The Tag carries the action code; with no Tag there is no action to look up.
            if (button.Tag == null)
                return;
            var code = button.Tag.ToString();

            // The action runs only if its code is in the message's Actions and it reports it can
            // run; otherwise the click is silently ignored.
            if (systemMessage.Actions.Contains(code)
                && systemMessage.Actions[code].CanDoButtonAction)
                systemMessage.Actions[code].ExecAction();
        }

        /// <summary>
        /// Обработчик для события нажатия кнопок закрыть.
        /// </summary>
        /// <param name="sender">Объект - источник события.</param>
        /// <param name="e">Данные события.</param>
        void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Обработчик для события нажатия кнопок копирования.
        /// </summary>
        /// <param name="sender">Объект - источник события.</param>
        /// <param name="e">Данные события.</param>
        private void CopyClick(object sender, RoutedEventArgs e)
        {
            var sb = new StringBuilder();
            var button = sender as Button;
            if (button != null)
            {
                var messages = this.DataContext as IEnumerable;
                if (messages != null)
                {
                    foreach (var message in messages)
                    {
                        // Entries that are not system messages are skipped.
                        var m = message as SystemMessage;
                        if (m == null)
                        {
                            continue;
                        }
                        // Each text is prefixed with CRLF, so messages "A" and "B" give
                        // "\r\nA\r\nB", with a leading line break.
                        sb.Append($"\r\n{m.Message}");
                    }
                }
            }

            // When the sender is not a button or the DataContext is not a sequence, an empty
            // string is still placed on the clipboard.
            Clipboard.SetData(DataFormats.UnicodeText, sb.ToString());
        }
    }
}

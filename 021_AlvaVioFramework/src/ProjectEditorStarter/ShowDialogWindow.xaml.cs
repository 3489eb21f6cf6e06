/*
 * Reusable single-instance dialog that the caller configures through its properties. Each setter
 * rebuilds its part of the UI at once. Buttons creates one button per caption, UseInput shows or
 * hides the text box, and CheckBoxes creates one checkbox per caption. SelectedIndexes must be
 * assigned before CheckBoxes. Clicking a button stores its caption in Result and closes the
 * window, and ticking a checkbox writes the new state into SelectedIndexes. The Closing handler
 * clears the static instance, so Instance then returns a new, empty dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Interaction logic for ShowDialogWindow.xaml
    /// </summary>
    public partial class ShowDialogWindow
    {
        /// <summary>
        /// Синглтон окна
        /// </summary>
        private static ShowDialogWindow _instance;

        public static ShowDialogWindow Instance
        {
            get
            {
                return _instance ?? (_instance = new ShowDialogWindow());
            }
        }

        /// <summary>
        /// Caption of the button that closed the dialog. It stays null if the window is closed any
        /// other way.
        /// </summary>
        public string Result;

        private string[] _buttons;

        /// <summary>
        /// Сохранение кнопок диалога и их вывод
        /// </summary>
        public string[] Buttons
        {
            get { return _buttons; }
            set
            {
                _buttons = value;
                // Null only hides the panel. It returns before Clear, so buttons from an earlier
                // assignment remain as hidden children.
                if (_buttons == null)
                {
                    ButtonsPanel.Visibility = Visibility.Collapsed;
                    return;
                }
                ButtonsPanel.Visibility = Visibility.Visible;
                ButtonsPanel.Children.Clear();
                foreach (var b in _buttons)
                {
                    var txt = new TextBlock { Text = b, TextWrapping = TextWrapping.Wrap };
                    var but = new Framework.UI.Controls.TextButton { Content = txt };
                    but.Click += delegate (object s, RoutedEventArgs e)
                    {
                        // Result is the caption text, so two buttons with the same caption cannot
                        // be told apart.
                        Result = ((TextBlock) but.Content).Text;
                        Close();
                    };
                    ButtonsPanel.Children.Add(but);
                }
                // One column per button, so three captions give three equal columns in a single
                // row.
                ButtonsPanel.Columns = _buttons.Length;
            }
        }

        private bool _useInput;

        /// <summary>
        /// Сохранение и включение вывода текстбокса ввода
        /// </summary>
        public bool UseInput
        {
            get { return _useInput; }
            set
            {
                _useInput = value;
                if (value)
                    InputTextBox.Visibility = Visibility.Visible;
                else
                    InputTextBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Holds one flag per checkbox and is edited in place. It must be set before CheckBoxes,
        /// whose setter reads it.
        /// </summary>
        public List<bool> SelectedIndexes;

        private string[] _checkBoxes;

        public string[] CheckBoxes
        {
            get { return _checkBoxes; }
            set
            {
                _checkBoxes = value;
                // If the counts differ, for example three captions and two flags, the panel is
                // hidden and no checkboxes are built.
                if (_checkBoxes == null || SelectedIndexes == null || _checkBoxes.Length != SelectedIndexes.Count)
                {
                    CheckBoxPanel.Visibility = Visibility.Collapsed;
                    return;
                }
                CheckBoxPanel.Visibility = Visibility.Visible;
                CheckBoxPanel.Children.Clear();

                for (int i = 0; i < _checkBoxes.Length; i++)
                {
                    var txt = new TextBlock {Text = _checkBoxes[i]};
                    var check = new CheckBox {Content = txt, IsChecked = SelectedIndexes[i], Tag = i };
                    // Tag holds the index of the box. SelectedIndexes is read when the box is
                    // toggled, so ticking the second box sets SelectedIndexes[1] to true in
                    // whichever list is assigned at that moment.
                    check.Checked += delegate { SelectedIndexes[(int)check.Tag] = true; };
                    check.Unchecked += delegate { SelectedIndexes[(int)check.Tag] = false; };
                    CheckBoxPanel.Children.Add(check);
                }
                // One row per checkbox, which stacks the boxes vertically.
                CheckBoxPanel.Rows = _checkBoxes.Length;
            }
        }

        /// <summary>
        /// Конструктор окна
        /// </summary>
        public ShowDialogWindow()
        {
            InitializeComponent();
            Closing += ShowDialogWindow_Closing;
            (Content as FrameworkElement).LayoutTransform = Framework.UI.Windows.AboutWindow.GetTransform();
        }

        /// <summary>
        /// Закрытие окна
        /// </summary>
        static void ShowDialogWindow_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the static field makes the next Instance call build a new window instead of
            // returning a closed one.
            _instance = null;
        }
    }
}

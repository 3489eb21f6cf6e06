using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Library.Extensions;
using AlvaVio.Framework.UI.Controls.AutoCompleteTextBox;
using AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm;
using Focus = AlvaVio.Framework.UI.Dialogs.ProjectDialogs.LinksRecovery.Navigation.NavigationManager.Focus;
using Get = AlvaVio.Framework.UI.Dialogs.ProjectDialogs.LinksRecovery.Navigation.NavigationManager.Get;
using Do = AlvaVio.Framework.UI.Dialogs.ProjectDialogs.LinksRecovery.Navigation.NavigationManager.Do;

namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Navigation
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    internal class NavigationManager
    {
        /// <summary>
        ///     Find what autocompletion box.
        /// </summary>
        private readonly AutoCompleteTextBox _findWhatBox;

        /// <summary>
        ///     Singleton listview.
        /// </summary>
        private readonly ListView _listview;

        /// <summary>
        ///     Main control.
        /// </summary>
        private readonly LinksRecoveryDialogView _mainControl;

        /// <summary>
        ///     Find next button.
        /// </summary>
        private readonly Button _findNextButton;

        /// <summary>
        ///     Replace button.
        /// </summary>
        private readonly Button _replaceButton;

        /// <summary>
        ///     Replace all button.
        /// </summary>
        private readonly Button _replaceAllButton;

        /// <summary>
        ///     Replace with textbox.
        /// </summary>
        private readonly TextBox _replaceWithBox;

        /// <summary>
        ///     Caret index for dynamic navigation.
        /// </summary>
        private int _caretIndex = 0;

        /// <summary>
        ///     NavigationManager.
        /// </summary>
        /// <param name="mainControl">Main control.</param>
        public NavigationManager(LinksRecoveryDialogView mainControl)
        {
            this._mainControl = mainControl;
            this._findWhatBox = this._mainControl.FindWhatTextBox;
            this._replaceWithBox = this._mainControl.ReplaceWithBox;
            this._listview = this._mainControl.listview;
            this._findNextButton = this._mainControl.FindNextButton;
            this._replaceButton = this._mainControl.ReplaceButton;
            this._replaceAllButton = this._mainControl.ReplaceAllButton;

            // Virtualization is off so every row has realized containers; the row text box and
            // check box lookups by index need them to exist.
            VirtualizingPanel.SetIsVirtualizing(this._listview, false);

            this.SubscribeEvents();

            // Focus goes through the dispatcher so it is applied after the dialog has finished
            // loading.
            Focus.WithDispatcher(this._findWhatBox);
        }

        /// <summary>
        ///     Processes key in find box.
        /// </summary>
        /// <param name="keyAction">Key action.</param>
        private void FindBoxKey(Key keyAction)
        {
            switch (keyAction)
            {
                // While the autocomplete popup is open, Tab and Down belong to the popup and must
                // not move focus.
                case Key.Tab
                    when !this._findWhatBox.popup.IsOpen:
                    Focus.WithDispatcher(this._replaceWithBox);
                    break;
                case Key.Down
                    when !this._findWhatBox.popup.IsOpen:
                    this._caretIndex = this._findWhatBox.CaretIndex;
                    Focus.WithDispatcher(this._replaceWithBox);
                    break;
            }
        }

        /// <summary>
        ///     Processes key in replace box.
        /// </summary>
        /// <param name="keyAction">Key action.</param>
        private void ReplaceBoxKey(Key keyAction)
        {
            switch (keyAction)
            {
                case Key.Up:
                    this._caretIndex = this._replaceWithBox.CaretIndex;
                    Focus.WithDispatcher(this._findWhatBox);
                    break;
                case Key.Down:
                    this._caretIndex = this._replaceWithBox.CaretIndex;
                    // Entering the list always starts at the first row.
                    Focus.WithDispatcher(this._listview, x => x.SelectedIndex = 0, false);
                    break;
                case Key.Tab:
                    // Tab here starts the search instead of moving to the next control.
                    FindNext();
                    break;
            }
        }

        /// <summary>
        ///     Processes key in table textbox.
        /// </summary>
        /// <param name="keyArgs">Key action.</param>
        [SuppressMessage("ReSharper", "InvertIf")]
        private void TableTextBoxKey(KeyEventArgs keyArgs)
        {
            var count = this._listview.Items.Count;
            var selectedIndex = this._listview.SelectedIndex;

            switch (keyArgs.Key)
            {
                case Key.Tab:
                    FindNext();
                    break;
                case Key.Up:
                    // Index -1 asks for the text box of the currently selected row.
                    this._caretIndex = Get.SelectedTextBox(this._listview, -1).CaretIndex;
                    // Up from the first row leaves the list: the selection is cleared before focus
                    // returns to the replace box.
                    if (selectedIndex == 0)
                    {
                        Focus.WithDispatcher(this._listview, x => x.SelectedItem = null, false);
                        Focus.WithDispatcher(this._replaceWithBox);
                    }
                    else
                    {
                        Focus.WithDispatcher(this._listview, x => x.SelectedIndex--, false);
                    }
                    break;
                // Down on the last row does nothing, so the selection never runs past the end.
                case Key.Down when selectedIndex != count - 1:
                    this._caretIndex = Get.SelectedTextBox(this._listview, -1).CaretIndex;
                    Focus.WithDispatcher(this._listview, x => x.SelectedIndex++, false);
                    break;
                // Return replaces in the checked rows, then moves to the next match.
                case Key.Return:
                    Replace();
                    FindNext();
                    break;
            }
        }

        /// <summary>
        ///     Process keys in UI controls.
        /// </summary>
        /// <param name="focusedControl">Focused control.</param>
        /// <param name="keyArgs">Key action.</param>
        public void ProcessKey(FocusedControl focusedControl, KeyEventArgs keyArgs)
        {
            switch (focusedControl)
            {
                case FocusedControl.TableTextBox:
                    TableTextBoxKey(keyArgs);
                    break;
                case FocusedControl.FindBox:
                    FindBoxKey(keyArgs.Key);
                    break;
                case FocusedControl.ReplaceBox:
                    ReplaceBoxKey(keyArgs.Key);
                    break;
            }
        }

        /// <summary>
        ///     Finding next entry from the select item.
        /// </summary>
        public void FindNext()
        {
            var searchText = this._findWhatBox.Text;
            // An empty search only returns focus to the find box.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                Focus.WithDispatcher(this._findWhatBox);
                return;
            }

            var index = this._listview.SelectedIndex;
            var count = this._listview.Items.Count;
            var isFound = false;
            // Search starts from the row after the selection; with no selection (-1) it starts at
            // row 0. Example: selection 2 of 5 rows checks rows 3 and 4.
            var targetIndex = index; // It is expected to be incremented before TextBox selection 
            // The search does not wrap: past the last row it stops and focus goes back to the find
            // box.
            while (!isFound && targetIndex < count - 1)
            {
                var targetBox = Get.SelectedTextBox(this._listview, ++targetIndex);
                if (targetBox != null)
                    {
                    var nameText = targetBox.Text;
                    if (!string.IsNullOrWhiteSpace(nameText))
                    {
                        // Matching ignores case and uses the invariant culture.
                        var entryIndex = nameText
                            .IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase);
                        if (entryIndex != -1)
                        {
                            isFound = true;
                            Focus.WithDispatcher(this._listview, x => x.SelectedIndex = targetIndex, false);
                        }
                    }
                }
            }

            if (!isFound)
                Focus.WithDispatcher(this._findWhatBox);
        }

        /// <summary>
        ///     Replaces all entries in selected lines w/o autocompletion.
        /// </summary>
        public void Replace()
        {
            var searchText = this._findWhatBox.Text;
            if (string.IsNullOrWhiteSpace(searchText)) return;

            var replaceText = this._replaceWithBox.Text;
            if (string.IsNullOrWhiteSpace(replaceText)) return;

            // Indexes are collected first so that changing text boxes does not alter the
            // collection while it is being enumerated.
            var itemsIndexes = new List<int>();
            foreach (var item in _listview.Items)
            {
                var castItem = item as ISelectable;
                if (castItem?.IsSelected == true)
                    itemsIndexes.Add(this._listview.Items.IndexOf(item));
            }

            // Only the first match in each row is replaced. A row with no text box, no text or no
            // match is skipped, and the remaining rows are still processed.
            foreach (var index in itemsIndexes)
            {
                if (index < 0) continue;

                var targetTextBox = Get.SelectedTextBox(this._listview, index);
                var text = targetTextBox?.Text;
                if (text == null) continue;

                var baseStringIndex = text.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase);
                if (baseStringIndex < 0) continue;

                // Example: "C:\Old\a.txt" with search "old" and replacement "New" becomes
                // "C:\New\a.txt".
                targetTextBox.Text = text.Substring(0, baseStringIndex)
                                     + replaceText
                                     + text.Substring(baseStringIndex + searchText.Length);
            }
        }

        /// <summary>
        ///     Hides check on selected row.
        /// </summary>
        public void HideCheck()
        {
            var index = this._listview.SelectedIndex;
            if (index < 0) return;

            var targetCheck = Get.SelectedCheckBox(this._listview, index);
            if (targetCheck == null) return;

            targetCheck.Visibility = Visibility.Hidden;
        }

        /// <summary>
        ///     Checks/unchecks check on selected row.
        /// </summary>
        public void CheckUncheck()
        {
            var index = this._listview.SelectedIndex;
            if (index < 0) return;

            var targetCheck = Get.SelectedCheckBox(this._listview, index);
            if (targetCheck == null) return;
            // Disabled check boxes keep their state.
            if (!targetCheck.IsEnabled) return;

            // For a three-state box, null becomes null, because negating a null bool? stays null.
            targetCheck.IsChecked = !targetCheck.IsChecked;
        }

        /// <summary>
        ///     Sets the caret index in text box with respect to text length.
        /// </summary>
        /// <param name="selectedTextBox">Selected text box.</param>
        /// <param name="desiredCaretIndex">Desired caret index.</param>
        private void SetCaretIndex(TextBox selectedTextBox, int desiredCaretIndex)
        {
            if (selectedTextBox == null) return;
            if (desiredCaretIndex < 0) desiredCaretIndex = 0;

            Simply.Try(() =>
            {
                var textLength = !string.IsNullOrEmpty(selectedTextBox.Text) ? selectedTextBox.Text.Length : 0;
                var selected = desiredCaretIndex <= textLength ? desiredCaretIndex : textLength;
                selectedTextBox.CaretIndex = selected;
            });
        }

        #region Event Treating

        /// <summary>
        ///     Helps subscribe internal event/property treating handlers.
        /// </summary>
        private void SubscribeEvents()
        {
            this._listview.SelectionChanged += ListView_OnSelectionChanged;
            this._findWhatBox.TextChanged += FindWhatBox_OnTextChanged;
            // The handlers run on key up despite their names, so focus moves only after the key is
            // released.
            this._findWhatBox.PreviewKeyUp += FindWhatBox_OnPreviewKeyDown;
            this._replaceWithBox.PreviewKeyUp += ReplaceWithBox_OnPreviewKeyDown;
            this._findWhatBox.GotFocus += FindReplaceTextBox_OnGotFocus;
            this._replaceWithBox.GotFocus += FindReplaceTextBox_OnGotFocus;
            // Key handling at dialog level catches keys whose focus is not in either search box,
            // such as the list rows.
            this._mainControl.PreviewKeyUp += MainControl_PreviewKeyDown;

            this._findNextButton.Click += FindNextButton_Click;
            this._replaceButton.Click += ReplaceButton_Click;
        }

        /// <summary>
        ///     Handles main control previewing down key.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private void MainControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Disable tab key on autocompleted popup for more usability
            if (this._findWhatBox.popup != null
                && this._findWhatBox.popup.IsOpen
                && e.Key == Key.Tab)
            {
                e.Handled = true;
                return;
            }

            if (this._findWhatBox.IsFocused)
            {
                ProcessKey(FocusedControl.FindBox, e);
            }
            else if (this._replaceWithBox.IsFocused)
            {
                ProcessKey(FocusedControl.ReplaceBox, e);
            }
            else
            {
                // This runs on key up, so IsDown is normally false and this branch usually returns
                // early.
                if (!e.IsDown) return;

                if (e.Key == Key.Tab)
                {
                    e.Handled = true; // Blocks tab-travel
                    FindNext();
                }
            }
        }

        /// <summary>
        ///     Helps the selection changed handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After a selection change, the new row's text box gets the match highlighted; without
            // a match the caret is restored to the saved column.
            var lastSelectedBox = Get.SelectedTextBox(this._listview, -1);
            if (lastSelectedBox != null)
            {
                if (!string.IsNullOrWhiteSpace(lastSelectedBox.Text))
                {
                    var findWhatText = this._findWhatBox.Text;
                    if (!string.IsNullOrWhiteSpace(findWhatText))
                    {
                        var startIndex = lastSelectedBox.Text
                            .IndexOf(findWhatText, StringComparison.InvariantCultureIgnoreCase);

                        if (startIndex >= 0)
                        {
                            Focus.WithDispatcher(lastSelectedBox, x => x.Select(startIndex, findWhatText.Length));
                            return;
                        }
                    }
                }

                Focus.WithDispatcher(lastSelectedBox, x => this.SetCaretIndex(x, this._caretIndex));
            }
        }

        /// <summary>
        ///     Handles find box text changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void FindWhatBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            // New search text clears the selection, so the next search starts from the first row.
            this._listview.SelectedItem = null;
        }

        /// <summary>
        ///     Handles find box key pressing.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void FindWhatBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ProcessKey(FocusedControl.FindBox, e);
        }

        /// <summary>
        ///     Handles replace box key pressing.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ReplaceWithBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ProcessKey(FocusedControl.ReplaceBox, e);
        }

        /// <summary>
        ///     Handles find and replace box focus lock.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void FindReplaceTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // The selection is cleared through the dispatcher, after the current focus change has
            // finished.
            Do.WithDispatcher(this._listview, x => x.SelectedItem = null);
            this.SetCaretIndex(sender as TextBox, this._caretIndex);
        }

        /// <summary>
        ///     Handles find next button click.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void FindNextButton_Click(object sender, RoutedEventArgs e)
        {
            FindNext();
        }

        /// <summary>
        ///     Handles replace button click.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ReplaceButton_Click(object sender, RoutedEventArgs e)
        {
            Replace();
        }

        /// <summary>
        ///     Handles link previewing.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        public void Handle_TextEditBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is marked handled so the row text box does not act on it as well.
            e.Handled = true;
            ProcessKey(FocusedControl.TableTextBox, e);
        }

        /// <summary>
        ///     Handles link text changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        public void Handle_TextEditBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        public void Handle_LinksRecoveryDialogView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Tab is swallowed at dialog level, so moving between controls is handled only by
                // this manager.
                e.Handled = true;
            }
        }
        #endregion
    }
}

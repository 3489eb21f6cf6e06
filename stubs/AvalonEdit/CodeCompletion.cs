// Stand-in for the code-completion window of the AvalonEdit build the code editor uses (not served): the window
// over a text area, its list of completion groups, SelectItem, StartOffset, Close, Closed and LoadWait.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>An entry of the completion list, shown by its text.</summary>
    public interface ICompletionGroup
    {
        string Text { get; }
    }

    /// <summary>The list of a completion window.</summary>
    public class CompletionList : ListBox
    {
        public IList<ICompletionGroup> CompletionGroup { get; } = new List<ICompletionGroup>();

        /// <summary>Selects the first entry whose text starts with the given prefix (case-insensitive).</summary>
        public void SelectItem(string text)
        {
            ItemsSource = CompletionGroup;
            DisplayMemberPath = nameof(ICompletionGroup.Text);
            SelectedItem = CompletionGroup.FirstOrDefault(c => c.Text != null &&
                c.Text.StartsWith(text ?? "", StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>A pop-up window offering completions at the caret of a text area.</summary>
    public class CompletionWindow : Window
    {
        public CompletionWindow(TextArea textArea)
        {
            TextArea = textArea;
            CompletionList = new CompletionList();
            Content = CompletionList;
            WindowStyle = WindowStyle.None;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
        }

        public TextArea TextArea { get; }
        public CompletionList CompletionList { get; }
        public int StartOffset { get; set; }

        /// <summary>Shows the window; completes when it has loaded.</summary>
        public Task LoadWait()
        {
            var loaded = new TaskCompletionSource<bool>();
            Loaded += (s, e) => loaded.TrySetResult(true);
            Show();
            if (IsLoaded) loaded.TrySetResult(true);
            return loaded.Task;
        }
    }
}

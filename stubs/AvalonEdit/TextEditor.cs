// Stand-in for AvalonEdit's TextEditor control (not served): document, text area, options, highlighting name,
// word wrap and select-all, as the code editor calls them; it shows its text in a plain text box and takes typing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>Editor options.</summary>
    public class TextEditorOptions
    {
        public int IndentationSize { get; set; } = 4;
        public bool ConvertTabsToSpaces { get; set; }
    }

    /// <summary>
    /// The editor: a text area over a document, shown as a plain text box. Typed text goes through the text area
    /// (TextEntering, the insert at the caret, TextEntered); other edits in the box replace the changed span of the
    /// document (raising its Changed, which the code editor listens to); a document change shows in the box; the
    /// box's caret and selection are the text area's, and the editor's focus passes to the box.
    /// </summary>
    public class TextEditor : ContentControl
    {
        private readonly TextBox _box = new TextBox
        {
            AcceptsReturn = true,
            AcceptsTab = true,
            FontFamily = new FontFamily("Consolas, Courier New"),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        };
        private bool _sync;

        public TextEditor()
        {
            TextArea = new TextArea();
            Document = new TextDocument();
            Content = _box;
            _box.TextChanged += Box_TextChanged;
            _box.SelectionChanged += Box_SelectionChanged;
            _box.PreviewTextInput += (s, e) =>
            {
                TextArea.EnterText(e);
                e.Handled = true;
            };
            TextArea.Caret.PositionChanged += (s, e) =>
            {
                if (!_sync)
                    _box.CaretIndex = TextArea.Caret.Offset;
            };
        }

        public TextArea TextArea { get; }

        public TextDocument Document
        {
            get { return TextArea.Document; }
            set
            {
                if (TextArea.Document != null)
                    TextArea.Document.Changed -= Document_Changed;
                TextArea.Document = value;
                if (value != null)
                    value.Changed += Document_Changed;
                ShowText();
            }
        }

        public string Text
        {
            get { return Document?.Text ?? ""; }
            set { Document.Text = value; }
        }

        public TextEditorOptions Options { get; set; } = new TextEditorOptions();
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public bool WordWrap
        {
            get { return _box.TextWrapping == TextWrapping.Wrap; }
            set { _box.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }

        public void SelectAll()
        {
            TextArea.Selection = new Selection(0, Document.TextLength);
            TextArea.Caret.Offset = Document.TextLength;
            _box.SelectAll();
        }

        /// <summary>Focus given to the editor (the code editor focuses it after each edit) goes on to its text box.</summary>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                e.Handled = true;
                _box.Focus();
            }
        }

        private void Document_Changed(object sender, DocumentChangeEventArgs e)
        {
            ShowText();
        }

        private void ShowText()
        {
            if (_sync)
                return;
            _sync = true;
            _box.Text = Text;
            _box.CaretIndex = TextArea.Caret.Offset;
            _sync = false;
        }

        private void Box_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_sync)
                return;
            _sync = true;
            TextArea.Selection = new Selection(_box.SelectionStart, _box.SelectionLength);
            TextArea.Caret.Offset = _box.CaretIndex;
            _sync = false;
        }

        /// <summary>The span between the common start and end of the old and new text is replaced.</summary>
        private void Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_sync || Document == null)
                return;
            var oldText = Document.Text;
            var newText = _box.Text;
            var start = 0;
            while (start < oldText.Length && start < newText.Length && oldText[start] == newText[start])
                start++;
            var end = 0;
            while (end < oldText.Length - start && end < newText.Length - start
                   && oldText[oldText.Length - 1 - end] == newText[newText.Length - 1 - end])
                end++;
            _sync = true;
            Document.Replace(start, oldText.Length - start - end, newText.Substring(start, newText.Length - start - end));
            TextArea.Caret.Offset = _box.CaretIndex;
            _sync = false;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>A syntax highlighting, known by its name.</summary>
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }
}

namespace ICSharpCode.AvalonEdit.Indentation
{
    /// <summary>How new lines are indented.</summary>
    public interface IIndentationStrategy
    {
    }

    /// <summary>Keeps the previous line's indentation.</summary>
    public class DefaultIndentationStrategy : IIndentationStrategy
    {
    }
}

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    /// <summary>Indents by braces, with the editor's options.</summary>
    public class CSharpIndentationStrategy : DefaultIndentationStrategy
    {
        public CSharpIndentationStrategy(TextEditorOptions options)
        {
            Options = options;
        }

        public TextEditorOptions Options { get; }
    }
}

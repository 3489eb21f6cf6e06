// Stand-in for AvalonEdit's TextEditor control (not served): document, text area, options, highlighting name,
// word wrap and select-all, as the code editor calls them.
using System.Windows.Controls;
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

    /// <summary>The editor: a text area over a document.</summary>
    public class TextEditor : Control
    {
        public TextEditor()
        {
            TextArea = new TextArea { Document = new TextDocument() };
        }

        public TextArea TextArea { get; }

        public TextDocument Document
        {
            get { return TextArea.Document; }
            set { TextArea.Document = value; }
        }

        public string Text
        {
            get { return Document?.Text ?? ""; }
            set { Document.Text = value; }
        }

        public TextEditorOptions Options { get; set; } = new TextEditorOptions();
        public IHighlightingDefinition SyntaxHighlighting { get; set; }
        public bool WordWrap { get; set; }

        public void SelectAll()
        {
            TextArea.Selection = new Selection(0, Document.TextLength);
            TextArea.Caret.Offset = Document.TextLength;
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

// Stand-in for AvalonEdit's editing layer (not served): the text area with its caret, selection, text input
// events, input handlers and clipboard commands that the code editor calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Indentation;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>A handler the text area hands its input to.</summary>
    public interface ITextAreaInputHandler
    {
        TextArea TextArea { get; }
    }

    /// <summary>The text area's own input handler, with the handlers nested in it.</summary>
    public class TextAreaDefaultInputHandler : ITextAreaInputHandler
    {
        internal TextAreaDefaultInputHandler(TextArea textArea)
        {
            TextArea = textArea;
        }

        public TextArea TextArea { get; }

        public ICollection<ITextAreaInputHandler> NestedInputHandlers { get; } = new List<ITextAreaInputHandler>();
    }

    /// <summary>The caret: an offset into the document.</summary>
    public class Caret
    {
        private readonly TextArea _textArea;
        private int _offset;

        internal Caret(TextArea textArea)
        {
            _textArea = textArea;
        }

        public event EventHandler PositionChanged;

        public int Offset
        {
            get { return Math.Min(_offset, _textArea.Document?.TextLength ?? 0); }
            set
            {
                var offset = Math.Max(0, Math.Min(value, _textArea.Document?.TextLength ?? 0));
                if (offset == _offset) return;
                _offset = offset;
                PositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public TextViewPosition Position
        {
            get
            {
                var location = _textArea.Document?.GetLocation(Offset) ?? new TextLocation(1, 1);
                return new TextViewPosition(location.Line, location.Column);
            }
        }
    }

    /// <summary>The selected range of the document.</summary>
    public class Selection
    {
        internal Selection(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public int Start { get; }
        public int Length { get; }
        public bool IsEmpty { get { return Length == 0; } }
    }

    /// <summary>The editing surface: document, caret, selection and text input.</summary>
    public class TextArea : Control
    {
        public TextArea()
        {
            Caret = new Caret(this);
            DefaultInputHandler = new TextAreaDefaultInputHandler(this);
            Selection = new Selection(0, 0);
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, (s, e) => Copy(), CanCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, (s, e) => { Copy(); RemoveSelection(); }, CanCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, (s, e) => RemoveSelection(), CanCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, (s, e) => Paste(),
                (s, e) => e.CanExecute = Document != null && Clipboard.ContainsText()));
        }

        public event TextCompositionEventHandler TextEntering;
        public event TextCompositionEventHandler TextEntered;

        public TextDocument Document { get; set; }
        public Caret Caret { get; }
        public Selection Selection { get; set; }
        public TextAreaDefaultInputHandler DefaultInputHandler { get; }
        public IIndentationStrategy IndentationStrategy { get; set; }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            EnterText(e);
        }

        /// <summary>Typed text (also the editor's box's): TextEntering may refuse it, else it replaces the selection at the caret, then TextEntered.</summary>
        internal void EnterText(TextCompositionEventArgs e)
        {
            if (Document == null || string.IsNullOrEmpty(e.Text)) return;
            TextEntering?.Invoke(this, e);
            if (e.Handled) return;
            RemoveSelection();
            Document.Replace(Caret.Offset, 0, e.Text);
            Caret.Offset += e.Text.Length;
            TextEntered?.Invoke(this, e);
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Document != null && !Selection.IsEmpty;
        }

        private void Copy()
        {
            Clipboard.SetText(Document.GetText(Selection.Start, Selection.Length));
        }

        private void RemoveSelection()
        {
            if (Selection.IsEmpty) return;
            Document.Replace(Selection.Start, Selection.Length, "");
            Caret.Offset = Selection.Start;
            Selection = new Selection(Selection.Start, 0);
        }

        private void Paste()
        {
            var text = Clipboard.GetText();
            RemoveSelection();
            Document.Replace(Caret.Offset, 0, text);
            Caret.Offset += text.Length;
        }
    }
}

namespace ICSharpCode.AvalonEdit
{
    /// <summary>Caret position as line and column, 1-based.</summary>
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; set; }
        public int Column { get; set; }
    }
}

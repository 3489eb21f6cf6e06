// Stand-in for AvalonEdit's document model (not served): the text, its lines, change events and the undo stack
// that the code editor calls.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>Read-only text.</summary>
    public interface ITextSource
    {
        string Text { get; }
    }

    internal sealed class StringTextSource : ITextSource
    {
        public StringTextSource(string text) { Text = text ?? ""; }
        public string Text { get; }
    }

    /// <summary>A change of the document: at Offset, RemovedText was replaced by InsertedText.</summary>
    public class DocumentChangeEventArgs : EventArgs
    {
        public DocumentChangeEventArgs(int offset, string removedText, string insertedText)
        {
            Offset = offset;
            RemovedText = new StringTextSource(removedText);
            InsertedText = new StringTextSource(insertedText);
        }

        public int Offset { get; }
        public ITextSource RemovedText { get; }
        public ITextSource InsertedText { get; }
    }

    /// <summary>A line of the document, without its line break.</summary>
    public class DocumentLine
    {
        internal DocumentLine(int lineNumber, int offset, int length)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
        }

        public int LineNumber { get; }
        public int Offset { get; }
        public int Length { get; }
        public int EndOffset { get { return Offset + Length; } }
    }

    /// <summary>Undo history of the document; the stand-in keeps none.</summary>
    public class UndoStack
    {
        public void ClearAll()
        {
        }
    }

    /// <summary>The edited text.</summary>
    public class TextDocument : ITextSource
    {
        private string _text = "";

        public event EventHandler<DocumentChangeEventArgs> Changed;

        public UndoStack UndoStack { get; } = new UndoStack();

        public int TextLength { get { return _text.Length; } }

        public string Text
        {
            get { return _text; }
            set { Replace(0, _text.Length, value ?? ""); }
        }

        public string GetText(int offset, int length)
        {
            return _text.Substring(offset, length);
        }

        public void Replace(int offset, int length, string text)
        {
            var removed = _text.Substring(offset, length);
            _text = _text.Substring(0, offset) + text + _text.Substring(offset + length);
            Changed?.Invoke(this, new DocumentChangeEventArgs(offset, removed, text));
        }

        /// <summary>The line (1-based) holding the given number; lines end at '\n' (a '\r' before it is left out).</summary>
        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1) throw new ArgumentOutOfRangeException(nameof(number));
            int start = 0;
            for (int n = 1; ; n++)
            {
                int end = _text.IndexOf('\n', start);
                if (n == number)
                {
                    int stop = end < 0 ? _text.Length : end;
                    if (stop > start && _text[stop - 1] == '\r') stop--;
                    return new DocumentLine(n, start, stop - start);
                }
                if (end < 0) throw new ArgumentOutOfRangeException(nameof(number));
                start = end + 1;
            }
        }

        /// <summary>Line and column (both 1-based) of an offset.</summary>
        public TextLocation GetLocation(int offset)
        {
            int line = 1, lineStart = 0;
            for (int i = 0; i < offset && i < _text.Length; i++)
            {
                if (_text[i] == '\n')
                {
                    line++;
                    lineStart = i + 1;
                }
            }
            return new TextLocation(line, offset - lineStart + 1);
        }
    }

    /// <summary>Line and column, 1-based.</summary>
    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }
        public int Column { get; }
    }
}

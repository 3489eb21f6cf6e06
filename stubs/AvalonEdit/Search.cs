// Stand-in for AvalonEdit's search panel (not served): the pattern, replace mode, Open, FindNext and FindPrevious that the
// code editor calls; FindNext selects the next match after the caret, FindPrevious the one before the selection, wrapping round.
using System;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Search
{
    /// <summary>The search panel of a text area.</summary>
    public class SearchPanel
    {
        private readonly TextArea _textArea;

        internal SearchPanel(TextArea textArea)
        {
            _textArea = textArea;
        }

        public string SearchPattern { get; set; }
        public bool ReplaceMode { get; set; }
        public bool IsClosed { get; private set; } = true;

        public void Open()
        {
            IsClosed = false;
        }

        /// <summary>Selects the next match (case-insensitive) after the caret, wrapping round; false if none.</summary>
        public bool FindNext()
        {
            var document = _textArea.Document;
            if (document == null || string.IsNullOrEmpty(SearchPattern)) return false;
            var text = document.Text;
            int start = Math.Min(_textArea.Caret.Offset, text.Length);
            int index = text.IndexOf(SearchPattern, start, StringComparison.OrdinalIgnoreCase);
            if (index < 0) index = text.IndexOf(SearchPattern, 0, StringComparison.OrdinalIgnoreCase);
            if (index < 0) return false;
            _textArea.Selection = new Selection(index, SearchPattern.Length);
            _textArea.Caret.Offset = index + SearchPattern.Length;
            return true;
        }

        /// <summary>Selects the previous match (case-insensitive) before the selection, wrapping round; false if none.</summary>
        public bool FindPrevious()
        {
            var document = _textArea.Document;
            if (document == null || string.IsNullOrEmpty(SearchPattern)) return false;
            var text = document.Text;
            int start = Math.Min(_textArea.Selection.IsEmpty ? _textArea.Caret.Offset : _textArea.Selection.Start, text.Length);
            int index = start > 0 ? text.LastIndexOf(SearchPattern, start - 1, StringComparison.OrdinalIgnoreCase) : -1;
            if (index >= 0 && index + SearchPattern.Length > start) index = -1;
            if (index < 0) index = text.LastIndexOf(SearchPattern, StringComparison.OrdinalIgnoreCase);
            if (index < 0) return false;
            _textArea.Selection = new Selection(index, SearchPattern.Length);
            _textArea.Caret.Offset = index;
            return true;
        }
    }

    /// <summary>Input handler that owns the text area's search panel.</summary>
    public class SearchInputHandler : ITextAreaInputHandler
    {
        public SearchInputHandler(TextArea textArea)
        {
            TextArea = textArea;
            Panel = new SearchPanel(textArea);
        }

        public TextArea TextArea { get; }
        public SearchPanel Panel { get; }
    }
}

// Stand-in for AvalonEdit's folding manager and the code-completion add-on's brace folding (not served):
// Install, Uninstall and UpdateFoldings as the code editor calls them; foldings span matching braces.
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>A foldable range of the document.</summary>
    public class NewFolding
    {
        public NewFolding(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; }
        public int EndOffset { get; }
    }

    /// <summary>The foldings of a text area.</summary>
    public class FoldingManager
    {
        private FoldingManager(TextArea textArea)
        {
            TextArea = textArea;
        }

        public TextArea TextArea { get; }
        public List<NewFolding> Foldings { get; } = new List<NewFolding>();

        public static FoldingManager Install(TextArea textArea)
        {
            return new FoldingManager(textArea);
        }

        public static void Uninstall(FoldingManager manager)
        {
            manager?.Foldings.Clear();
        }

        public void UpdateFoldings(IEnumerable<NewFolding> foldings)
        {
            Foldings.Clear();
            Foldings.AddRange(foldings);
        }
    }
}

namespace ICSharpCode.CodeCompletion.Foldings
{
    using ICSharpCode.AvalonEdit.Folding;

    /// <summary>Folds the text between each '{' and its matching '}'.</summary>
    public class BraceFoldingStrategy
    {
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            var foldings = new List<NewFolding>();
            var open = new Stack<int>();
            var text = document.Text;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{')
                    open.Push(i);
                else if (text[i] == '}' && open.Count > 0)
                    foldings.Add(new NewFolding(open.Pop(), i + 1));
            }
            foldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            manager.UpdateFoldings(foldings);
        }
    }
}

/*
 * Text editor contract exposing the document text and position, placing the cursor by position and
 * length, and finding and replacing text.
 */
namespace AlvaVio.Framework.Core.Services.Visual
{
    public interface ITextEditor
    {
        string DocumentText { get; }

        int Pos { get; }

        void SetCursor(int position, int length);

        void FindNext(string text);

        void FindPrev(string text);

        void Replace(string text);
    }
}

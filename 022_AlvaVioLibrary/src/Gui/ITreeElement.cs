/*
 * Tree element with a read-only name, a settable check flag and an array of children.
 */
namespace AlvaVio.Library.Gui
{
    public interface ITreeElement
    {
        string Name { get; }
        bool Check { get; set; }
        ITreeElement[] Childs { get; }
    }
}

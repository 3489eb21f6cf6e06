/*
 * Two resize modes for a dock splitter: Box and Adjacent.
 */
namespace AlvaVio.Library.CustomControls
{
    public enum DockSplitterResizeMode
    {
        Box,
        Adjacent,
    }
}

// Stand-in for AvalonDock (not served): the two content classes that the framework UI keeps in its
// collections, a dockable tool pane and a document pane (the UI reads their DataContext only).
using System.Windows.Controls;

namespace AvalonDock
{
    public class DockableContent : ContentControl
    {
    }

    public class DocumentContent : ContentControl
    {
    }
}

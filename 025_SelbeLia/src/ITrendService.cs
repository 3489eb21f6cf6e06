/*
 * Declares a service that opens trend windows and raises an event before a window opens.
 */
using System.Windows;

namespace SelbeLia
{
    public delegate void OpenWindowDelegate(OpenWindowParameters parameters);

    public interface ITrendService
    {
        Window Open(OpenTrendParameters parameters);

        event OpenWindowDelegate BeforeOpenWindow;

        void RaiseBeforeOpenWindow(OpenWindowParameters parameters);
    }
}

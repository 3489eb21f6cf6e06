/*
 * Forwards SharpDebug debugging flags to WPF UI code.
 */
using System.Diagnostics;
using System.Windows;
using AlvaVio.Library.Extensions;

namespace AlvaVio.Framework.UI.Helpers
{
    public class DebugHelper
    {
        public static bool IsAndreyDebugging
        {
            get => SharpDebug.IsAndreyDebugging;
            set => SharpDebug.IsAndreyDebugging = value;
        }

        /// <summary>
        /// Computed once at type initialization, so attaching a debugger later does not make the
        /// tab visible.
        /// </summary>
        public static Visibility AndreySettingsTabViz { get; } =
            Debugger.IsAttached && SharpDebug.IsAndreyPc ? Visibility.Visible : Visibility.Collapsed;
    }
}

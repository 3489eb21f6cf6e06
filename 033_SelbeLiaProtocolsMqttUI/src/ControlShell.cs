/*
 * A bare user control that callers receive as an IDisposable wrapper around editor content.
 */
namespace SelbeLia.Protocols.Mqtt.UI
{
    using System;
    using System.Windows.Controls;

    public class ControlShell : UserControl, IDisposable
    {
        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}

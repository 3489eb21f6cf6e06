/*
 * UserControl that holds content such as the editor control; its Dispose releases nothing.
 */
using System;
using System.Windows.Controls;

namespace SelbeLia.Protocols.IEC61850.UI
{
    public class ControlShell : UserControl, IDisposable
    {
        public void Dispose()
        {
        }
    }
}

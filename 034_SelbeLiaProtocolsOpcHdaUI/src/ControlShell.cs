#region using
using System;
using System.Windows.Controls;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI
{
    /// <summary>
    /// A UserControl that is also IDisposable, so any content can be returned as an IDisposable.
    /// </summary>
    public class ControlShell : UserControl, IDisposable
    {
        #region IDisposable

        public void Dispose()
        {

        }

        #endregion
    }
}

#region using
using System;
#endregion

namespace SelbeLia.Protocols.OpcHda.Client.DT.Settings
{
    /// <summary>
    /// UI сервис протокола OPC HDA: выбор сервера и редактор протокола.
    /// </summary>
    public interface IOpcHdaProtocolUiService
    {
        void SelectServer(Common.OpcHda opcDaProtocol);

        IDisposable GetEditor(Common.OpcHda opcDaProtocol);
    }
}

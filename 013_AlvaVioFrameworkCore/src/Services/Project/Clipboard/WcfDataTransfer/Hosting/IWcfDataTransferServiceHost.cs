namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Hosting
{
    /// <summary>
    /// Хост службы передачи данных.
    /// </summary>
    public interface IWcfDataTransferServiceHost
    {
        /// <summary>
        /// HostId identifies this process's host for other instances.
        /// </summary>
        string HostId { get; }

        bool IsOpen { get; }

        void Open();

        void Close();
    }
}

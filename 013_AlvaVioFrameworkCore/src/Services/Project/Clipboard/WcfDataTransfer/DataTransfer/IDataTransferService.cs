namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer
{
    /// <summary>
    /// Сервис передачи данных буфера обмена: для других процессов (WCF) и для своего
    /// </summary>
    public interface IDataTransferService : IOtherDataTransferService, ILocalDataTransferService
    {
    }
}

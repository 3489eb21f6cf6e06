/*
 * Outcome of getting clipboard data: failure, local data, first or later success, or an
 * uninitialized manager.
 */
namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    /// <summary>
    /// Результат получения данных.
    /// </summary>
    public enum WcfResult
    {
        Failure,

        LocalData,

        FirstSuccess,

        AnotherSuccess,

        WcfManagerNotInitialized
    }
}

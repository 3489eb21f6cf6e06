namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Caching
{
    /// <summary>
    /// Кэш данных, хранящий данные по ключу.
    /// </summary>
    /// <typeparam name="TData">Тип данных.</typeparam>
    public interface IDataCache<TData> where TData : class
    {
        /// <summary>
        /// Holds one item of data under its key; SetData replaces it and Reset clears both.
        /// </summary>
        string CurrentDataKey { get; }

        TData CurrentData { get; }

        void SetData(string dataKey, TData snapshot);

        void Reset();
    }
}

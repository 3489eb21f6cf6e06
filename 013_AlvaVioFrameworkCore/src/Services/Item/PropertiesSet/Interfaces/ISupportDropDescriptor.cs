namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces
{
    using AlvaVio.Library;

    /// <summary>
    /// Интерфейс генерирует полноценный <see cref="DropDescriptor">дескриптор вставкии</see>
    /// объекта, при сбросе объгекта в поле ввода.
    /// </summary>
    public interface ISupportDropDescriptor
    {
        /// <summary>
        /// Returns the item the drop refers to in the local project, creating it if it does not
        /// exist yet, so the drop can be applied to a local object.
        /// </summary>
        DataModel.Instances.ItemInstance GetOrCreateLocalItem();

        /// <summary>
        /// Сервер ввода отпустил объект
        /// </summary>
        /// <param name="createTransactionFlag">true - разрешает создание транзакции (фиксируется в истории изменений)</param>
        void OnDrop(bool createTransactionFlag);
    }
}

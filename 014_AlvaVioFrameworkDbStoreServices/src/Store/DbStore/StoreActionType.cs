using System.Xml.Serialization;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore
{
    //Действие или группа действий над хранилищем, которые считаются транзакционными...
    public enum StoreActionType
    {
        /// <summary>
        /// Action types over the store that are treated as transactional units.
        /// </summary>
        WriteTransaction,
        ReadItems,
        MarkAsLoaded
    }
}

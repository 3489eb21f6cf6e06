using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.Helpers;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    //действие над элементом или отношение добавление изменение удаление
    public enum EntryActionType
    {
        /// <summary>
        /// Kind of change applied to an element or relation in a transaction.
        /// </summary>
        Add,
        Change,
        Remove,
    }
}

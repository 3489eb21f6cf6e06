using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.MetaData;
using AlvaVio.Framework.Core.Services.Store.DataBase;
using AlvaVio.Framework.Core.Util;
using AlvaVio.Framework.DbStore.Utility;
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

/*
 * Plain data record tying a task index and task type to an item id and a path inside that item.
 */
using AlvaVio.Library.Collections;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.Helper
{
    public class ConfigItemDef 
    {
        public int TaskIndex;
        public ItemTaskType TaskType;
        public long ItemId;
        public string PathInItem;
    }
}

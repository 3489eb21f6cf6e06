/*
 * Dictionary of visual instances keyed by string that also offers positional lookups through
 * Service. First and the two-key indexer take the first or last ungrouped child of the container's
 * item and pass it to the VisualContainerService indexer to get that child's visual instance.
 * These lookups ignore the dictionary's own entries and return null when Service is unset.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Visual
{
    public class VisualInstanceKeyedCollection : Dictionary<string, VisualInstance>
    {
        public VisualContainerService Service;

        public VisualInstance First
        {
            get
            {
                if (this.Service == null)
                {
                    return null;
                }
                return this.Service[this.Service.VisualInstance.ItemInstance.UngroupedChilds.FirstOrDefault()];
            }
        }

        public VisualInstance this[string func, string param]
        {
            get
            {
                switch (func)
                {
                    case "First":
                        if (this.Service == null)
                        {
                            return null;
                        }
                        ItemInstance itemInstance1 = this.Service.VisualInstance.ItemInstance;
                        // param is used as a child ref name; if no child has it, the lookup falls
                        // back to the container's own item.
                        ItemInstance child = itemInstance1.FindChildByRefName(param);
                        if (child != null)
                        {
                            itemInstance1 = child;
                        }
                        return this.Service[itemInstance1.UngroupedChilds.FirstOrDefault()];
                    case "Last":
                        if (this.Service == null)
                        {
                            return null;
                        }
                        ItemInstance itemInstance2 = this.Service.VisualInstance.ItemInstance;
                        ItemInstance child1 = itemInstance2.FindChildByRefName(param);
                        if (child1 != null)
                        {
                            itemInstance2 = child1;
                        }
                        return this.Service[itemInstance2.UngroupedChilds.LastOrDefault()];
                }
                // Any func other than exactly "First" or "Last" returns null.
                return null;
            }
        }
    }
}

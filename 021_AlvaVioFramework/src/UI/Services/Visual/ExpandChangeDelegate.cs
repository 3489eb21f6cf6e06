/*
 * Delegate taking an ItemInstance and a bool flag for the expanded state.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual
{
    public delegate void ExpandChangeDelegate(ItemInstance inst, bool expanded);
}

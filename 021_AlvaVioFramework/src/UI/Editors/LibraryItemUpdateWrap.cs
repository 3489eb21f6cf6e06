/*
 * Row data for a library update list: the item, a selection flag, and its current and new
 * versions.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Editors
{
    public class LibraryItemUpdateWrap
    {
        public ItemInstance Instance { get; set; }

        public bool IsSelected { get; set; }

        public string Version { get; set; }

        public string NewVersion { get; set; }
    }
}

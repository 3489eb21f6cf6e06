/*
 * Wraps an existing item so that it can appear under a different parent, copying the origin's
 * display name and type while keeping a link back to it.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
    public class VirtualItemInstance : ItemInstance
    {
        public ItemInstance Origin;

        /// <summary>
        /// Shared by all instances and decremented on each construction, so ids run int.MaxValue,
        /// int.MaxValue - 1, and so on.
        /// </summary>
        private static int VirtualId = int.MaxValue;

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
            }
        }

        public IEnumerable<ChildItemDef> AddMenuSource
        {
            get
            {
                // Asks the origin's management service for its child definitions, so the add menu
                // matches the original item.
                return Origin.ManagementService.GetAvailableChildDefs(false);
            }
        }

        public VirtualItemInstance(ItemInstance origin, ItemInstance parent)
        {
            this.Id = VirtualId--;
            this.IsVirtual = true;

            this.Origin = origin;
            this._displayName = origin.DisplayName;
            this._parent = parent;
            this.TypeBase = origin.ItemType;
            
            // Marks the instance as initialised and gives it its own service holder, owned by this
            // instance rather than the origin.
            this._inited = true;
            this._services = new Services.ServiceHolder();
            this._services.Owner = this;
        }
    }
}

/*
 * An ItemInstance that mirrors an origin item under a parent chosen by the caller. It takes its
 * display name, project and type from the origin but has its own empty ServiceHolder. Its ordered
 * children come from the settable OrderedChilds collection. Its add menu source is the origin's
 * available child definitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using System.Collections.ObjectModel;
using AlvaVio.Library.Settings;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace AlvaVio.Framework.Core.Services.Visual
{
    public class VirtualItemInstance : ItemInstance
    {
        public VirtualItemInstance(ItemInstance origin, ItemInstance parent)
            : base()
        {
            // Ids count down from Int32.MaxValue through a static counter shared by all instances:
            // the first gets Int32.MaxValue, the next Int32.MaxValue - 1.
            this.Id = VirtualId--;
            this.Origin = origin;
            // Copied once, so later changes to the origin's display name are not reflected here.
            this._displayName = origin.DisplayName;
            this.ProjectInstance = origin.ProjectInstance;
            this._parent = parent;
            this.TypeBase = origin.ItemType;
            this._inited = true;
            this._services = new ServiceHolder();
            this._services.Owner = this;
        }

        private static int VirtualId = Int32.MaxValue;


        public ItemInstance Origin;

        public ObservableCollection<ItemInstance> Childs { get; set; }
        public ObservableCollection<ItemInstance> OrderedChilds { get; set; }
        /// <summary>
        /// Builds a new collection on each call, empty when OrderedChilds is null; Childs plays no
        /// part here.
        /// </summary>
        protected override ItemInstanceCollection GetOrderedChilds()
        {
            var c = new ItemInstanceCollection();
            if (OrderedChilds != null)
            {
                c.AddRange(OrderedChilds);
            }
            return c;
        }


        public string DisplayName { get { return this._displayName; } set { this._displayName = value; } }

        public IEnumerable<ChildItemDef> AddMenuSource
        {
            // Keeps only the child definitions whose InitialCount is null.
            get { return Origin.ManagementService.GetAvailableChildDefs(false, true).Where(c => c.InitialCount == null); }
        }

    }
}

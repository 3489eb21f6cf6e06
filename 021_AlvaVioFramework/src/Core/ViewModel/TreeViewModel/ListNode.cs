/*
 * A tree node variant without children that, when the Own link to its item is reported as removed,
 * takes that item out of the presenter's cache; every other link change is ignored.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;
using System;

namespace AlvaVio.Framework.Core.ViewModel.TreeViewModel
{
    public class ListNode : Node
    {
        public ListNode()
            : base()
        {}

        internal ListNode(PresenterService presenter, ItemInstance instance)
            : base(presenter, instance)
        {}

        protected override void InstanceItemLinkChanged(object sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.LinkType == CommonLinks.Own && e.Item == _instance && e.Action == NotifyItemLinkChangedAction.RemovedLink)
            {
                // дочерний container удалили из project container
                _presenter.RemoveFromCache(e.Item);
            }
        }
    }
}

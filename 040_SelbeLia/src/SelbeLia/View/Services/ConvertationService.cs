/*
 * Keeps copies of converter parameters in the interpolation points under this item in step with
 * the Var parameters in its ConverterParameters node. OnInstanceAttached subscribes handlers for
 * property and ownership-link changes in the child items. Turning UseForTableConvertation on, or
 * adding a Var that already has it, inserts a copy of that Var into every point. Each copy is
 * linked back to its Var by a Reference link, and removal follows that link backward to find the
 * copies. A newly owned InterpolationPoint is filled from the flagged parameters of the
 * "Parameters" child of its parent.
 */
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.Services.Visual;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using AlvaVio.Library.Services;



namespace SelbeLia.View.Services
{
    /// <summary>
    /// Design-time service on a converter item. It keeps a copy of each Var parameter of the
    /// ConverterParameters node used for table conversion under every other child of the item, so
    /// each interpolation point carries its own parameter copies.
    /// </summary>
    [ServiceDefinition(typeof(ConvertationServiceConfig))]
    [DisplayName("Сервис конвертации")]
    public class ConvertationService : ItemService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Subscribes three handlers. Dispose removes the same three, so a handler added here needs
        /// a matching removal there.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            ItemInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;
            ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
            ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
        }

       

        private void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {

        }



        private void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Only Var items whose direct parent is a ConverterParameters node are handled, and
            // only when IsRecordedActionInScope is false for the item.
            if (!e.IsRecordedActionInScope(e.Item) && e.Item.ItemType.Is(SchemeTypes.Var) && e.Item.Parent.ItemType.Is(ViewTypes.ConverterParameters))
            {
                if (e.PropertyType == ViewProperties.UseForTableConvertation)
                {
                    // A new value that is not a bool, null included, is ignored.
                    if ((e.NewValue is bool) && (e.NewValue != e.OldValue))
                    {
                        if ((bool)e.NewValue == true) //Добавление параметра, если установлен UseForConvertation
                        {
                            AddInAllPoints(e.Item);
                        }
                        else // Удаление параметра, если брошена установка UseForConvertation
                        {
                            RemoveFromAllPoints(e.Item);
                        }
                    }
                }
            }
        }



        private void AddInAllPoints(ItemInstance param) // Добавление параметра во все переменные
        {
            // Every child except ConverterParameters nodes counts as a point. With points A and B
            // and the parameters node, the parameter is copied into A and B only.
            foreach (ItemInstance po in ItemInstance.OrderedChilds)
            {
                if (!po.ItemType.Is(ViewTypes.ConverterParameters))
                {
                    AddParameterinPoint(po, param);
                }
            }
        }

        private ItemInstance AddParameterinPoint(ItemInstance point, ItemInstance param)
        {
            // The copy gets type ConverterParameter and the display-name format of the source. The
            // Reference link passed here is what RemoveFromAllPoints later follows backward from
            // the source Var.
            ItemInstance inst =
                point.ManagementService.InsertInheritedCopy(param, ViewTypes.ConverterParameter, CommonLinks.Reference, param.ManagementService.Config.DisplayNameFormat, null, null);
            return inst;
        }

        private void RemoveFromAllPoints(ItemInstance param) // Удаление параметра во всех точках
        {
            // ToArray collects the copies before any is deleted, so the deletions do not run while
            // the link sequence is still being enumerated.
            ItemInstance[] delinst = param.FollowLink(CommonLinks.Reference, LinkDirection.Backward).ToArray();
            foreach (var inst in delinst)
            {
                inst.ManagementService.Delete();
            }
        }

        /// <summary>
        /// Static, so one flag is shared by every ConvertationService. While copies are being added
        /// to a new point, other AddLink events in any instance return early, and the inserts made
        /// by AddParameterinPoint do not re-enter this branch.
        /// </summary>
        private static bool _internalChan = false;
        private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Only ownership (Own) link changes are considered.
            if (!e.IsRecordedActionInScope(e.Item) && e.LinkType == CommonLinks.Own)
            {
                // A Var added to ConverterParameters is copied to all points when it is used for
                // table conversion; a removed Var's copies are removed from all points.
                if ((e.OtherItem.ItemType.Is(ViewTypes.ConverterParameters)) &&
                    ((e.Item.ItemType.Is(SchemeTypes.Var))))
                {
                    // A Var added without the flag is not copied. A removed Var has its copies
                    // removed whatever its flag.
                    if (e.Action == NotifyItemLinkChangedAction.AddLink && e.Item.GetPropertyValue<bool>(ViewProperties.UseForTableConvertation))
                    {
                        AddInAllPoints(e.Item);
                    }
                    else if (e.Action == NotifyItemLinkChangedAction.RemovedLink)
                    {
                        RemoveFromAllPoints(e.Item);
                    }
                }
                else if (e.Action == NotifyItemLinkChangedAction.AddLink)
                {
                    if (_internalChan)
                    {
                        return;
                    }
                    _internalChan = true;

                    // Only points owned directly by this service's item are filled. For example,
                    // if Parameters holds three Vars and two are flagged, the new point receives
                    // two copies.
                    if ((e.Item.ItemType.Is(ViewTypes.InterpolationPoint) && e.OtherItem == ItemInstance))
                    {
                        // If the parent has no child with RefName "Parameters", the point is left
                        // without copies.
                        ItemInstance paramarr = e.Item.Parent.OrderedChilds.FirstOrDefault(c => c.RefName == "Parameters");
                        if (paramarr != null)
                        {
                            foreach (ItemInstance par in paramarr.OrderedChilds.Cast<ItemInstance>())
                            {
                                if (par.GetPropertyValue<bool>(ViewProperties.UseForTableConvertation)) // Если параметр используется для конвертации
                                {
                                    ItemInstance newpar = AddParameterinPoint(e.Item, par);
                                }
                            }
                        }
                    }
                    _internalChan = false;

                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so it cannot become null between the check and
        /// the call.
        /// </summary>
        private void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Unsubscribes the handlers that OnInstanceAttached added.
        /// </summary>
        public void Dispose()
        {
            ItemInstance.ChildItemLinkChanged -= ItemInstance_ChildItemLinkChanged;
            ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
            ItemInstance.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
        }

    }
}

/*
 * Exposes the item that the owning instance reaches through the configured link type as Ref,
 * caches that item and its display name, and raises PropertyChanged when either may have changed.
 * OnInstanceAttached subscribes to link changes on the owning instance: an added or removed link
 * clears both caches, while a display-name change on the referenced item clears only the name. The
 * next read then recomputes lazily. Setting Ref replaces all links of the configured type on the
 * instance with at most one new link inside one transaction, and Dispose detaches the handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Store;



namespace SelbeLia.Scheme.Services
{
    [DisplayName("Сервис обработки ссылки Reference")]
    [Browsable(false)]
    [ServiceDefinition(typeof(RefServiceConfig))]
    public class RefService : ItemService, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// When true, Ref returns null without following any link.
        /// </summary>
        protected bool nullref = false;
        #region Properties

        protected ItemInstance _ref;
        protected string refDisplayName;
        private RefServiceConfig Config => (RefServiceConfig)ServiceConfig;
   
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Removing before adding keeps a repeated attach from registering the handler twice.
            ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
            ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;

        }

        private void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.Action == NotifyItemLinkChangedAction.RemovedLink)
            {
                // Reading Ref here may follow the link and subscribe first, so the unsubscribe
                // always targets the item currently referenced.
                var r = Ref;
                if (r != null)
                {
                    r.ItemPropertyChanged -= Ref_ItemPropertyChanged;
                }
            }
            // Both actions drop the caches; the next Ref read follows the link again and
            // resubscribes.
            if (e.Action == NotifyItemLinkChangedAction.RemovedLink || e.Action == NotifyItemLinkChangedAction.AddLink)
            {
                _ref = null;
                refDisplayName = null;
                NotifyPropertyChanged(nameof(Ref));
                NotifyPropertyChanged(nameof(RefDisplayName));

            }

        }

        private void Ref_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // A null property type is treated as any property having changed.
            if (e.PropertyType == null || e.PropertyType == CommonProperties.DisplayName)
            {
                refDisplayName = null;
                NotifyPropertyChanged(nameof(RefDisplayName));

            }
        }

        public ItemInstance Ref
        {
            get
            {
                if (nullref)
                    return null;
                if (_ref == null)
                {
                    // Only the first linked item is used; when none exists nothing is cached, so
                    // later reads look again.
                    var r = ItemInstance.FollowLink(Config.TypeLink).FirstOrDefault();

                    if (r == null)
                        return null;

                    _ref = r;
                    if (_ref != null)
                    {
                        _ref.ItemPropertyChanged -= Ref_ItemPropertyChanged;
                        _ref.ItemPropertyChanged += Ref_ItemPropertyChanged;
                    }
                }
                return _ref;
            }
            set
            {
                // The value becomes the link source and the owning instance the target; a null
                // value makes AddLink return false, leaving existing links in place.
                this.AddLink(value, this.ItemInstance);
            }
        }
        public string RefDisplayName
        {
            get
            {
                if (refDisplayName == null)
                {
                    refDisplayName = GetRefName();
                }
                return refDisplayName;
            }
        }

        /// <summary>
        /// The empty string is non-null, so RefDisplayName caches it until a change clears the
        /// cache.
        /// </summary>
        protected virtual string GetRefName()
        {
            if (Ref == null)
                return "";
            return Ref.DisplayName;
        }
        #endregion

        /// <summary>
        /// Built on first use with its services loaded; Dispose releases it.
        /// </summary>
        protected ItemInstance NullInstance
        {
            get
            {
                if (_nullInstance == null)
                {
                    _nullInstance = new ItemInstance();
                    _nullInstance.LoadServices();
                }
                return _nullInstance;

            }
        }
        private ItemInstance _nullInstance = null;
        private const string NullInstanceName = "NullInstanceName";

        /// <summary>
        /// Makes AddLink return false when entered again while already running.
        /// </summary>
        private bool _internalChange = false;

        protected bool AddLink(ItemInstance source, ItemInstance target, bool createLink = true)
        {
            if (_internalChange)
                return false;

            try
            {
                _internalChange = true;

                // Checked inside the try so the finally still resets the guard.
                if (source == null || target == null)
                    return false;

                // With createLink false the call only validates the arguments and changes nothing.
                if (!createLink)
                    return true;
                // Removal and addition share one transaction so they are committed together.
                using (var _ = ItemInstance.ActionManager.CreateTransaction("Смена ссылки для элемента " + target.DisplayName))
                {
                    RemoveAllRefs(target);

                    // A source without a display name ends with all old links removed and no new
                    // one.
                    if (source.DisplayName != null)
                    {
                        ProjectInstance.ManagementService.AddLink(Config.TypeLink, target, source);
                    }
                    _.Commit();

                }
                NotifyPropertyChanged(nameof(Ref));
                refDisplayName = null;
                NotifyPropertyChanged(nameof(RefDisplayName));
                return true;
            }
            finally { _internalChange = false; }

        }

        public void RemoveAllRefs(ItemInstance target)
        {
            var links = target.Links.Where(c => c.LinkType == this.Config.TypeLink);

            // ToArray takes a snapshot because deleting links changes target.Links during the
            // loop.
            foreach (var l in links.ToArray())
            {
                l.Source.ProjectInstance.DeleteLink(Config.TypeLink, l.Source, l.Target);
            }

        }

        public virtual void Dispose()
        {
            // Only the cached item is unhooked; no link is followed here.
            var r = _ref;
            ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
            if (r != null)
            {
                r.ItemPropertyChanged -= Ref_ItemPropertyChanged;
            }
            if (_nullInstance != null)
            {
                _nullInstance.Dispose();
                _nullInstance = null;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }



    }


}

/*
 * Service for view items, registered as IDynamizationInterface, that provides a
 * VirtualPropertiesContainer created when first read. Update notifies that container about a
 * target item and, for SVG sources, asks the referenced resource to rebuild its SVG. RedirectCall
 * maps an instance to its counterpart in the element type. NotifyAllExamples pushes a change to
 * every item that references the view. Dispose releases the container, the cached parent view and
 * the PropertyChanged subscribers.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;


namespace SelbeLia.View.Services
{
    [ServiceDefinition(typeof(PropBagConfig))]
    [DisplayName("Сервис виртуальных свойствa")]
    [ServiceRegisterType(typeof(IDynamizationInterface))]
    public class PropBagService : ItemService, INotifyPropertyChanged, IDisposable, IDynamizationInterface
    {
        /// <summary>
        /// Created on first read of Properties and disposed in Dispose. A read after Dispose
        /// creates a new container.
        /// </summary>
        private VirtualPropertiesContainer _properties;
        public VirtualPropertiesContainer Properties
        {
            get
            {
                if (_properties == null)
                    _properties = new VirtualPropertiesContainer(this);
                return _properties;
            }
        }


        public ItemInstance ParametersNode
        {
            get
            {
                // Delegates to the ViewService on the same item. Without that service the result
                // is null.
                ViewService schemeElementService = ItemInstance.GetService<ViewService>();
                if (schemeElementService != null)
                {
                    return schemeElementService.ParametersNode;
                }
                return null;
            }
        }
        private ItemInstance _parentView = null;
        internal ItemInstance ParentView
        {
            // The first non-null lookup is cached. While the lookup returns null, it is repeated
            // on every get. Dispose clears the cache.
            get { return _parentView = _parentView ?? ItemInstance.FindParent(ViewTypes.ViewType); }
        }
        public ItemInstance RedirectCall(ItemInstance inst)
        {
            ViewService serv = inst.FindService<ViewService>();
            // Redirects only when the view's ElementsNode differs from its TranslatorElementsNode.
            // If no counterpart is found, the original instance is returned.
            if (serv != null && serv.ElementsNode != serv.TranslatorElementsNode)
            {
                ItemInstance nwInstance = serv.ItemInstance.FindSameChildByRefName(serv.ElementType, inst);
                if (nwInstance != null)
                {
                    inst = nwInstance;
                }
            }
            return inst;
        }

        public void NotifyAllExamples(ItemInstance instance)
        {
            ViewService serv = instance.FindService<ViewService>();
            if(serv != null)
            {
                // Every item holding a Reference link to the view item counts as an example. Items
                // without a ViewService are skipped.
                foreach (var example in serv.ItemInstance.FollowLink(CommonLinks.Reference, LinkDirection.Backward))
                {
                    ViewService viewServ = example.GetService<ViewService>();
                    if (viewServ != null)
                    {
                        viewServ.Properties.NotifyPropertyChanged(instance);
                    }
                }
            }
        }

        public void Update(ItemInstance source, ItemInstance tar)
        {
            if ( tar != null)
            {
                Properties.NotifyPropertyChanged(tar);
            }

            // Here any "svg" in the subtype name passes. SetSvgTarget then requires at least three
            // colon-separated parts with "svg" first. For example, "svg:a:b" goes on, while
            // "x:svg:y" returns early.
            if (source != null && source.SubTypeName.Contains("svg"))
            {
                SetSvgTarget(source);
            }
        }

        public void SetSvgTarget(ItemInstance instance)
        {
            ViewService serv = instance.FindService<ViewService>();
            if (serv != null)
            {
                var subtype = instance.SubTypeName.Split(':');
                if (subtype.Length < 3)
                    return;
                if (subtype[0] != "svg")
                    return;

                // ResourceRef is read from the ParametersNode of the view service. Its
                // InitialValue names the resource by display name.
                ItemInstance refNode = serv.ParametersNode.FindChildByRefName("ResourceRef");
                if (refNode != null)
                {
                    string refId = refNode.GetPropertyValue<string>(SchemeProperties.InitialValue);
                    if (refId != null && serv.ResourcesNode != null)
                    {
                        // Matched by display name, not RefName. If there is no such resource or it
                        // has no ResourceService, nothing is updated.
                        var item = serv.ResourcesNode.FindChildByDisplayName(refId);
                        if (item != null)
                        {
                            ResourceService service = item.GetService<ResourceService>();
                            if (service != null)
                            {
                                service.UpdateSVG();
                            }
                        }
                    }

                }




            }
        }

        public void Dispose()
        {
            _parentView = null;
            if (_properties != null)
            {
                _properties.Dispose();
                _properties = null;
            }
            // Setting the event to null drops all subscribers, so the disposed service no longer
            // holds references to them.
            PropertyChanged = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }


}

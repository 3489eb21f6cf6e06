/*
 * Exposes the parameters of an item as inputs, outputs and in/out lists, filtered by their
 * AccessType property, and raises PropertyChanged for those lists whenever the parameter set
 * changes. The parameters item is looked up lazily through the service config, and first reads of
 * ParametersInstance and Parameters attach the handlers for link, item and collection changes.
 * Those handlers, together with the ones OnInstanceAttached hooks on the owning item, all funnel
 * into UpdateVisibleIOs, which defers the notification through the project's IUIService. The
 * service also deletes items reached from a parameter by InLink or OutLink when that parameter's
 * owning link is removed, and it supplies a default width for short-named items. Dispose removes
 * the handlers hooked by OnInstanceAttached and the parameter handlers that were attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;
using System.Collections.Specialized;
using AlvaVio.Framework.Core.Services.Store;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services
{
    [Browsable(false)]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(BasePOUServiceConfig))]
    [DisplayName("Сервис ООП")]
    [Description("Сервис, описывающий объектно-ориентированную сущность. Каждая такая сущность имеет параметры, методы и события")]
    public class BasePOUService : ItemService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Yields null when ServiceConfig is not a BasePOUServiceConfig.
        /// </summary>
        public BasePOUServiceConfig Config { get { return ServiceConfig as BasePOUServiceConfig; } }

        /// <summary>
        /// Filled on the first read of Parameters and cleared when the parameters item is deleted.
        /// </summary>
        private ItemInstanceCollection parameters;
        protected ItemInstance parametersInstance;
        /// <summary>
        /// Weight used for the default width in ItemInstance_PropertyRequested; requests that
        /// already carry a heavier weight are left alone.
        /// </summary>
        private const int ValueWeight = 10000;

        public ItemInstance ParametersInstance
        {
            get
            {
                // The lookup repeats on every read while it finds nothing; once found, the item is
                // cached, so the link handler is attached only once.
                if (parametersInstance == null)
                {
                    parametersInstance = Config.Parameters.FindOne(ItemInstance, null);

                    if (parametersInstance != null)
                    {
                        parametersInstance.ItemLinkChanged += ParametersInstanceItemLinkChanged;
                    }
                }

                return parametersInstance;
            }
        }

        private void ParametersInstanceItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Only forward Own links of the parameters item, that is, parameters added to it or
            // removed from it, cause a refresh; both actions are handled the same way.
            if (e.LinkType == CommonLinks.Own && e.Direction == LinkDirection.Forward)
            {
                if (e.Action == NotifyItemLinkChangedAction.AddLink)
                {
                    UpdateVisibleIOs();
                }
                else if (e.Action == NotifyItemLinkChangedAction.RemoveLink)
                {
                    UpdateVisibleIOs();
                }
            }
        }

        public IEnumerable<ItemInstance> Inputs
        {
            get
            {
                return this.GetInputs();
            }
        }

        /// <summary>
        /// When true, InOut parameters count both as inputs and as outputs; derived classes can
        /// clear it.
        /// </summary>
        protected bool _includeInputOutputs = true;

        protected virtual IEnumerable<ItemInstance> GetInputs()
        {
            if (_includeInputOutputs)
            {
                // With the flag set, an InOut parameter appears in Inputs, in Outputs and in
                // InputOutputs.
                return Parameters.Where(c => !c.Disposed && (c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Input || c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.InOut));
            }

            return Parameters.Where(c => !c.Disposed && c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Input);
        }

        public IEnumerable<ItemInstance> Outputs
        {
            get
            {
                return this.GetOutputs();
            }
        }

        /// <summary>
        /// Flattens each output depth-first, with a parent before its members, so a struct output
        /// and all its nested fields end up in one flat list.
        /// </summary>
        public ItemInstanceCollection GetLinearOutputs()
        {
            ItemInstanceCollection result = new ItemInstanceCollection();
            
            foreach (var output in Outputs)
            {
                result.AddRange(GetVarCol(output));
            }

            return result;
        }

        private ItemInstanceCollection GetVarCol(ItemInstance v)
        {
            ItemInstanceCollection result = new ItemInstanceCollection();
            result.Add(v);
            var valueService = v.GetService<ValueTypeService>();

            if (valueService != null)
            {
                ItemInstance complexType = valueService.ComplexType;
                // Only struct-typed values are expanded, in OrderedChilds order; a value without a
                // ValueTypeService or with a non-struct type contributes only itself.
                if (complexType != null && complexType.ItemType.Is(SchemeTypes.Struct))
                {
                    foreach (var child in v.OrderedChilds)
                    {
                        result.AddRange(GetVarCol(child));
                    }
                }
            }

            return result;
        }

        protected virtual IEnumerable<ItemInstance> GetOutputs()
        {
            if (_includeInputOutputs)
            {
                return Parameters.Where(c => !c.Disposed && (c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Output || c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.InOut));
            }

            return Parameters.Where(c => !c.Disposed && c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Output);
        }

        //Методы и свойства необходимы для работы блоков
        //Public Methods And Properties are necessary for blocks
        public IEnumerable<ItemInstance> InputOutputs 
        {
            get
            {
                return this.GetInputOutputs();
            }
        }

        /// <summary>
        /// Not affected by _includeInputOutputs.
        /// </summary>
        protected virtual IEnumerable<ItemInstance> GetInputOutputs()
        {
            return Parameters.Where(c => !c.Disposed && c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.InOut);
        }

        public ItemInstanceCollection Parameters
        {
            get
            {
                if (parameters == null)
                {
                    // Falls back to an empty collection, which stays cached, so no handlers get
                    // attached while it is held.
                    if (ParametersInstance == null)
                    {
                        //Такого быть не должно
                        parameters = new ItemInstanceCollection();
                    }
                    else
                    {
                        parameters = ParametersInstance.UngroupedChilds;
                        // Collection changes reach UpdateVisibleIOs only if UngroupedChilds
                        // implements INotifyCollectionChanged.
                        if (parameters is System.Collections.Specialized.INotifyCollectionChanged observable) observable.CollectionChanged += OrderedChilds_CollectionChanged;
                        parametersInstance.ItemChanged += ParametersInstance_ItemChanged;
                    }
                }
                // Whenever the parameters item exists, its live UngroupedChilds is returned; the
                // cached field only decides whether the subscriptions above have been made.
                return ParametersInstance != null ? ParametersInstance.UngroupedChilds : parameters;
            }
        }

        private void ParametersInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            // Dropping the cache and its collection handler makes the next Parameters read rebuild
            // it and subscribe again.
            if (e.Action == NotifyItemChangedAction.Deleted)
            {
                if (parameters != null)
                {
                    if (parameters is System.Collections.Specialized.INotifyCollectionChanged observable) observable.CollectionChanged -= OrderedChilds_CollectionChanged;
                    parameters = null;
                }
            }
        }

        private void OrderedChilds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateVisibleIOs();
        }

        protected virtual void UpdateVisibleIOs()
        {
            // Without an IUIService in the project, no change notification is raised at all.
            IUIService uiService = ItemInstance.ProjectInstance.GetService<IUIService>();
            uiService?.LazyInvoke(InternalUpdateVisibleIOs);
        }

        protected virtual void InternalUpdateVisibleIOs()
        {
            // These strings must match the property names above for bindings to refresh.
            NotifyPropertyChanged("Inputs");
            NotifyPropertyChanged("Outputs");
            NotifyPropertyChanged("InputOutputs");
        }

        protected override void OnInstanceAttached()
        {
            // Without an item nothing is hooked; Dispose still unhooks from ItemInstance, so it
            // expects the item to be set.
            if (ItemInstance == null)
                return;

            ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
            ItemInstance.ChildItemLinkChanged += OnChildItemLinkChanged;
            ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;
            ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
        }

        private void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
        {
            //Устанавливаем ширину только по умолчанию и только, если свойство не задано в иерархии типов
            if (e.PropertyType.TypeName == "Designer.Layout.Width" && e.ValueWeight <= ValueWeight)
            {
                if (ItemInstance.FindPropertyValue("Designer.Layout.Width") == null)
                {
                    var displayName = ItemInstance.DisplayName;
                    if (displayName.Length <= 7) //Чтобы помещалось круглое описание функционального блока
                    {
                        e.SetValue(80, ValueWeight); //Принудительно задается слабое значение
                    }
                }
            }
        }

        protected virtual void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Any action except RemovedLink passes this check, but only AddLink and RemoveLink
            // lead to a refresh.
            if (e.Action != NotifyItemLinkChangedAction.RemovedLink)
            {
                if (e.Action == NotifyItemLinkChangedAction.AddLink)
                {
                    UpdateVisibleIOs();
                }
                else if (e.Action == NotifyItemLinkChangedAction.RemoveLink)
                {
                    UpdateVisibleIOs();
                }
            }
        }

        protected virtual void OnChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Reacts to Own or Inherit links whose other end is a direct ungrouped child of the
            // parameters item.
            if (ParametersInstance != null && e.OtherItem.UngroupedParent == ParametersInstance)
            {
                if (e.LinkType == CommonLinks.Own || e.LinkType == CommonLinks.Inherit)
                {
                    this.UpdateVisibleIOs();
                }
            }

            //добавляем реакцию на удаление скрытых переменных необходимых для выполнения внутренней логики блока
            if(!e.IsRecordedActionInScope(e.Item))
                if (this.ParametersInstance != null)
                    if (e.Item.UngroupedParent == ParametersInstance)
                        if (e.LinkType == CommonLinks.Own)
                            if (e.Action == NotifyItemLinkChangedAction.RemovedLink)
                            {
                                // Reached only when an Own link from the parameters item to this
                                // parameter has already been removed, outside a recorded action.
                                // The items that the parameter points to through forward InLink
                                // and OutLink are then deleted. ToArray takes a snapshot first,
                                // because deleting items changes the links being enumerated.
                                var inlinkedTAgs = e.Item.FollowLink(SchemeLinks.InLink, LinkDirection.Forward);

                                foreach (var tag in inlinkedTAgs.ToArray())
                                    tag.ManagementService.Delete(false);


                                inlinkedTAgs = e.Item.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward);

                                foreach (var tag in inlinkedTAgs.ToArray())
                                    tag.ManagementService.Delete(false);

                            }

        }

        /// <summary>
        /// Passes the link event to the overridable hook below.
        /// </summary>
        private void OnDelete(NotifyItemLinkChangedEventEventArgs e)
        {
            OnInternalDelete(e);
        }

        //обработчик переопределяемый в потомках
        protected virtual void OnInternalDelete(NotifyItemLinkChangedEventEventArgs e)
        {
        }

        private void ItemInstance_ChildItemPropertyChanged(object sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Only events raised for this item itself are handled.
            if (sender != ItemInstance)
                return;

            if (e.PropertyType == null)
                return;

            if (e.PropertyType == SchemeProperties.AccessType)
            {
                // Only AccessType changes on direct children of the parameters item count; the
                // field is used here, so nothing fires until ParametersInstance has been read.
                if (parametersInstance != null && e.Item.Parent == parametersInstance)
                {
                    this.UpdateVisibleIOs();
                }
            }
        }

        public IEnumerable<ItemInstance> GetParametersChilds(AccessTypes type)
        {
            // Only Var-typed children, matched by type name, are returned, and InOut is always
            // included whatever _includeInputOutputs says; for example, passing Output yields both
            // Output and InOut vars.
            return Parameters.Where(c => !c.Disposed && c.ItemType.TypeName == SchemeTypes.Var.TypeName && (c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == type || c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.InOut));
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String name)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Unhooks the handlers added in OnInstanceAttached, plus the parameter-item and collection
        /// handlers if those were ever attached.
        /// </summary>
        public virtual void Dispose()
        {
            ItemInstance.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
            ItemInstance.ChildItemLinkChanged -= OnChildItemLinkChanged;
            ItemInstance.PropertyRequested -= ItemInstance_PropertyRequested;

            if (parametersInstance != null)
            {
                parametersInstance.ItemLinkChanged -= ParametersInstanceItemLinkChanged;
                parametersInstance.ItemChanged -= ParametersInstance_ItemChanged;
            }

            if (parameters != null)
            {
                if (parameters is System.Collections.Specialized.INotifyCollectionChanged observable) observable.CollectionChanged -= OrderedChilds_CollectionChanged;
            }

            ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
        }
        #endregion
    }
}

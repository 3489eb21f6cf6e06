using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces;
using AlvaVio.Library.Property;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// The value of a grid row as the wrapping descriptor hands it to the grid: the value of the
    /// wrapped property of the component, the item behind the row, and the connections of that item
    /// (Scheme.InLink/Scheme.OutLink through a connection item) that the row shows.
    /// </summary>
    public class AlvavioWrappedPropertyValue : INotifyPropertyChanged
    {
        private readonly WrappedPropertyDescriptor _descriptor;
        private readonly object _component;
        private object _value;

        public AlvavioWrappedPropertyValue(WrappedPropertyDescriptor descriptor, object component, object value)
        {
            _descriptor = descriptor;
            _component = component;
            _value = value;
        }

        #region Properties
        public WrappedPropertyDescriptor Descriptor
        {
            get { return _descriptor; }
        }

        public object Component
        {
            get { return _component; }
        }

        /// <summary>
        /// The type of the wrapped property.
        /// </summary>
        public Type BaseType
        {
            get { return _descriptor.PropDesc.PropertyType; }
        }

        /// <summary>
        /// Writing converts the value to the property's type (a text through the property's
        /// converter) and stores it in the component; the value is then read back.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _descriptor.PropDesc.SetValue(_component, ConvertValue(_descriptor.PropDesc, value));
                NotifyValue();
            }
        }

        /// <summary>
        /// The value is set here and not inherited or default.
        /// </summary>
        public bool IsOverriden
        {
            get { return _descriptor.CanResetValue(_component); }
        }

        /// <summary>
        /// The item behind the row: the local copy of a conditional parameter once there is one,
        /// else the item that owns the wrapped property; null for a property of the component itself.
        /// </summary>
        public ItemInstance Instance
        {
            get
            {
                var conditional = GetConditionalDescriptor();
                if (conditional != null && conditional.IsBackedUpLocally)
                    return conditional.GetOrCreateLocalItem();

                object owner = _component;
                foreach (var pd in UnwrapDescriptors())
                {
                    var item = owner as ItemInstance;
                    if (item != null) return item;
                    var custom = owner as ICustomTypeDescriptor;
                    if (custom == null) break;
                    var next = custom.GetPropertyOwner(pd);
                    if (next != null) owner = next;
                }
                return owner as ItemInstance;
            }
        }

        /// <summary>
        /// The elements of a list-valued property: the children of the item.
        /// </summary>
        public IEnumerable<ItemInstance> ComplexItems
        {
            get
            {
                var instance = Instance;
                return instance != null ? instance.OrderedChilds.ToList() : new List<ItemInstance>();
            }
        }

        /// <summary>
        /// The items whose values come into the row's item: each is reached from the item by
        /// Scheme.InLink to a connection item, and from it by Scheme.OutLink.
        /// </summary>
        public IEnumerable<ItemInstance> Ins
        {
            get { return SourceConnections().SelectMany(c => c.FollowLink(OutLink)).ToList(); }
        }

        /// <summary>
        /// The items that the row's item feeds: connection items link to it by Scheme.OutLink, and
        /// the targets link to the connection items by Scheme.InLink.
        /// </summary>
        public IEnumerable<ItemInstance> Outs
        {
            get { return TargetConnections().SelectMany(c => c.FollowLink(InLink, LinkDirection.Backward)).ToList(); }
        }
        #endregion

        #region Methods
        private static LinkType InLink
        {
            get { return TypesManager.Instance.GetLinkType("Scheme.InLink"); }
        }

        private static LinkType OutLink
        {
            get { return TypesManager.Instance.GetLinkType("Scheme.OutLink"); }
        }

        private IEnumerable<ItemInstance> SourceConnections()
        {
            var instance = Instance;
            if (instance == null || InLink == null || OutLink == null) return new ItemInstance[0];
            return instance.FollowLink(InLink);
        }

        private IEnumerable<ItemInstance> TargetConnections()
        {
            var instance = Instance;
            if (instance == null || InLink == null || OutLink == null) return new ItemInstance[0];
            return instance.FollowLink(OutLink, LinkDirection.Backward);
        }

        /// <summary>
        /// The connection item through which the other item feeds the row's item.
        /// </summary>
        public ItemInstance GetSourceConnection(ItemInstance other)
        {
            return SourceConnections().FirstOrDefault(c => c.FollowLink(OutLink).Contains(other));
        }

        /// <summary>
        /// The connection item through which the row's item feeds the other item.
        /// </summary>
        public ItemInstance GetTargetConnection(ItemInstance other)
        {
            return TargetConnections().FirstOrDefault(c => c.FollowLink(InLink, LinkDirection.Backward).Contains(other));
        }

        /// <summary>
        /// The type of a direct link between the two items in the direction, seen from item; null
        /// when there is none.
        /// </summary>
        public LinkType FindLinkBetween(ItemInstance item, ItemInstance other, LinkDirection direction = LinkDirection.Forward)
        {
            if (item == null || other == null) return null;
            var link = item.Links.FirstOrDefault(l => l.GetOtherItem(item) == other && l.GetDirection(item) == direction);
            return link != null ? link.LinkType : null;
        }

        /// <summary>
        /// Deletes the connection from the other item (or a direct link from it).
        /// </summary>
        public void DeleteSourceConnection(ItemInstance other)
        {
            DeleteConnection(GetSourceConnection(other), other, LinkDirection.Backward);
        }

        /// <summary>
        /// Deletes the connection to the other item (or a direct link to it).
        /// </summary>
        public void DeleteTargetConnection(ItemInstance other)
        {
            DeleteConnection(GetTargetConnection(other), other, LinkDirection.Forward);
        }

        private void DeleteConnection(ItemInstance connection, ItemInstance other, LinkDirection direction)
        {
            if (connection != null)
            {
                connection.ManagementService.Delete(false);
            }
            else
            {
                var instance = Instance;
                var linkType = FindLinkBetween(instance, other, direction);
                if (linkType != null)
                {
                    var links = instance.GetService<LinksManagementService>();
                    if (links != null) links.DeleteLink(linkType, other, direction);
                }
            }
            NotifyInsOuts();
        }

        /// <summary>
        /// The conditional descriptor among the wrapped descriptors, if any.
        /// </summary>
        public ConditionalDescriptor GetConditionalDescriptor()
        {
            return UnwrapDescriptors().OfType<ConditionalDescriptor>().FirstOrDefault();
        }

        /// <summary>
        /// A conditional parameter that still comes from the library gets its local copy, which the
        /// row then edits.
        /// </summary>
        public void CreateParameterIfOptimized()
        {
            var conditional = GetConditionalDescriptor();
            if (conditional != null && conditional.IsOptimized)
                conditional.GetOrCreateLocalItem();
        }

        /// <summary>
        /// The name of the wrapped property without the group index that the item's grid puts
        /// before the names of related items ("0_Pump" gives "Pump").
        /// </summary>
        public string UnwrapDescName()
        {
            return Regex.Replace(_descriptor.Name ?? string.Empty, @"^\d+_", string.Empty);
        }

        /// <summary>
        /// The descriptor and the ones it wraps, outermost first.
        /// </summary>
        private IEnumerable<PropertyDescriptor> UnwrapDescriptors()
        {
            PropertyDescriptor pd = _descriptor;
            for (int depth = 0; pd != null && depth < 16; depth++)
            {
                yield return pd;
                if (pd is WrappedPropertyDescriptor) pd = ((WrappedPropertyDescriptor)pd).PropDesc;
                else if (pd is ConditionalDescriptor) pd = ((ConditionalDescriptor)pd).PropDesc;
                else if (pd is ItemPropertiesSetItemPropertyDescriptor) pd = ((ItemPropertiesSetItemPropertyDescriptor)pd).PropDesc;
                else if (pd is AlvavioPropertyGridPropertyDescriptor) pd = ((AlvavioPropertyGridPropertyDescriptor)pd).PropertyDescriptor;
                else pd = null;
            }
        }

        /// <summary>
        /// A value of the property's type (or null for a reference type) stays; null or 0 for an
        /// enum gives its zero value; anything else goes through the property's converter.
        /// </summary>
        public static object ConvertValue(PropertyDescriptor property, object value)
        {
            Type type = property.PropertyType;
            if (type == typeof(object) || (value == null && !type.IsValueType) || (value != null && type.IsInstanceOfType(value)))
                return value;
            TypeConverter converter = property.Converter ?? TypeDescriptor.GetConverter(type);
            if (type.IsEnum && (value == null || (value is int && (int)value == 0)))
                return Enum.ToObject(type, 0);
            return converter.ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, value);
        }

        public override string ToString()
        {
            return _value != null ? _value.ToString() : string.Empty;
        }
        #endregion

        #region Notifications
        /// <summary>
        /// Reads the value again from the component and tells the view.
        /// </summary>
        public void NotifyValue()
        {
            _value = _descriptor.PropDesc.GetValue(_component);
            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("IsOverriden");
        }

        public void NotifyIsOverriden()
        {
            NotifyValue();
        }

        public void NotifyInsOuts()
        {
            NotifyPropertyChanged("Ins");
            NotifyPropertyChanged("Outs");
        }

        public void NotifyComplexItems()
        {
            NotifyPropertyChanged("ComplexItems");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}

/*
 * Base for function-block instances hosted by an FBHostObject. Concrete subclasses build the pin
 * map, while this base filters properties by pin scope and templates and defines the lifecycle
 * hooks the host calls. When the pin layout changes, OnPinSpaceChanged re-runs the post-map step,
 * notifies the host and applies the tree change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FB.Persist;
using FB.TreeStruct.Properties;
using SelbeLia.Hlp;

namespace FB.TreeStruct
{
	[Serializable]
	public abstract class FBHostInstance : ItemInstance
	{
		/// <summary>
		/// Not serialized; FBHostObject reassigns it in OnLoadComplete and InitObject.
		/// </summary>
		[NonSerialized]
		protected FBHostObject _hostObject;

		public abstract void CreatePinMap(bool newObject);

		/// <summary>
		/// <see cref="ItemInstance.HostObject"/>
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public FBHostObject HostObject
		{
			get { return _hostObject; }
			set { _hostObject = value; }
		}

		public FBHostInstance(string typeID)
			: base(typeID)
		{
		}

        public virtual IEnumerable<PropertyInstance> GetPropertiesForItem(ItemDef itemDef)
        {
            // A null itemDef means the root pin definition of the host, which therefore must be
            // set.
            if (itemDef == null)
                itemDef = HostObject.Root;

            IEnumerable<PropertyInstance> properties = Properties;

            if (properties == null)
                return new PropertyInstance[0];

            // The filter is lazy, so IsPropertyValidForItem runs each time the result is
            // enumerated.
            return properties.Where(prop => IsPropertyValidForItem(prop, itemDef));
        }

        public bool IsPropertyValidForItem(PropertyInstance property, ItemDef itemDef)
        {
            // Pin-scoped properties apply to every non-root item; Default-scoped ones apply only
            // to the root, which has no Parent.
            if (property.Scope.HasFlag(PropertyScope.Pin) && itemDef.Parent != null) //PIN и не входной пин
                return true;
            if (property.Scope.HasFlag(PropertyScope.Default) && itemDef.Parent == null)//Default и входной пин
                return true;

            // Template-scoped properties apply only when the item's template sets a property with
            // the same PropID.
            if (property.Scope.HasFlag(PropertyScope.Template))
            {
                TemplateDef templateDef = itemDef.TemplateDef;
                if (templateDef != null)
                {
                    if (templateDef.SetPropertyDefs != null && templateDef.SetPropertyDefs.Any(propertyDef => propertyDef.PropID == property.PropID))
                        return true;
                }
            }

            return false;
        }

        public virtual bool CanShowPropPage(Type propPage, ItemDef itemDef)
        {
            return true;
        }

        public virtual void OnLoadComplete()
        {
        }

		public virtual void InitObject()
		{
		}

        public virtual void OnPinProprtiesChanged(ItemDef def)
        {
        }

        public virtual void PostCreatePinMap(bool newObject)
        {
        }

		/// <summary>
		/// The order matters: the map is finalized first, then subscribers are told, then the tree
		/// item change is applied if a tree helper exists.
		/// </summary>
		protected void OnPinSpaceChanged()
		{
			PostCreatePinMap(false);
			HostObject.PublicFirePinSpaceChanged();

            if (HostObject.TreeItemHlp != null)
				HostObject.TreeItemHlp.ApplyChange();
		}
	}
}

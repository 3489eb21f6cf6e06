using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Base.PropertiesPresenter
{
    /// <summary>
    /// Объект окна свойств элемента: свойства объектов всех поставщиков свойств элемента
    /// </summary>
    public class PropertiesPresenterObject : CustomTypeDescriptorBase
    {
        private readonly PropertiesPresenterService _service;
        private readonly Dictionary<PropertyDescriptor, object> _owners = new Dictionary<PropertyDescriptor, object>();

        public PropertiesPresenterObject(PropertiesPresenterService service)
        {
            _service = service;
        }

        public PropertiesPresenterService PropertiesPresenterService
        {
            get { return _service; }
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            _owners.Clear();
            var result = new List<PropertyDescriptor>();
            foreach (var provider in _service.Providers)
            {
                var owner = provider.PropertiesObject;
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(owner, attributes))
                {
                    result.Add(property);
                    _owners[property] = owner;
                }
            }
            return new PropertyDescriptorCollection(result.ToArray());
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            object owner;
            return pd != null && _owners.TryGetValue(pd, out owner) ? owner : this;
        }

        /// <summary>
        /// Свойство по имени и объект, которому оно принадлежит
        /// </summary>
        public PropertyDescriptor FindPropertyDescriptor(string name, out object owner)
        {
            foreach (var provider in _service.Providers)
            {
                var owned = provider.PropertiesObject;
                var property = TypeDescriptor.GetProperties(owned).Find(name, false);
                if (property != null)
                {
                    owner = owned;
                    return property;
                }
            }
            owner = null;
            return null;
        }

        /// <summary>
        /// Есть ли у элемента свойство с таким именем
        /// </summary>
        public bool IsPropertyDefined(string name)
        {
            object owner;
            return FindPropertyDescriptor(name, out owner) != null;
        }

        public bool IsReadonly(string name)
        {
            object owner;
            var property = FindPropertyDescriptor(name, out owner);
            return property == null || property.IsReadOnly;
        }
    }
}

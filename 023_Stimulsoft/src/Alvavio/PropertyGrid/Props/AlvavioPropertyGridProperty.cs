using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// A row of the grid: one property shared by the selected objects, with a descriptor for each
    /// of them in the order of the objects.
    /// </summary>
    public class AlvavioPropertyGridProperty : AlvavioPropertyGridItem
    {
        protected AlvavioPropertyGridPropDescriptorCollection properties;
        protected object[] values;

        public AlvavioPropertyGridPropDescriptorCollection Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Hidden when only connected rows are shown and this one is not, or when the grid's filter
        /// text is in none of its display names.
        /// </summary>
        protected override bool IsVisible()
        {
            if (!base.IsVisible())
                return false;
            if (PropertyGrid == null)
                return true;
            if (PropertyGrid.OnlyConnected && !Connected)
                return false;
            if (string.IsNullOrEmpty(PropertyGrid.FilterText))
                return true;
            var filter = PropertyGrid.FilterText.ToUpper();
            return properties.Any(v => v.DisplayName.ToUpper().Contains(filter));
        }

        public override bool Equals(AlvavioPropertyGridItem item)
        {
            var property = item as AlvavioPropertyGridProperty;
            return property != null && property.Name == Name;
        }

        /// <summary>
        /// Takes the other row's descriptors slot by slot, so that the bindings to this row stay.
        /// </summary>
        public override void MergeWith(AlvavioPropertyGridItem item)
        {
            var prop = item as AlvavioPropertyGridProperty;
            if (prop == null) return;

            while (properties.Count < prop.Properties.Count)
                properties.Add(prop.Properties[properties.Count]);
            while (properties.Count > prop.Properties.Count)
                properties.RemoveAt(properties.Count - 1);

            for (int index = 0; index < properties.Count; index++)
            {
                var own = properties[index] as AlvavioPropertyGridPropertyDescriptor;
                var other = prop.Properties[index] as AlvavioPropertyGridPropertyDescriptor;
                if (own != null && other != null)
                    own.PropertyDescriptor = other.PropertyDescriptor;
                else
                    properties[index] = prop.Properties[index];
            }
            values = prop.values;

            NotifyPropertyChanged("Properties");
            NotifyPropertyChanged("ComponentType");
            NotifyPropertyChanged("Values");
            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("IsReadOnly");
            NotifyPropertyChanged("PropertyType");
            NotifyPropertyChanged("Category");
            NotifyPropertyChanged("LocalizedCategory");
            NotifyPropertyChanged("Visible");
        }

        public Type ComponentType
        {
            get
            {
                if (values == null || values.Length == 0)
                    return null;
                return values[0].GetType();
            }
        }

        /// <summary>
        /// The value of each selected object, in their order.
        /// </summary>
        public List<object> Values
        {
            get
            {
                var result = new List<object>();
                for (int index = 0; index < properties.Count; index++)
                    result.Add(properties[index].GetValue(values[index]));
                return result;
            }
        }

        /// <summary>
        /// Reads the first object's value; a write goes to every object, converted to the
        /// property's type where the value is not of it.
        /// </summary>
        public object Value
        {
            get
            {
                return properties[0].GetValue(values[0]);
            }
            set
            {
                int index = 0;
                foreach (PropertyDescriptor prop in properties)
                {
                    prop.SetValue(values[index], ConvertValue(prop, value));
                    index++;
                }
                NotifyPropertyChanged("Value");
                NotifyPropertyChanged("Values");
            }
        }

        private static object ConvertValue(PropertyDescriptor prop, object value)
        {
            Type type = prop.PropertyType;
            if (type == typeof(object) || (value == null && !type.IsValueType) || (value != null && type.IsInstanceOfType(value)))
            {
                if (type == typeof(string) && value == null) return string.Empty;
                return value;
            }
            TypeConverter converter = prop.Converter ?? TypeDescriptor.GetConverter(type);
            if (converter is EnumConverter && (value == null || (value is int && (int)value == 0)))
                return Enum.ToObject(type, 0);
            return converter.ConvertFrom(value);
        }

        public string Name
        {
            get { return properties[0].DisplayName; }
        }

        public string DisplayName
        {
            get { return properties[0].DisplayName; }
        }

        public string Description
        {
            get { return properties[0].Description; }
        }

        public bool IsReadOnly
        {
            get { return properties[0].IsReadOnly; }
        }

        public bool IsWriteable
        {
            get { return !IsReadOnly; }
        }

        public Type PropertyType
        {
            get { return properties[0].PropertyType; }
        }

        /// <summary>
        /// The key the rows are grouped by.
        /// </summary>
        public string Category
        {
            get
            {
                var descriptor = properties[0] as AlvavioPropertyGridPropertyDescriptor;
                return descriptor != null ? descriptor.OriginalCategory : LocalizedCategory;
            }
        }

        public string LocalizedCategory
        {
            get { return properties[0].Category; }
        }

        public override int CompareTo(AlvavioPropertyGridItem other)
        {
            var property = other as AlvavioPropertyGridProperty;
            if (property == null) return 0;
            return string.Compare(Name, property.Name, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Name;
        }

        protected override void InternalDispose()
        {
            properties.Clear();
            values = null;
        }

        public AlvavioPropertyGridProperty(object[] values, List<PropertyDescriptor> properties)
        {
            this.values = values;
            this.properties = new AlvavioPropertyGridPropDescriptorCollection(properties);
        }
    }
}

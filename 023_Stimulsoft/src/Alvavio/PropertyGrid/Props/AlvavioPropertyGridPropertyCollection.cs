using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Stimulsoft.Report.WpfDesign;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// The entries built from the selected objects: the properties (or, in the events view, the
    /// event properties) that all of them have with the same type, grouped in categories, the
    /// general category first.
    /// </summary>
    public class AlvavioPropertyGridPropertyCollection : AlvavioPropertyGridCompositeItem
    {
        /// <summary>
        /// Browsable properties, or, for events, the properties marked with EventAttr and not with
        /// StiEventHideAttribute; each wrapped for the grid.
        /// </summary>
        public static List<PropertyDescriptor> GetPropertiesFromComponent(object component, bool isEvent)
        {
            var result = new List<PropertyDescriptor>();
            var descriptors = isEvent
                ? TypeDescriptor.GetProperties(component, new Attribute[] { new EventAttr() })
                : TypeDescriptor.GetProperties(component);
            foreach (PropertyDescriptor descriptor in descriptors)
            {
                if (!descriptor.IsBrowsable) continue;
                if (isEvent && descriptor.Attributes[typeof(StiEventHideAttribute)] != null) continue;
                result.Add(new AlvavioPropertyGridPropertyDescriptor(descriptor));
            }
            return result;
        }

        /// <summary>
        /// Values must hold at least one object.
        /// </summary>
        public AlvavioPropertyGridPropertyCollection(object[] values, bool isEvent, AlvavioPropertyGrid propertyGrid)
        {
            PropertyGrid = propertyGrid;

            var perValue = values.Select(v => GetPropertiesFromComponent(v, isEvent).ToDictionary(d => d.Name)).ToList();
            var rows = new List<AlvavioPropertyGridProperty>();
            foreach (var descriptor in GetPropertiesFromComponent(values[0], isEvent))
            {
                var descriptors = new List<PropertyDescriptor>();
                foreach (var props in perValue)
                {
                    PropertyDescriptor other;
                    if (!props.TryGetValue(descriptor.Name, out other) || other.PropertyType != descriptor.PropertyType)
                    {
                        descriptors.Clear();
                        break;
                    }
                    descriptors.Add(other);
                }
                if (descriptors.Count > 0)
                    rows.Add(new AlvavioPropertyGridProperty(values, descriptors) { PropertyGrid = propertyGrid });
            }

            var categories = new Dictionary<string, AlvavioPropertyGridCategoryProperty>();
            foreach (var row in rows.OrderBy(r => r.Name, StringComparer.CurrentCulture))
            {
                var key = row.Category ?? string.Empty;
                AlvavioPropertyGridCategoryProperty category;
                if (!categories.TryGetValue(key, out category))
                {
                    category = new AlvavioPropertyGridCategoryProperty(key, row.LocalizedCategory) { PropertyGrid = propertyGrid };
                    categories[key] = category;
                }
                category.Items.Add(row);
            }

            // The general category first, then the others by their key.
            var ordered = categories.Values.ToList();
            ordered.Sort((a, b) => a.CompareTo(b));
            foreach (var category in ordered)
                Items.Add(category);
        }
    }
}

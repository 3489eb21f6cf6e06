/*
 * Applies BrowsablePropertyAttribute at design time: after the component designer has gathered the
 * component's properties, it drops each property whose controlling property currently reads as
 * false, so the designer does not show it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace FB.Compiler
{
    public class FBDesigner : ComponentDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            IComponent component = this.Component;

            PropertyInfo[] propertyInfos = component.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                BrowsablePropertyAttribute browsableAttr = (BrowsablePropertyAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(BrowsablePropertyAttribute));
                if (browsableAttr != null)
                {
                    PropertyInfo watchProperty = component.GetType().GetProperty(browsableAttr.Property);
                    // The controlling value goes through Convert.ChangeType, so any value
                    // convertible to bool, such as 0 or 1, decides visibility.
                    bool isBrowsable = (bool)Convert.ChangeType(watchProperty.GetValue(component, null), typeof(bool));
                    if (!isBrowsable)
                    {
                        properties.Remove(propertyInfo.Name);
                    }
                }
            }
        }
    }
}

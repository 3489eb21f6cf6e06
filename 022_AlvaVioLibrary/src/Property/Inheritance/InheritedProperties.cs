/*
 * Marks classes and properties for value inheritance and wraps property descriptors so that a
 * change to a parent can flow down to its children. When inheritance is on, SetValue writes the
 * value, compares it with the old one and, on a real change, calls InheritPropertyChanged, which
 * uses InheritTreeHelper to relink values and update matching children. ShouldSerializeValue then
 * keeps only values that differ from the parent's.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace AlvaVio.Library.Property.Inheritance
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class InheritAttribute : Attribute
    {
        public InheritAttribute()
        {
        }

        public static Type Type = typeof(InheritAttribute);
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InheritIgnoreAttribute : Attribute
    {
        public InheritIgnoreAttribute()
        {
        }

        public static Type Type = typeof(InheritIgnoreAttribute);
    }

    public class InheritedValue
    {
        public object Parent;
        public object Value;
    }

    public class InheritPropertyDescriptor : PropertyDescriptorWrapper
    {
        /// <summary>
        /// When false, SetValue and ShouldSerializeValue pass straight to the Property descriptor
        /// with no tree handling.
        /// </summary>
        private readonly bool _needToInherit;

        protected InheritPropertyDescriptor(PropertyDescriptor property,
            string name,
            Type componentType,
            Attribute[] atrs, bool needToInherit)
            : base(property, name, componentType, atrs)
        {
            _needToInherit = needToInherit;
        }

        public static InheritPropertyDescriptor FromProperty(PropertyDescriptor pd, bool needToInherit)
        {
            // Copies the source descriptor's attributes so the wrapper carries the same metadata.
            var atrs = new Attribute[pd.Attributes.Count];
            pd.Attributes.CopyTo(atrs, 0);

            return new InheritPropertyDescriptor(pd, pd.Name, pd.PropertyType, atrs, needToInherit);
        }

        public static void InheritPropertyChanged(object d,
            PropertyDescriptor property, object oldValue, object newValue)
        {
            InheritTreeHelper.ReplaceInheritanceByChild(oldValue, newValue);

            var childs = InheritTreeHelper.GetAllChilds(d);
            if (childs.Length > 0)
            {
                InheritTreeHelper.ReplaceInheritanceByParent(oldValue, newValue);
                foreach (var child in childs)
                {
                    var childValue = property.GetValue(child);
                    // A child is updated only if it still held the old value (both null, or both
                    // non-null and equal), so a child with its own value keeps it; e.g. old 5, new
                    // 7: a child at 5 becomes 7, a child at 9 stays 9.
                    if (((oldValue == null) && (childValue == null)) ||
                        (((oldValue != null) && (childValue != null)) &&
                         (InheritTreeHelper.IsEqual(oldValue, childValue))))
                    {
                        // Here property is this wrapper, so the call re-enters SetValue on the
                        // child and the change cascades to the child's own children.
                        property.SetValue(child, newValue);
                    }
                }
            }
        }

        public override void SetValue(object component, object value)
        {
            if (!_needToInherit)
            {
                Property.SetValue(component, value);
                return;
            }
            // The old value is read before writing so the change can be detected and matched
            // against children.
            var oldValue = GetValue(component);
            Property.SetValue(component, value);

            if (!InheritTreeHelper.IsEqual(oldValue, value))
            {
                InheritPropertyChanged(component,
                                       this, oldValue, value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            if (!_needToInherit)
            {
                return Property.ShouldSerializeValue(component);
            }
            // With no parent value nothing is serialized; otherwise a null parent value differs
            // from any non-null value, and a non-null one is compared with IsEqual.
            var parentValue = InheritTreeHelper.FindParentValue(component, Property.Name);
            if (parentValue == null) return false;
            var value = GetValue(component);
            if (parentValue.Value == null) return value != null;
            return !InheritTreeHelper.IsEqual(parentValue.Value, value);
        }

    }
}

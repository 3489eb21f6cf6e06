/*
 * Keeps one static child-to-parent map of settings objects, along with the operations that read,
 * reset and remove those links. FindParentValue and GetInheritance look up a child. Reset copies
 * inherit-marked property values down from the parent. ClearInheritance removes an object's links
 * in both directions and, through ClearParent, the links of nested IInheritable property values.
 * The map is a plain Dictionary shared across the process with no locking, and several methods
 * gather keys before removing them because a Dictionary cannot change while it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;

namespace AlvaVio.Library.Property.Inheritance
{
    public class InheritTreeHelper : DependencyObject
    {

        #region Inherit Manager
        public const bool Enabled = false;
        /// <summary>
        /// Returns null when obj is null, has no parent in the map, or the parent's property of
        /// that name is not an InheritPropertyDescriptor; otherwise it pairs the parent with that
        /// property's current value.
        /// </summary>
        public static InheritedValue FindParentValue(object obj, string property)
        {
            if (obj == null)
                return null;
            if (!Inheritance.ContainsKey(obj))
                return null;
            var parent = Inheritance[obj];
            var inhpropdesc = TypeDescriptor.GetProperties(parent)[property] as InheritPropertyDescriptor;
            if (inhpropdesc == null)
                return null;
            var value = inhpropdesc.GetValue(parent);
            return new InheritedValue { Parent = parent, Value = value };
        }
        /// <summary>
        /// Key is the child and value is its parent, so each child has at most one parent; keys are
        /// matched by the objects' own equality.
        /// </summary>
        public static readonly Dictionary<object, object> Inheritance = new Dictionary<object, object>();
        public static void SetInheritance(object parent, object child)
        {
        }

        public static object GetInheritance(object child)
        {
            if (child == null)
                return null;
            if (Inheritance.ContainsKey(child))
                return Inheritance[child];
            return null;
        }

        /// <summary>
        /// Linear scan that compares parents by reference (object ==) and returns a snapshot array,
        /// so callers may clear entries while walking it.
        /// </summary>
        public static object[] GetAllChilds(object parent)
        {
            var child = new List<object>();
            foreach (var note in Inheritance)
            {
                if (note.Value == parent)
                    child.Add(note.Key);
            }
            return child.ToArray();
        }

        public static void ReplaceInheritanceByChild(object oldvalue, object newvalue)
        {
            if (oldvalue == null)
                return;

            if (!Inheritance.ContainsKey(oldvalue))
                return;

            // The parent is read before ClearInheritance, which removes this entry.
            var parent = Inheritance[oldvalue];
            
            ClearInheritance(oldvalue);
            if (newvalue != null)
            {
                SetInheritance(parent, newvalue);
            }
        }

        public static void ReplaceInheritanceByParent(object oldvalue, object newvalue)
        {
            // Only IInheritable parents are handled. Children are matched with Equals and gathered
            // into a list first, because ClearInheritance removes entries and would break a live
            // enumeration.
            if (oldvalue is IInheritable)
            {
                var childs = new List<object>();

                foreach (var inheritance in Inheritance)
                {
                    if (inheritance.Value.Equals(oldvalue))
                    {
                        childs.Add(inheritance.Key);
                    }
                }

                foreach (var child in childs)
                {
                    ClearInheritance(child);
                    if (newvalue != null)
                    {
                        SetInheritance(newvalue, child);
                    }
                }
            }
        }

        private static void ClearParent(object parent, object child)
        {
            
            // For each inherit-marked property whose parent value is itself IInheritable, the
            // nested link is cleared: the child's nested value if there is one, otherwise every
            // child of the parent's nested value. A failure is logged for that property and the
            // loop goes on.
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(parent))
            {
                try
                {
                    if (descriptor.Attributes[InheritAttribute.Type] != null)
                    {
                        var parentValue = descriptor.GetValue(parent);
                        if (parentValue is IInheritable)
                        {
                            var childValue = descriptor.GetValue(child);
                            if (childValue != null)
                            {
                                ClearInheritance(childValue);
                            }
                            else
                            {
                                foreach (var ch in GetAllChilds(parentValue))
                                {
                                    ClearInheritance(ch);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                }
            }
        }

        /// <summary>
        /// Removes obj as a child first, then as a parent. Both steps call ClearParent, which
        /// recurses through ClearInheritance into nested values, so a whole nested tree is
        /// unlinked.
        /// </summary>
        public static void ClearInheritance(object obj)
        {
            if (obj == null)
                return;

            if (Inheritance.ContainsKey(obj))
            {
                ClearParent(Inheritance[obj], obj);
                Inheritance.Remove(obj);
            }

            // Iterates a snapshot from ToArray because entries are removed inside the loop;
            // parents are compared by reference.
            foreach (var child in Inheritance.ToArray())
            {
                if (child.Value == obj)
                {
                    ClearParent(obj, child.Key);
                    Inheritance.Remove(child.Key);
                }
            }
        }

        /// <summary>
        /// Copies each inherit-marked property from the parent into obj, recursing into nested
        /// IInheritable values instead of replacing them. Descriptors come from obj but are read on
        /// the parent, so both must expose the same properties. One try wraps the whole loop, so
        /// the first exception is logged and the remaining properties are left as they were.
        /// </summary>
        public static void Reset(object obj)
        {
            if (obj == null)
                return;
            try
            {
                if (Inheritance.ContainsKey(obj))
                {
                    var parent = Inheritance[obj];

                    foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(obj))
                    {
                        if (descriptor.Attributes[InheritAttribute.Type] != null)
                        {
                            var parentValue = descriptor.GetValue(parent);
                            if (parentValue is IInheritable)
                            {
                                var childValue = descriptor.GetValue(obj);
                                Reset(childValue);
                            }
                            else
                            {
                                descriptor.SetValue(obj, parentValue);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        /// <summary>
        /// Brushes compare by their ToString text, so two separate SolidColorBrush objects of one
        /// colour count as equal. Two IInheritable objects are equal when every
        /// InheritPropertyDescriptor property of obj1 is equal, checked recursively; anything else
        /// falls back to Equals.
        /// </summary>
        public static bool IsEqual(object obj1, object obj2)
        {
            if (obj1 is System.Windows.Media.Brush && obj2 is System.Windows.Media.Brush)
            {
                return obj1.ToString() == obj2.ToString();
            }
            if (obj1 == null)
            {
                if (obj2 == null)
                    return true;
                else
                    return false;
            }
            else
            {
                if (obj2 == null)
                    return false;
                if (obj1 is IInheritable && obj2 is IInheritable)
                {
                    var isequal = true;
                    foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(obj1))
                    {
                        if (prop is InheritPropertyDescriptor)
                        {
                            var subobj1 = prop.GetValue(obj1);
                            var subobj2 = prop.GetValue(obj2);
                            if (!IsEqual(subobj1, subobj2))
                            {
                                isequal = false;
                                break;
                            }
                        }
                    }
                    return isequal;
                }
                else
                    return obj1.Equals(obj2);
            }
        }


        #endregion
        public static void Load(object parent, object child)
        {
            return;
        }
    }
}

/*
 * Keeps an element's attributes in a list, matching names by invariant-culture, case-insensitive
 * comparison. Add, SetValue, Insert and the string indexer first look the name up through
 * GetByName so that a name is not stored twice. The integer indexer's setter writes its slot
 * directly without that check. Removal by name, RemoveAt and Clear all go through
 * Remove(ElementAttribute), which uses the list's own equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements
{
    public class ElementAttributeCollection : IList<ElementAttribute>
    {
        private IElement owner;
        private List<ElementAttribute> items;

        public ElementAttributeCollection(IElement owner)
        {
            this.owner = owner;
            this.items = new List<ElementAttribute>();
        }

        public IElement Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// A linear scan that returns the first match or null. A stored attribute with a null Name
        /// throws here, while a null name argument simply finds nothing.
        /// </summary>
        public ElementAttribute GetByName(string name)
        {
            foreach (ElementAttribute attr in items)
            {
                if (attr.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    return attr;
            }
            return null;
        }

        public bool Contains(string name)
        {
            return GetByName(name) != null;
        }

        /// <summary>
        /// If "Color" exists, SetValue("color", "red") updates that entry, and its Name stays
        /// "Color".
        /// </summary>
        public void SetValue(string name, object value)
        {
            var attr = GetByName(name);
            if (attr != null)
                attr.Value = value;
            else
                items.Add(new ElementAttribute { Name = name, Value = value });
        }

        /// <summary>
        /// Returns false when no attribute has that name.
        /// </summary>
        public bool Remove(string name)
        {
            ElementAttribute attr = GetByName(name);
            return attr != null && Remove(attr);
        }

        public int IndexOf(ElementAttribute item)
        {
            return items.IndexOf(item);
        }

        /// <summary>
        /// An existing same-name entry is removed and replaced by the new object. When that entry
        /// stood before index, the index drops by one so the item lands where it was meant in the
        /// original list. Example: with [A,B,C], Insert(3, b2) for B's name makes the index 2, then
        /// [A,C] becomes [A,C,b2].
        /// </summary>
        public void Insert(int index, ElementAttribute item)
        {
            var oldAttr = GetByName(item.Name);
            if (oldAttr != null && items.IndexOf(oldAttr) < index)
                index--;
            if (oldAttr != null)
                Remove(oldAttr);

            items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public ElementAttribute this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        /// <summary>
        /// Reading a missing name adds an attribute with a null Value, so a lookup grows the
        /// collection; use Contains(name) to test without that effect. The setter ignores the given
        /// name and adds by value.Name.
        /// </summary>
        public ElementAttribute this[string name]
        {
            get 
            { 
                var attr = GetByName(name);
                if (attr == null)
                {
                    attr = new ElementAttribute { Name = name };
                    Add(attr);
                }
                return attr;
            }
            set { Add(value); }
        }

        /// <summary>
        /// Unlike Insert, a name match keeps the stored object and copies only Value into it; the
        /// passed item is dropped.
        /// </summary>
        public void Add(ElementAttribute item)
        {
            var attr = GetByName(item.Name);
            if (attr != null)
            {
                attr.Value = item.Value;
            }
            else
            {
                items.Add(item);
            }
        }

        public void Clear()
        {
            while (Count > 0)
            {
                RemoveAt(0);
            }
        }

        /// <summary>
        /// Compares attribute objects with the list's default equality, not by name as
        /// Contains(string) does.
        /// </summary>
        public bool Contains(ElementAttribute item)
        {
            return items.Contains(item);
        }

        public void CopyTo(ElementAttribute[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ElementAttribute item)
        {
            return items.Remove(item);
        }

        public IEnumerator<ElementAttribute> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}

/*
 * Named appearance values for an element, and a collection of them keyed by name compared
 * case-insensitively. Add, SetValue, Insert and the string indexer all look the name up first. Add
 * and SetValue overwrite the value of an existing entry. Insert removes the old entry before
 * placing the new one. Reading the string indexer creates and stores an empty entry for a missing
 * name, so a read can change the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    public class Appearance
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public bool Important { get; set; } 

        /// <summary>
        /// Formats as Name(Value), for example "Color(Red)", or returns just the name when Value is
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (Value != null)
            {
                return String.Format("{0}({1})", this.Name, Value);
            }
            else
            {
                return this.Name;
            }
        }

        /// <summary>
        /// The hash depends only on Name, which must be non-null here. Equals is not overridden, so
        /// list lookups by instance still use reference equality.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    public class AppearanceCollection : IList<Appearance>
    {
        private IElement owner;
        private List<Appearance> items;

        public AppearanceCollection(IElement owner)
        {
            this.owner = owner;
            items = new List<Appearance>();
        }

        public IElement Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Linear search matching names under the invariant culture, ignoring case. Every stored
        /// item's Name must be non-null. Returns null when nothing matches.
        /// </summary>
        public Appearance GetByName(string name)
        {
            foreach (Appearance item in items)
            {
                if (item.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    return item;
            }

            return null;
        }

        public bool Contains(string name)
        {
            return GetByName(name) != null;
        }

        /// <summary>
        /// Updates the existing entry in place when the name is present, keeping its Important
        /// flag; otherwise appends a new entry.
        /// </summary>
        public void SetValue(string name, object value)
        {
            Appearance app = GetByName(name);
            if (app != null)
                app.Value = value;
            else
                items.Add(new Appearance
                {
                    Name = name,
                    Value = value
                });
        }

        /// <summary>
        /// Removes the entry found by name and returns false when none exists.
        /// </summary>
        public bool Remove(string name)
        {
            Appearance app = GetByName(name);
            return (app != null) && Remove(app);
        }

        #region IList<T> Members

        public int IndexOf(Appearance item)
        {
            return items.IndexOf(item);
        }

        /// <summary>
        /// Removes any entry with the same name first, so the index applies to the list after that
        /// removal. For example, with [A,B,C], inserting a new B at 2 yields [A,C,B].
        /// </summary>
        public void Insert(int index, Appearance item)
        {
            Appearance old = GetByName(item.Name);
            if (old != null)
                this.Remove(old);
            items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public Appearance this[int index]
        {
            get
            {
                return items[index];
            }
            // Replaces by position and does not look at names, unlike Add and Insert.
            set
            {
                items[index] = value;
            }
        }

        public Appearance this[string name]
        {
            // Reading a missing name adds an entry with a null Value and returns it, so lookups
            // through this indexer grow the collection.
            get
            {
                Appearance found = GetByName(name);
                if (found == null)
                {
                    found = new Appearance { Name = name };
                    Add(found);
                }
                return found;
            }
            // Setting ignores the indexer key and merges through Add using value.Name. For
            // example, this["a"] = new Appearance { Name = "b" } writes entry b.
            set
            {
                Add(value);
            }
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// When the name already exists, only Value is copied onto the old entry. The passed
        /// instance is not stored, and its Important flag is not kept.
        /// </summary>
        public void Add(Appearance item)
        {
            Appearance old = GetByName(item.Name);
            if (old != null)
            {
                old.Value = item.Value;
            }
            else
                items.Add(item);
        }

        /// <summary>
        /// Removes from the front, one entry at a time through RemoveAt, until Count reaches zero.
        /// </summary>
        public void Clear()
        {
            while (Count > 0)
                RemoveAt(0);
        }

        /// <summary>
        /// Compares by reference, because Appearance does not override Equals, so a different
        /// instance with the same name is not found.
        /// </summary>
        public bool Contains(Appearance item)
        {
            return items.Contains(item);
        }

        public void CopyTo(Appearance[] array, int arrayIndex)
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

        public bool Remove(Appearance item)
        {
            return items.Remove(item);
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<Appearance> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion
    }
}

/*
 * Declares three methods, each taking a WPF resource dictionary and an identifier object, for
 * style, theme color and view.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace AlvaVio.Library.Templates_Styles
{
    [Serializable]
    public class PropertiesTreeItem
    {
        public List<PropertiesTreeItem> _children;

        public string Name { get; set; }
        public string PropertyName { get; set; }
        public bool Selected { get; set; }
        public List<PropertiesTreeItem> Children
        {
            get
            {
                if (_children == null)
                {
                    return null;
                }
                // Each read builds a new sorted list, so adding to the result leaves _children
                // unchanged and its insertion order intact.
                return new List<PropertiesTreeItem>(_children.OrderBy(c => c.Name));
            }
            set { _children = value; }
        }

        public void SetChildren(List<PropertiesTreeItem> list)
        {
            _children = list;
        }
        public void AddChildren(PropertiesTreeItem item)
        {
            // Creates the list when none has been set, because neither constructor creates _children.
            if (_children == null)
            {
                _children = new List<PropertiesTreeItem>();
            }
            _children.Add(item);
        }

        public PropertiesTreeItem(string name, string propertyName)
        {
            Name = name;
            PropertyName = propertyName;
            // Only this constructor starts a node selected; the parameterless one leaves Selected
            // false.
            Selected = true;
        }
        public PropertiesTreeItem()
        {}
    }
}

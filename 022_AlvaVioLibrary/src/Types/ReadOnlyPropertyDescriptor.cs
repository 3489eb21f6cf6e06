/*
 * Property descriptor that always returns a fixed value under one category and ignores writes.
 */
using System;
using System.ComponentModel;

namespace AlvaVio.Library.Types
{
    public class ReadOnlyPropertyDescriptor : BasePropertyDescriptor
    {
        private object _value;

        public ReadOnlyPropertyDescriptor(object value, string name, string category, string displayName = null)
            : base(null, name, value.GetType(), new Attribute[] { new CategoryAttribute(category) }, displayName)
        {
            _value = value;
        }

        public override object GetValue(object component)
        {
            return _value;
        }

        /// <summary>
        /// Writes are silently dropped; IsReadOnly already tells callers not to edit.
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

    }
}

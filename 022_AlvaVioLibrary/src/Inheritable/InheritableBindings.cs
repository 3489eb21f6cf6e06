using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace AlvaVio.Library.Inheritable
{
    public delegate void SetValueDelegate(Control control, object value);

    public delegate object GetValueDelegate(Control control);

    /// <summary>
    /// Links controls of a form to Inheritable&lt;T&gt; properties of its owner (by property
    /// name): ReadValues shows the values, a change in a control (or WriteValues) stores the
    /// control's value as the property's own (not inherited) value.
    /// </summary>
    public class InheritableBindings
    {
        private class Binding
        {
            public Control Control;
            public string OwnerProperty;
            public SetValueDelegate SetValue;
            public GetValueDelegate GetValue;
        }

        private readonly object _owner;
        private readonly List<Binding> _bindings = new List<Binding>();
        private bool _reading;

        public InheritableBindings(object owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Binds the control's property controlProperty; the control's
        /// "controlProperty + Changed" event (CheckedChanged, TextChanged) stores its value.
        /// </summary>
        public void AddBinding(Control control, string controlProperty, string ownerProperty)
        {
            var property = TypeDescriptor.GetProperties(control)[controlProperty];
            Add(control, controlProperty + "Changed", ownerProperty,
                (c, value) => property.SetValue(c, ConvertValue(value, property.PropertyType)),
                c => property.GetValue(c));
        }

        public void AddWithCustomBinding(Control control, string eventName, string ownerProperty,
            SetValueDelegate setValue, GetValueDelegate getValue)
        {
            Add(control, eventName, ownerProperty, setValue, getValue);
        }

        private void Add(Control control, string eventName, string ownerProperty, SetValueDelegate setValue, GetValueDelegate getValue)
        {
            var binding = new Binding { Control = control, OwnerProperty = ownerProperty, SetValue = setValue, GetValue = getValue };
            _bindings.Add(binding);
            var changed = TypeDescriptor.GetEvents(control)[eventName];
            if (changed != null)
                changed.AddEventHandler(control, new EventHandler((sender, e) =>
                {
                    if (!_reading)
                        Write(binding);
                }));
        }

        private Inheritable GetInheritable(Binding binding)
        {
            return (Inheritable) TypeDescriptor.GetProperties(_owner)[binding.OwnerProperty].GetValue(_owner);
        }

        /// <summary>
        /// Shows the current values in the controls.
        /// </summary>
        public void ReadValues()
        {
            _reading = true;
            try
            {
                foreach (var binding in _bindings)
                {
                    var inheritable = GetInheritable(binding);
                    if (inheritable != null && inheritable.ObjectValue != null)
                        binding.SetValue(binding.Control, inheritable.ObjectValue);
                }
            }
            finally
            {
                _reading = false;
            }
        }

        /// <summary>
        /// Stores the values of all controls.
        /// </summary>
        public void WriteValues()
        {
            foreach (var binding in _bindings)
                Write(binding);
        }

        /// <summary>
        /// Returns every bound value to its inherited (parent) value and shows it.
        /// </summary>
        public void RestoreDefaults()
        {
            foreach (var binding in _bindings)
            {
                var inheritable = GetInheritable(binding);
                if (inheritable != null)
                    inheritable.RestoreDefaults();
            }
            ReadValues();
        }

        private void Write(Binding binding)
        {
            var inheritable = GetInheritable(binding);
            if (inheritable == null)
                return;
            var value = binding.GetValue(binding.Control);
            if (value == null)
                return;
            try
            {
                inheritable.ObjectValue = ConvertValue(value, inheritable.Type);
            }
            catch (Exception)
            {
                // Text that is not (yet) a value of the property's type is not stored.
            }
        }

        /// <summary>
        /// Text is read in the current culture (as the user typed it), other values are converted
        /// by ConversionUtils.
        /// </summary>
        private static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (value is string)
                return TypeDescriptor.GetConverter(type).ConvertFrom(null, CultureInfo.CurrentCulture, value);
            if (type == typeof(string))
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            return ConversionUtils.Convert(value, type);
        }
    }
}

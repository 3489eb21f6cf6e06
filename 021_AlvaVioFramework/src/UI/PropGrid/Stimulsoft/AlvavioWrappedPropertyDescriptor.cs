/*
 * A property descriptor that wraps another descriptor and presents its value as an
 * AlvavioWrappedPropertyValue, reporting that type as PropertyType. GetValue builds the wrapper
 * once from the underlying value and returns that same instance on later calls. SetValue and
 * BaseSetValue unwrap it and write the inner value through the base descriptor. It also adds a
 * category attribute and exposes an IsExpanded flag with change notification.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection.Emit;
using Alvavio.PropertyGrid.Props;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.PropGrid.Stimulsoft
{
    public class AlvavioWrappedPropertyDescriptor : WrappedPropertyDescriptor, INotifyPropertyChanged
    {
        private bool _isExpanded;
        private AlvavioWrappedPropertyValue _wrap;

        public AlvavioWrappedPropertyDescriptor(PropertyDescriptor pd)
            : base(pd, pd.Name, CreateAttributes(pd))
        {
        }

        /// <summary>
        /// Copies every attribute of the source descriptor and appends an
        /// AlvavioPropertyGridCategoryAttribute built from its Category.
        /// </summary>
        private static Attribute[] CreateAttributes(PropertyDescriptor pd)
        {
            var attrs = pd.Attributes.Cast<Attribute>().ToList();
            attrs.Add(new AlvavioPropertyGridCategoryAttribute(pd.Category));
            return attrs.ToArray();
        }

        public bool IsEditingEnabled
        {
            get { return !IsReadOnly; }
        }

        public AlvavioWrappedPropertyValue Wrap
        {
            get { return _wrap; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// The wrapper is cached with the component passed on the first call. Later calls return it
        /// whatever component they pass, so one descriptor instance serves one component.
        /// </summary>
        public override object GetValue(object component)
        {
            if (_wrap == null)
            {
                _wrap = new AlvavioWrappedPropertyValue(this, component, BaseGetValue(component));
            }

            return _wrap;
        }

        public object BaseGetValue(object component)
        {
            return base.GetValue(component);
        }

        /// <summary>
        /// Passing a value of any other type makes the cast throw InvalidCastException.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            // Expects a AlvavioWrappedPropertyValue and stores only its inner Value.
            base.SetValue(component, ((AlvavioWrappedPropertyValue) value).Value);
        }

        /// <summary>
        /// The reset goes through the base descriptor first. If a wrapper has already been created,
        /// it then gets NotifyIsOverriden. No wrapper is created here.
        /// </summary>
        public override void ResetValue(object component)
        {
            base.ResetValue(component);
            if (_wrap != null)
            {
                _wrap.NotifyIsOverriden();
            }
        }

        /// <summary>
        /// Writes to the component held by the wrapper, not to one chosen by the caller.
        /// </summary>
        public void BaseSetValue(AlvavioWrappedPropertyValue val)
        {
            base.SetValue(val.Component, val.Value);
        }

        /// <summary>
        /// Consumers of this descriptor see the wrapper type. GetBaseType returns the underlying
        /// property's real type.
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof(AlvavioWrappedPropertyValue); }
        }

        public Type GetBaseType()
        {
            return base.PropertyType;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}

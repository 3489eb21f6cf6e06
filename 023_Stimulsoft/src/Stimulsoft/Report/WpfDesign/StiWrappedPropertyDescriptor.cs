using System;
using System.ComponentModel;
using AlvaVio.Library.Property;

namespace Stimulsoft.Report.WpfDesign
{
    /// <summary>
    /// Descriptor that hands the Stimulsoft-style grid a WrappedStiValue in place of the property's
    /// value; the wrapper is made at the first read and kept.
    /// </summary>
    public class StiWrappedPropertyDescriptor : WrappedPropertyDescriptor
    {
        private WrappedStiValue _wrap;

        public StiWrappedPropertyDescriptor(PropertyDescriptor pd)
            : base(pd, pd.Name, CreateAttributes(pd))
        {
        }

        private static Attribute[] CreateAttributes(PropertyDescriptor pd)
        {
            var attrs = new Attribute[pd.Attributes.Count];
            pd.Attributes.CopyTo(attrs, 0);
            return attrs;
        }

        public WrappedStiValue Wrap
        {
            get { return _wrap; }
        }

        public override object GetValue(object component)
        {
            if (_wrap == null)
            {
                _wrap = new WrappedStiValue(this, component, base.GetValue(component));
            }
            return _wrap;
        }

        /// <summary>
        /// Takes a WrappedStiValue and stores its inner value.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            base.SetValue(component, ((WrappedStiValue)value).Value);
        }

        public override void ResetValue(object component)
        {
            base.ResetValue(component);
            if (_wrap != null)
            {
                _wrap.NotifyIsOverriden();
            }
        }

        public override Type PropertyType
        {
            get { return typeof(WrappedStiValue); }
        }

        public Type GetBaseType()
        {
            return base.PropertyType;
        }
    }
}

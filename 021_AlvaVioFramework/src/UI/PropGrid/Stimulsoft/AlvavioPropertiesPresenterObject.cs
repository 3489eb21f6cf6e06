using System;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Library;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.PropGrid.Stimulsoft
{
    /// <summary>
    /// A selected item's PropertiesPresenterObject as the property panel hands it to its grid: each
    /// property of the presenter comes wrapped for the grid (AlvavioWrappedPropertyDescriptor) over
    /// a descriptor that reads and writes it on the object that owns it.
    /// </summary>
    public class AlvavioPropertiesPresenterObject : CustomTypeDescriptorBase
    {
        public AlvavioPropertiesPresenterObject(object propertiesObject)
        {
            PropertiesObject = (PropertiesPresenterObject)propertiesObject;
        }

        public PropertiesPresenterObject PropertiesObject { get; }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(PropertiesObject.GetProperties(attributes).Cast<PropertyDescriptor>()
                .Select(pd => (PropertyDescriptor)new AlvavioWrappedPropertyDescriptor(new OwnedPropertyDescriptor(pd, PropertiesObject.GetPropertyOwner(pd))))
                .ToArray());
        }

        /// <summary>
        /// The grid's descriptor lives on the object of the provider that gives its property.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return ((OwnedPropertyDescriptor)((WrappedPropertyDescriptor)pd).PropDesc).Owner;
        }

        /// <summary>
        /// The presenter's property on its provider's object, which routes it on (a related item's
        /// row to that item).
        /// </summary>
        private class OwnedPropertyDescriptor : WrappedPropertyDescriptor
        {
            public readonly object Owner;

            public OwnedPropertyDescriptor(PropertyDescriptor pd, object owner)
                : base(pd, pd.Name, pd.Attributes.Cast<Attribute>().ToArray())
            {
                Owner = owner;
            }

            private object Target
            {
                get { return (Owner as ICustomTypeDescriptor)?.GetPropertyOwner(this) ?? Owner; }
            }

            public override bool CanResetValue(object component) { return base.CanResetValue(Target); }
            public override object GetValue(object component) { return base.GetValue(Target); }
            public override void ResetValue(object component) { base.ResetValue(Target); }
            public override void SetValue(object component, object value) { base.SetValue(Target, value); }
            public override bool ShouldSerializeValue(object component) { return base.ShouldSerializeValue(Target); }
        }
    }
}

using System;
using System.ComponentModel;
using Alvavio.PropertyGrid.Props;

namespace Stimulsoft.Base.Localization
{
    /// <summary>
    /// Descriptor of a property grid row: wraps the component's descriptor, which a merge may swap,
    /// and shows its localized name unless the grid is set to code names.
    /// </summary>
    public class StiPropertyDescriptor : PropertyDescriptor
    {
        #region Properties
        private PropertyDescriptor propertyDescriptor;
        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return propertyDescriptor;
            }
            set
            {
                propertyDescriptor = value;
            }
        }

        private readonly bool isEvent;
        public bool IsEvent
        {
            get
            {
                return isEvent;
            }
        }

        public string LocalizedName
        {
            get
            {
                return propertyDescriptor.DisplayName;
            }
        }

        public string OriginalCategory
        {
            get
            {
                return propertyDescriptor.Category;
            }
        }
        #endregion

        #region ProcessDescription
        public static event StiProcessDescriptionEventHandler ProcessDescription;

        public static void InvokeProcessDescription(object sender, StiProcessDescriptionEventArgs e)
        {
            if (ProcessDescription != null) ProcessDescription(sender, e);
        }
        #endregion

        #region PropertyDescriptor
        public override string DisplayName
        {
            get
            {
                return Stimulsoft.Report.StiOptions.Designer.PropertyGrid.Localizable ? LocalizedName : Name;
            }
        }

        public override string Category
        {
            get
            {
                return propertyDescriptor.Category;
            }
        }

        public override string Description
        {
            get
            {
                return propertyDescriptor.Description;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                return propertyDescriptor.IsBrowsable;
            }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                return propertyDescriptor.Attributes;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                return propertyDescriptor.Converter;
            }
        }

        public override Type ComponentType
        {
            get
            {
                return propertyDescriptor.ComponentType;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return propertyDescriptor.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return propertyDescriptor.PropertyType;
            }
        }

        public override bool CanResetValue(object component)
        {
            return propertyDescriptor.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return propertyDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            propertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            propertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return propertyDescriptor.ShouldSerializeValue(component);
        }

        public override object GetEditor(Type editorBaseType)
        {
            return propertyDescriptor.GetEditor(editorBaseType);
        }
        #endregion

        public StiPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : this(propertyDescriptor, false)
        {
        }

        public StiPropertyDescriptor(PropertyDescriptor propertyDescriptor, bool isEvent)
            : base(propertyDescriptor)
        {
            this.propertyDescriptor = propertyDescriptor;
            this.isEvent = isEvent;
        }
    }
}

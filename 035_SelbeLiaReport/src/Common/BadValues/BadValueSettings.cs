/*
 * Holds the per-column settings for bad values: whether they are ignored, the quality the result
 * is given, and the integration mode. The Stimulsoft attributes serialize the settings and order
 * them in the property grid. ICustomTypeDescriptor lets the grid's property list pass through
 * BrowsablePropertyAttribute.FilterProperties. The runtime flag IsShowIntegrationMode is the one
 * named on IntegrationMode's BrowsableProperty attribute. The static presets each return a fresh
 * instance.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using FB;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Serializing;

namespace SelbeLia.Report.Common.BadValues
{
    [TypeConverter(typeof(BadValueSettingsConverter))]
    [StiSerializable(StiSerializationVisibility.Class)]
    public class BadValueSettings : ICustomTypeDescriptor
    {
        #region Properties

        [DisplayName("Игнорировать значения")]
        [StiOrder(1)]
        [StiSerializable]
        public bool IgnoreValues { get; set; } = true; 

        [BrowsableProperty("IsShowIntegrationMode")]
        [DisplayName("Режим интегрирования")]
        [StiOrder(1)]
        [StiSerializable]
        [TypeConverter(typeof(StiEnumConverter))]
        public IntegrationModeType IntegrationMode { get; set; } = IntegrationModeType.All; 
        #endregion
        /// <summary>
        /// The parameterless constructor keeps the initializers: IgnoreValues true, IntegrationMode
        /// All, and ResultQuality Good, because Good is 0 and so is the enum's default.
        /// </summary>
        public BadValueSettings() { }

        public BadValueSettings(bool ignoreValues, QualityType resultQuality, IntegrationModeType integrationMode)
        {
            IgnoreValues = ignoreValues;
            ResultQuality = resultQuality;
            IntegrationMode = integrationMode;
        }

        [DisplayName("Признак результата")]
        [StiOrder(2)]
        [StiSerializable]
        [TypeConverter(typeof(StiEnumConverter))]
        public QualityType ResultQuality { get; set; }
        
        #region Runtime
        
        /// <summary>
        /// This flag has no StiSerializable attribute, so it is not saved with the report and must
        /// be set at runtime by the owning object.
        /// </summary>
        [Browsable(false)]
        public bool IsShowIntegrationMode
        {
            get; set;
        }

        /// <summary>
        /// Each preset getter builds a new object. A caller that edits a returned preset therefore
        /// changes only its own copy.
        /// </summary>
        public static BadValueSettings Stop
        {
            get { return new BadValueSettings(true, QualityType.Good, IntegrationModeType.All); }
        }

        public static BadValueSettings Bad
        {
            get { return new BadValueSettings(true, QualityType.Uncertain, IntegrationModeType.All); }
        }

        public static BadValueSettings Uncertain
        {
            get { return new BadValueSettings(true, QualityType.Uncertain, IntegrationModeType.All); }
        }
        #endregion
        #region ICustomTypeDescriptor implementation
		public virtual AttributeCollection GetAttributes()
		{
		    return TypeDescriptor.GetAttributes(this, true);
		}

		public virtual string GetClassName()
		{
		    return TypeDescriptor.GetClassName(this, true);
		}

		public virtual string GetComponentName()
		{
		    return TypeDescriptor.GetComponentName(this, true);
		}

		public virtual TypeConverter GetConverter()
		{
		    return TypeDescriptor.GetConverter(this, true);
		}

		public virtual EventDescriptor GetDefaultEvent()
		{
		    return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public virtual PropertyDescriptor GetDefaultProperty()
		{
		    return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public virtual object GetEditor(Type editorBaseType)
		{
		    return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

        	public virtual EventDescriptorCollection GetEvents()
		{
		    return TypeDescriptor.GetEvents(this, true);
		}

		public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
		    return TypeDescriptor.GetEvents(this, attributes, true);
		}

		/// <summary>
		/// Passes null attributes so that this overload also goes through the filtering overload
		/// below.
		/// </summary>
		public virtual PropertyDescriptorCollection GetProperties()
		{
		    return GetProperties(null);
		}
   		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
            // Collects the reflected properties of this instance, then hands them with this object
            // to FilterProperties, which decides the list the grid shows.
            return BrowsablePropertyAttribute.FilterProperties(TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>().ToArray(), this);
		}

		/// <summary>
		/// Returns this, so property descriptors read and write values on this settings object
		/// itself.
		/// </summary>
		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
        #endregion
    }
}

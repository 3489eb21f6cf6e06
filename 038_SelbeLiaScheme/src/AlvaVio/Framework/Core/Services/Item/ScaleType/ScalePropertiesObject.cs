namespace AlvaVio.Framework.Core.Services.Item.ScaleType
{
    using global::System;
    using global::System.ComponentModel;
    using AlvaVio.Library;

    /// <summary>
    /// Shows the scale entry of a ScaleTypeService as an expandable node in the property grid.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ScalePropertiesObject : CustomTypeDescriptorBase
    {
        private readonly ScaleTypeService _service;

        public ScalePropertiesObject(ScaleTypeService service)
        {
            _service = service;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(new PropertyDescriptor[] { new ScalePropertyDescriptor(_service) });
        }
    }
}

namespace AlvaVio.Framework.Core.Services.Item.ScaleType
{
    using global::System;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Library;
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Grid entry for the item's scale type (the HasScale link target); reset removes the link.
    /// </summary>
    public class ScalePropertyDescriptor : BasePropertyDescriptor
    {
        private readonly ScaleTypeService _service;

        public ScalePropertyDescriptor(ScaleTypeService service)
            : base(typeof(ScalePropertiesObject), "Scale", typeof(ItemInstance), new Attribute[0],
                   Resources.ScalePropertyDescriptor_ScalePropertyDescriptor_Шкала)
        {
            _service = service;
        }

        public override object GetValue(object component)
        {
            return _service.ScaleType;
        }

        public override void SetValue(object component, object value)
        {
            _service.ScaleType = value as ItemInstance;
        }

        public override bool CanResetValue(object component)
        {
            return _service.ScaleType != null;
        }

        public override void ResetValue(object component)
        {
            _service.ScaleType = null;
        }
    }
}

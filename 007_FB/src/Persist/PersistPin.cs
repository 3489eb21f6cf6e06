using System;
using System.Xml.Serialization;
using SelbeLia.Hlp;

namespace FB.Persist
{
    /// <summary>
    /// Хранимое описание входа ФБ.
    /// </summary>
    [Serializable]
    public class PersistPin : PersistItemBase
    {
        /// <summary> Значение по умолчанию в строковом виде </summary>
        [XmlAttribute("Value")]
        public string SerializedDefaultValue;

        /// <summary> Направление создаваемого пина </summary>
        protected virtual PinType PinType
        {
            get { return PinType.Pin; }
        }

        protected override ItemDef NewItem(FBDesignBase fb)
        {
            return new PinDef();
        }

        public override ItemDef CreateItem(FBDesignBase fb)
        {
            var pin = (PinDef)base.CreateItem(fb);
            pin.Type = PinType;
            // ValueType property-driven items resolve their type from the FB, which is not reached yet
            if (!string.IsNullOrEmpty(SerializedDefaultValue) && TypeProperty == null)
                pin.DefaultValue = PersistenceUtils.ConvertPersistValue(SerializedDefaultValue, pin.ValueType);
            return pin;
        }
    }

    /// <summary>
    /// Хранимое описание выхода ФБ.
    /// </summary>
    [Serializable]
    public class PersistPout : PersistPin
    {
        protected override PinType PinType
        {
            get { return PinType.Pout; }
        }
    }
}

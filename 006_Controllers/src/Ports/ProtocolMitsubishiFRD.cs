/*
 * Protocol settings with one checksum switch. When UseChecksum is true, ConfigFlags ORs
 * UseChecksum into the base flags, so it reaches the flag byte written by WriteBinaryConfig. The
 * parameterless constructor passes a null protocol and leaves the driver ID at 0.
 */
using System;
using System.ComponentModel;
using FB.TreeStruct;
using AlvaVio.Library;

namespace Controllers.Ports
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ProtocolMitsubishiFRD : ProtocolInstance
    {
        public ProtocolMitsubishiFRD()
            : base(null)
        {}

        public ProtocolMitsubishiFRD(Protocol protocol)
            : base(protocol)
        {}

        [DisplayName("Контрольная сумма")]
        public bool UseChecksum 
        {
            get { return _useChecksum; }
            set { _useChecksum = value; }
        }

        public override ConfigFlags ConfigFlags
        {
            get
            {
                ConfigFlags result = base.ConfigFlags;

                if (_useChecksum)
                    result |= ConfigFlags.UseChecksum;

                return (result);
            }
        }

        private bool _useChecksum;
    }
}

/*
 * Protocol settings with a checksum switch and a timeout value. When UseChecksum is true,
 * ConfigFlags adds UseChecksum to the base flags, so the flag byte written by WriteBinaryConfig
 * carries it. The parameterless constructor passes a null protocol, which leaves DriverID at 0
 * unless it is restored or set through Protocol.
 */
using System;
using System.ComponentModel;
using FB.TreeStruct;
using AlvaVio.Library;

namespace Controllers.Ports
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ProtocolADAM : ProtocolInstance
    {
        public ProtocolADAM()
            : base(null)
        { }

        public ProtocolADAM(Protocol protocol)
            : base(protocol)
        { }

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

        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        private bool _useChecksum;
        private int _timeout;
    }
}

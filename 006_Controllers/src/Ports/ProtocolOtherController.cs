/*
 * Protocol settings that add a polling period in milliseconds, starting at 1000; the flags and
 * binary output are the base ones, unchanged.
 */
using System;
using System.ComponentModel;
using FB.TreeStruct;
using AlvaVio.Library;

namespace Controllers.Ports
{
    [Serializable]
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ProtocolOtherController : ProtocolInstance
    {
        public ProtocolOtherController()
            : base(null)
        { }

        public ProtocolOtherController(Protocol protocol)
            : base(protocol)
        { }

        [DisplayName("Период опроса (мс)")]
        public int Period
        {
            get { return _period; }
            set { _period = value; }
        }

        int _period = 1000;
    }
}

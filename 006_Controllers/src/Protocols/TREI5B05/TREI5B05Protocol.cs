/*
 * A serializable TREI5B05 protocol instance that offers one custom action in its list. The
 * parameterless constructor passes a null protocol to the base, and DoCustomAction returns null
 * for any action.
 */
using System;
using AlvaVio.Library;
using Controllers.Ports;

namespace Controllers.Protocols.TREI5B05
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(PropDispNameTypeConverter))]
    public class TREI5B05Protocol : ProtocolInstance
	{
        public TREI5B05Protocol()
            : base(null)
        {
        }

		public TREI5B05Protocol(Ports.Protocol protocol) : base(protocol)
		{
		}

        public override string[] GetCustomActionsList()
        {
            return new string[] {"Импортировать..."};
        }

        public override object DoCustomAction(string action)
        {
            return null;
        }
    }
}

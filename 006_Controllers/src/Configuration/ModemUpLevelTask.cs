/*
 * Task that writes a modem connection record: the port instance's own binary config, followed by
 * modem settings and callback phone numbers. It never reports itself empty, so it is kept even
 * without items. Its body fully replaces the base pin and item layout.
 */
using System;
using System.IO;
using System.Linq;
using Controllers.Ports;
using AlvaVio.Library;
using Controllers.Protocols.ModbusMaster;
using Controllers.Modem;
using FB.TreeStruct;

namespace Controllers.Configuration
{
    public class ModemUpLevelTask: TaskConfig
    {
        RSInstance _instance;

        public ModemUpLevelTask()
        {
        }

        public ModemUpLevelTask(ControllerConfig config, RSInstance instance):base (config)
        {
            TaskType = TaskTypes.ModemUpLevelConnection;
            _instance = instance;
        }

        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        ControllerModemInterface Interface
        {
            get
            {
                // Throws InvalidCastException if the instance's interface is not a
                // ControllerModemInterface.
                return (ControllerModemInterface)_instance.Interface;
            }
        }

        ProtocolModemUpLevel Protocol
        {
            get
            {
                return _instance.CurrentProtocol as ProtocolModemUpLevel;
            }
        }

        public override void WriteTaskBody(System.IO.BinaryWriter w)
        {
            _instance.WriteBinaryConfig(w);
            w.Write((int)0);
            w.Write(ConversionUtils.GetASCIIString(Interface.InitString, 48));
            // Without a protocol, a single empty number is used. The first number goes into a
            // fixed 16-byte field and the rest follow at the end, preceded by their count; size
            // grows by 16 per extra number. Three numbers give 2 extras and a size of 8 + 32 = 40.
            string[] phoneNumbers = (Protocol != null) ? Protocol.CallbackModemPhoneNumbers : (new string[] { "" });
            string phoneNumber = CollectionUtils.GetFirstElem(phoneNumbers);
            w.Write(ConversionUtils.GetASCIIString(phoneNumber, 16));
            w.Write((Protocol != null) ? Protocol.NumberOfRecalls : (ushort)0);
            w.Write(Interface.Password);
            w.Write((int)0);
            w.Write((byte)1);
            w.Write((short)0);
            int size = 8 + 16 * Math.Max(0, phoneNumbers.Length - 1);
            w.Write((short)size);
            w.Write((Protocol != null) ? Protocol.CallbackAttemptRepeatPeriod : 0);
            w.Write(Math.Max(0, phoneNumbers.Length - 1));
            for (int i = 1; i < phoneNumbers.Length; ++i)
            {
                w.Write(ConversionUtils.GetASCIIString(phoneNumbers[i], 16));
            }
        }
   }
}

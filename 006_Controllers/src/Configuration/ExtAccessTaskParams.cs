/*
 * Holds one external-access record. It keeps the server object's ID and name, the input and output
 * pins bound to it with their in-item IDs, an optional link pin, the Modbus address and value
 * type, the IEC 104 address and a flag byte. EnableWrite and Historizing each map to one bit of
 * that byte, so setting one leaves the other intact.
 */
using System;
using Controllers.Protocols.ModbusMaster;

namespace Controllers.Configuration
{
    public class ExtAccessTaskParams
    {
        /// <summary>
        /// Stores a KindServPin value as an int; the task body writes it as a ushort.
        /// </summary>
        private int _kind;

        private int _extaccessid;
        /// <summary>
        /// Инициализация параметра к которому привязка
        /// </summary>
        private GlobalPinDef _linkglobalpin;

        /// <summary>
        /// Номер переменной контроллера(битовый карас конфигурации)
        /// </summary>
        private int _fidvis;

        private String _ident = "";

        /// <summary>
        /// Признак испосита
        /// </summary>
        private EAParamFlags _flags;

        /// <summary>
        /// Both in-item IDs start as PinIDInItem.Null until a pin is assigned.
        /// </summary>
        private SelbeLia.Hlp.PinIDInItem _idMSpout = SelbeLia.Hlp.PinIDInItem.Null;
        private SelbeLia.Hlp.PinIDInItem _idMSpin = SelbeLia.Hlp.PinIDInItem.Null;
        public SelbeLia.Hlp.PinIDInItem idMSpout
        {
            get { return _idMSpout; }
            set { _idMSpout = value; }
        }
        public SelbeLia.Hlp.PinIDInItem idMSpin
        {
            get { return _idMSpin; }
            set { _idMSpin = value; }
        }

        private GlobalPinDef _pin;
        private GlobalPinDef _pout;

        public GlobalPinDef pin
        {
            get { return _pin; }
            set { _pin = value; }
        }
        public GlobalPinDef pout
        {
            get { return _pout; }
            set { _pout = value; }
        }
            public int ExtAccessID
        {
            get { return _extaccessid; }
            set { _extaccessid = value; }
        }
        public GlobalPinDef LinkGlobalPin
        {
            get { return _linkglobalpin; }
            set { _linkglobalpin = value; }
        }
        public int fidvis
        {
            get { return _fidvis; }
            set { _fidvis = value; }
        }
        /// <summary>
        /// Тип сервисной переменной
        /// </summary>
        public int kind
        {
            get { return _kind; }
            set { _kind = value; }
        }
        /// <summary>
        /// О чем переменная
        /// </summary>
        public string ident
        {
            get { return _ident; }
            set { _ident = value; }
        }



        /// <summary>
        /// Written as the last 32-bit field of each body record and shown in the CSV export.
        /// </summary>
        public Int32 Iec104Address;
        
        public bool EnableWrite
        {
            get { return (_flags & EAParamFlags.EnableWrite) > 0; }
            set
            {
                // Clears the bit, then sets it again only when value is true; flags 3 with
                // EnableWrite set to false become 2.
                _flags = (_flags & ~EAParamFlags.EnableWrite) | (value ? EAParamFlags.EnableWrite : 0);
            }
        }


        public bool Historizing
        {
            get { return (_flags & EAParamFlags.Historizing) > 0; }
            set
            {
                _flags = (_flags & ~EAParamFlags.Historizing) | (value ? EAParamFlags.Historizing : 0);
            }
        }

        /// <summary>
        /// ExtAccessTask assigns this address, counting in bit cells for logical types and in
        /// holding registers otherwise.
        /// </summary>
        public UInt16 MBAddress { get; set; }

        public ModbusValueType MBType { get; set; }

        public EAParamFlags Flags
        {
            get => _flags;
            set => _flags = value;
        }

        [Flags]
        public enum EAParamFlags : byte
        {
            EnableWrite = 1,
            
            Historizing = 2
        }

        /// <summary>
        /// The implicit values 0 to 3 are the numbers written to the task body and stored in kind.
        /// </summary>
        public enum KindServPin
        {
            Web,
            ItemHistory,
            Alarm,
            Defaulte
        }
    }
}

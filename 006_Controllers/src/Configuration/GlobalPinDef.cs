/*
 * Describes one global variable of a controller configuration. It holds the pin's in-item
 * identifier, value type, name, initial value, quality, and redundancy and archive settings. Its
 * index in the global array comes from NewIndex once that is set, otherwise from the owning
 * ControllerConfig. GetAddressBytes encodes that index, or the pin's unique ID, in one of three
 * forms. Changing UseRedundant reports the value type and +1 or -1 to the configuration.
 */
using System;
using System.Xml.Serialization;
using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;

namespace Controllers.Configuration
{
    public class GlobalPinDef
    {
        private readonly ControllerConfig _config;
        private readonly PinIDInItem _idMS;
        public int OriginIndex;
        /// <summary>
        /// Значение ввода до первого исполнения контроллера
        /// </summary>
        private object _defaultValue;
        /// <summary>
        /// Путь к переменной задан вручную (не для входов/выходов/обратных вызовов)
        /// </summary>
        private bool _externalReference;
        private string _name;
        private Type _type;
        private bool _useRedundant;

        private bool _resendingPinInController = false;

        public readonly bool UseArchive;

        [XmlIgnore]
        public readonly ITreeObjectHlp TreeObject;

        /// <summary>
        /// A negative value means unassigned, and IdGlobal then asks the configuration.
        /// </summary>
        [XmlIgnore]
        public int NewIndex = -1;
        
        private bool _moduleFaultPin = false;

        private bool _writeArchiveToServer = false;

        public GlobalPinDef()
        {
        }

        public GlobalPinDef(ControllerConfig config, PinIDInItem idMS, Type type, 
            bool externalReference, string name, bool useRedundant, bool useArchive, ITreeObjectHlp treeObject, bool resendingPinInController)
        {
            _config = config;
            _idMS = idMS;
            _type = type;
            _externalReference = externalReference;
            _name = name;
            _useRedundant = useRedundant;
            UseArchive = useArchive;
            TreeObject = treeObject;

            _resendingPinInController = resendingPinInController;

            
            // Server archiving is enabled only for whole-object pins (ItemPinType None) when both
            // the caller and the tree object request archiving; it is fixed at construction.
            if (UseArchive && IdMS.ItemPinType == ItemPinType.None && TreeObject != null && TreeObject.DoArchiving) _writeArchiveToServer = true;
        }

        [XmlIgnore]
        public Type ValueType
        {
            get { return _type; }
        }

        public bool UseRedundant
        {
            get { return _useRedundant; }
            set
            {
                // Assigning the current value does nothing, so the configuration is notified once
                // per real change; without a configuration no notification is sent.
                if (_useRedundant == value)
                {
                    return;
                }
                _useRedundant = value;
                _config?.OnAddRemoveRedundantVars(ValueType, value ? +1 : -1);
            }
        }

        public PinIDInItem IdMS
        {
            get { return _idMS; }
            set { throw new NotSupportedException(); }
        }

        public int IdGlobal
        {
            // With no NewIndex and no configuration, as after the parameterless constructor,
            // dereferencing _config throws NullReferenceException.
            get { return NewIndex >= 0 ? NewIndex : _config.GetPinIndex(this); }
            set { throw new NotSupportedException(); }
        }

        [XmlElement("InitialValue")]
        public string _xmlInitialValue
        {
            // A null initial value serializes as an empty string; the setter throws.
            get { return _defaultValue == null ? "" : _defaultValue.ToString(); }
            set { throw new NotSupportedException(); }
        }

        [XmlIgnore]
        public object InitialValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public bool ExternalReference
        {
            get { return _externalReference; }
            set { throw new NotSupportedException(); }
        }

        public ushort Flags
        {
            // Type-dependent flags are combined with the fixed bits 0x0100 and 0x0020 when there
            // is no initial value, or with the quality bits when there is one.
            get { return (ushort)((int)ControllerConfig.GetFlagsForType(_type) | (_defaultValue == null ? 0x0100 | 0x0020 : (int)_quality)); }
            set { throw new NotSupportedException(); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool ResendingPinInController
        {
            get { return _resendingPinInController; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// True only for output pins of item-event objects.
        /// </summary>
        public bool IsEventPin { get { return (TreeObject != null) && TreeObject.ObjectType == EObjectType.clsDouItemEvent && IdMS.PinType == PinTypes.PT_POUT; } }

        [XmlIgnore]
        public bool ModuleFaultPin { get { return _moduleFaultPin; } set { _moduleFaultPin = value; } }

        public bool WriteArchiveToServer { get { return _writeArchiveToServer; } }

        public override string ToString()
        {
            // The name is left out when null; both forms read IdGlobal, so an index source must be
            // available.
            return _name != null ? String.Format("{0} (IdGlobal={1} Type={2})", _name, IdGlobal, IdMS.ItemPinType.ToString()) : String.Format("(IdGlobal={0} Type={1})", IdGlobal, IdMS.ItemPinType.ToString());
        }

        public byte[] GetAddressBytes(GlobalPinAddressType type)
        {
            switch (type)
            {
                case GlobalPinAddressType.Index:
                    // Index keeps only the low 16 bits of the index.
                    return BitConverter.GetBytes(unchecked((UInt16)this.IdGlobal));
                case GlobalPinAddressType.Index4:
                    // Writes all 32 bits in machine byte order; index 70000 stays 70000 here,
                    // while Index keeps only 4464.
                    return BitConverter.GetBytes(this.IdGlobal);
                case GlobalPinAddressType.UniqueId8:
                    // Ignores the global index and encodes the pin's unique ID.
                    return BitConverter.GetBytes(this.IdMS.UniqueId);
                default:
                    throw new ArgumentOutOfRangeException("GlobalPinAddressType", type, "Неверное задан тип адреса");
            }
        }

        public SelbeLia.Hlp.Pins.OpcQualityBits Quality { get { return _quality; } set { _quality = value; } }
        /// <summary>
        /// Defaults to Good and only affects Flags while an initial value is set.
        /// </summary>
        private OpcQualityBits _quality = OpcQualityBits.Good;
        public DateTime Time;
        public Int32 StatusCode;
    }
}

/*
 * Links one of this controller's pins (PinID) to a pin of another controller (SourcePinID) and
 * writes the link as a 16-byte record. The own global ID is looked up again in the owning
 * OtherControllerPins' Config on every read. The other controller's global pin is resolved lazily
 * through the OtherConfig getter and then cached. If the source pin is not found with its stated
 * direction, the opposite direction is tried, and SourcePinID is switched to the direction that
 * matched.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Controllers.ControllerTypes;

namespace Controllers.Configuration.OtherControllerConnections
{
    public class OtherControllerPin
    {
        public PinIDInItem PinID;
        private readonly OtherControllerPins _otherControllerPins;

        public PinIDInItem SourcePinID;

        public const int FieldSize = 16;

        public PinTypes OwnPinType;

        GlobalPinDef _otherGlobalPin;
        [XmlIgnore]
        public ItemInstance OtherPin;

        public OtherControllerPin()
        {
            // Throws, so instances come only from the full constructor.
            throw new NotSupportedException();
        }

        public OtherControllerPin(OtherControllerPins otherControllerPins, PinIDInItem PinID, PinIDInItem SourcePinID, PinTypes ownPinType = PinTypes.PT_PIN)
        {
            this._otherControllerPins = otherControllerPins;
            this.PinID = PinID;
            this.SourcePinID = SourcePinID;
            OwnPinType = ownPinType;
        }

        public GlobalPinDef GlobalPin
        {
            get
            {
                // Not cached. It throws instead of returning null, so IdGlobal and
                // WriteBinaryConfig stop on a pin that the node configuration does not contain.
                GlobalPinDef result = _otherControllerPins.Config.FindPinForMSId(PinID);
                if (result == null)
                    throw new InvalidOperationException($"Элемент {PinID.ToString(Project)} не найден в конфиграции узла");

                return result;
            }
        }

        private IProjectHlp Project => _otherControllerPins?.Config?.Project;

        internal void WriteBinaryConfig(BinaryWriter w)
        {
            // Layout: a size byte, a type byte, two zero bytes, the own global ID and the other
            // global ID (both truncated to 16 bits), then the source pin ID.
            w.Write((byte) OtherControllerPin.FieldSize);
            // The type byte is 1 for an input pin and 2 for any other pin type.
            if (OwnPinType == PinTypes.PT_PIN)
                w.Write((byte) 1);
            else
                w.Write((byte) 2);

            w.Write((ushort) 0);
            w.Write((ushort) this.IdGlobal);
            w.Write((ushort) OtherGlobalId);
            SourcePinID.WriteBinaryConfig(w);   
        }

        private void ResolveGlobalPin()
        {
            // OtherConfig must not be null. When the getter returns null, nothing is cached, so
            // the next read tries again.
            ControllerConfig otherConfig = _otherControllerPins.OtherConfig.Invoke();
            if (otherConfig == null)
                return;
            GlobalPinDef otherGlobalPin = otherConfig.FindPinForMSId(SourcePinID);
            // Рекомендуется искать переменную с другим направлением данных если с тем, что указан в SourcePinID не нашли 
            if (otherGlobalPin == null)
            {
                PinIDInItem sourcePinIdNew = SourcePinID;
                // Example: a source stated as PT_POUT that is not found is retried as PT_PIN. If
                // that succeeds, SourcePinID keeps PT_PIN, and later writes use the direction that
                // was found.
                sourcePinIdNew.PinType = sourcePinIdNew.PinType == PinTypes.PT_PIN ? PinTypes.PT_POUT : PinTypes.PT_PIN;
                otherGlobalPin = otherConfig.FindPinForMSId(sourcePinIdNew);
                if (otherGlobalPin != null)
                    SourcePinID = sourcePinIdNew;
            }

            _otherGlobalPin = otherGlobalPin;
        }

        public int OtherGlobalId
        {
            get
            {
                // A failed lookup leaves the cache null, so every read retries and returns 0 until
                // the other configuration contains the pin.
                if (_otherGlobalPin == null)
                    ResolveGlobalPin();
                return _otherGlobalPin?.IdGlobal ?? 0;
            }
            // The value is derived only, so the setter refuses assignment.
            set => throw new NotSupportedException();
        }

        public int IdGlobal
        {
            get => GlobalPin.IdGlobal;
            set => throw new NotSupportedException();
        }

        public override string ToString()
        {
            return string.Format("Pin={0} SourcePin={1} OwnPinType={2}", PinID.ToString(Project), SourcePinID.ToString(Project), OwnPinType);
        }
    }
}

/*
 * Describes the pins this controller exchanges with one other controller and writes that peer's
 * request descriptor into the binary configuration. The peer configuration is fetched lazily
 * through OtherConfig, by default from the peer host object's ProxyFB. WriteBinaryConfig first
 * calls AddIpAddresses, which fills the address list, timeout and address string from the peer's
 * upper-level Ethernet ports. It then writes a header, the addresses, the PT_PIN pins and finally
 * the PT_POUT pins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Network;
using SelbeLia.Hlp;
using Controllers.ControllerTypes;
using Controllers.Ports;
using JetBrains.Annotations;

namespace Controllers.Configuration.OtherControllerConnections
{
    public class OtherControllerPins
    {
        /// <summary>
        /// Position of this peer among the connections; TaskOtherControllerConnection sorts the
        /// connections by it.
        /// </summary>
        public readonly int Index;
        public readonly int _hostControllerID;

        [XmlIgnore] 
        public readonly ControllerConfig Config;
        [Flags]
        public enum OtherControllerFlags
        {
            RequestByID = 0x01,
        }

        private const int AddressStringLen = 200;

        public List<OtherControllerPin> Pins = new List<OtherControllerPin>();
        public int PinCountInRequest;
        public OtherControllerFlags Flags;

        private readonly ControllerHostObject _controllerOtherHostObject;
        private List<System.Net.IPAddress> IPAddresses = new List<System.Net.IPAddress>();
        /// <summary>
        /// Default that holds until AddIpAddresses overwrites it with the timeout of the last
        /// Ethernet port it visits.
        /// </summary>
        public int Timeout = 3000;
     
        [XmlIgnore]
        public Func<ControllerConfig> OtherConfig;

        public OtherControllerPins()
        {
            throw new NotSupportedException();
        }

        public OtherControllerPins([NotNull] ControllerConfig config, [NotNull] ControllerHostObject otherHostObject, int index, Func<ControllerConfig> otherConfigGetter = null)
        {
            _controllerOtherHostObject = otherHostObject;
            // The null-conditional chain gives a null config when the host object or its ProxyFB
            // is missing. ControllerAddress then reports 0, and AddIpAddresses throws.
            OtherConfig = otherConfigGetter ?? (() => OtherHostObject?.ProxyFB?.Config);
            Config = config;
            Index = index;
          
        }

        private int _controllerAddress;
        private string _ipAddressString;


        public int ControllerAddress
        {
            get
            {
                var conConfig = OtherConfig();
                return conConfig == null ? 0 : conConfig.EthAddress;
            }
        }

        private void AddIpAddresses(int controllerAddress)
        {
            var otherConfig = OtherConfig();
            if (otherConfig == null)
                throw new InvalidOperationException(string.Format("Конфигурация другого узла недоступна для опроса из {0}", this.Config.ControllerName));
            var otherController = otherConfig.Instance;

            var portInstances = otherController.FindRawPortsByDriverID(ProtocolDrivers.UpperLevel,
                typeof(EthernetInstance));

            if (portInstances.Count == 0)
                    throw new InvalidOperationException(string.Format("У другого узла {0} не выбран ни один из протоколов для опроса", otherController.Name));

            bool isLoopBackAddress = false;
            IPAddresses.Clear();
            _ipAddressString = null;
            foreach (EthernetInstance eth in portInstances)
            {
                Timeout = eth.Timeout;
                if (IPAddressHlp.IsLoopbackAddress(eth.MainIPAddress))
                    isLoopBackAddress = true;
                if (IPAddressHlp.IsNormalAddress(eth.MainIPAddress))
                    IPAddresses.Add(eth.MainIPAddress);
                // Each port adds its main and redundancy addresses to the address string.
                _ipAddressString = string.IsNullOrEmpty(_ipAddressString) ? eth.MainIPAddressString : _ipAddressString + "," + eth.MainIPAddressString;
                if (!string.IsNullOrEmpty(eth.RedundancyIpAddressString))
                {
                    if (IPAddressHlp.IsNormalAddress(eth.RedundancyIPAddress))
                        IPAddresses.Add(eth.RedundancyIPAddress);
                    _ipAddressString += "," + eth.RedundancyIpAddressString;
                }
            }
            // Raised only when a loopback main address was seen, no address string or list entry
            // resulted, and the peer's address equals this controller's own.
            if (isLoopBackAddress && string.IsNullOrEmpty(_ipAddressString) && IPAddresses.Count == 0)
                if (controllerAddress == Config.EthAddress)
                    throw new InvalidOperationException(string.Format("У другого узла {0} задан только адрес 127.0.0.1:{1}, возможна ошибка опроса из {2}", otherController.Name, controllerAddress, this.Config.ControllerName));
        }

        public ControllerHostObject OtherHostObject
        {
            get { return _controllerOtherHostObject; }
        }

        /// <summary>
        /// Adds the pin typed PT_PIN, so it lands in the first written group; the source pin is
        /// identified by its output id.
        /// </summary>
        public void AddOtherPin([NotNull] ITreePinHlp pin, [NotNull] ITreePinHlp sourcePin)
        {
            Pins.Add(new OtherControllerPin(this, pin.GetPinIDInItem(), sourcePin.GetPinIDInItemAsPout(), SelbeLiaLib.PinTypes.PT_PIN));
        }

        internal void AddOtherPin(
            AlvaVio.Framework.Core.DataModel.Instances.ItemInstance ownPin,
            AlvaVio.Framework.Core.DataModel.Instances.ItemInstance otherPin,
            SelbeLiaLib.PinTypes ownPinType,
            SelbeLiaLib.PinTypes otherPinType)
        {
            // Both ids use element 0 and the Input pin kind; ownPinType alone decides which
            // written group the pin joins.
            var ownPinId = new PinIDInItem((int)ownPin.Id, 0, ownPinType, ItemPinType.Input);
            var otherPinId = new PinIDInItem((int)otherPin.Id, 0, otherPinType, ItemPinType.Input);

            var oConPin = new OtherControllerPin(this, ownPinId, otherPinId, ownPinType)
            {
                OtherPin = otherPin
            };
            Pins.Add(oConPin);
        }

        internal void WriteBinaryConfig(BinaryWriter w)
        {
            var controllerAddress = ControllerAddress;

            AddIpAddresses(controllerAddress);

            var controller = OtherConfig().Instance;

            // Flags only gain RequestByID here and are never cleared, so the bit stays set on
            // later writes.
            if (controller.SaveParamsID)
                Flags |= OtherControllerFlags.RequestByID;

            var type = (ControllerType) controller.Type;
            // Capped at 250, which fits the single byte it is written as: a type allowing 400
            // parameters gives 250, and one allowing 100 gives 100.
            PinCountInRequest = Math.Min(250, type.EthernetMaxNumberOfParameters);

            // The first value grows by 16 per pin, so 3 pins give 288.
            w.Write((ushort) (240 + Pins.Count*16));
            w.Write((ushort) 238);

            int i = 0;
            foreach (var ip in IPAddresses)
            {
                w.Write(ip.GetAddressBytes());
                i++;
            }
            // The address area is a fixed 16 bytes with each address taking 4 bytes, so 2
            // addresses are followed by 8 zero bytes.
            w.Write(new byte[(16 - i*4)]);

            w.Write(controllerAddress);
            w.Write(Timeout);
            w.Write((byte) PinCountInRequest);
            w.Write((byte) Flags);


            var wPins = Pins.Where(pin => pin.OwnPinType == SelbeLiaLib.PinTypes.PT_PIN).ToArray();
            var rPins = Pins.Where(pin => pin.OwnPinType == SelbeLiaLib.PinTypes.PT_POUT).ToArray();
            w.Write(wPins.Length);
            w.Write(rPins.Length);
            // The joined address string is written as a field of AddressStringLen ASCII characters
            // built by ConversionUtils.GetASCIIString.
            w.Write(ConversionUtils.GetASCIIString(_ipAddressString, AddressStringLen));
            w.Write((ushort)Pins.Count);
            foreach (var pin in wPins)
            {
                pin.WriteBinaryConfig(w);
            }
            foreach (var pin in rPins)
            {
                pin.WriteBinaryConfig(w);
            }
        }
    }
}

/*
 * Task holding a controller's redundancy settings: its own address, polling period, flags and the
 * address lists of both controllers. The constructor builds comma-separated address lists from
 * Ethernet ports. WriteTaskBody writes only the other side's list, chosen by the Main flag,
 * followed by three values taken from the ControllerConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Controllers.Ports;
using AlvaVio.Library;
using Controllers.Protocols.ModbusMaster;
using SelbeLia.Common;

namespace Controllers.Configuration
{
    public class RedundancyTask : TaskConfig
    {
        ProtocolType _protocolType;
        BackupTaskFlags _flags;
        string _mainControllerAddresses;
        string _reserveControllerAddresses;
        int _timeout;
        int _controllerAddress;

        public RedundancyTask()
        {
        }

        /// <summary>
        /// Each port must be an EthernetInstance, or the cast throws. Two ports with main addresses
        /// A and B give MainIP "A,B". Flags start as Main even when instances is null, in which
        /// case both lists stay null; the timeout stays 0 until it is set.
        /// </summary>
        public RedundancyTask(ControllerConfig config, List<PortInstance> instances):base (config)
        {
            TaskType = TaskTypes.Redundancy;
            _protocolType = Controllers.Configuration.ProtocolType.Ethernet;

            _flags = BackupTaskFlags.Main;
            if (instances != null)
            {
                // Each Ethernet port adds its addresses to the comma-separated lists.
                // With two or more ports the Use2Adresses flag is set as well.
                foreach (PortInstance instance in instances)
                {
                    EthernetInstance eth = (EthernetInstance)instance;
                    _mainControllerAddresses = _mainControllerAddresses == null ? eth.MainIPAddressString : _mainControllerAddresses + "," + eth.MainIPAddressString;
                    _reserveControllerAddresses = _reserveControllerAddresses == null ? eth.RedundancyIPAddress.ToString() : _reserveControllerAddresses + "," + eth.RedundancyIPAddress;
                }
                if (instances.Count > 1)
                    _flags |= BackupTaskFlags.Use2Adresses;
            }
            _period = (int)config.Instance.RedundantPeriod;
            _controllerAddress = config.EthAddress;
        }

        public override bool IsEmpty
        {
            get { return false; }
        }


        /// <summary>
        /// Always Ethernet. The setter throws, so this value is only written out by XmlSerializer.
        /// </summary>
        public ProtocolType ProtocolType
        {
            get { return _protocolType; }
            set { throw new NotSupportedException(); }
        }

        public BackupTaskFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public string MainIP
        {
            get { return _mainControllerAddresses; }
            set { _mainControllerAddresses = value; }
        }

        public string RedundancyIP
        {
            get { return _reserveControllerAddresses; }
            set { _reserveControllerAddresses = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool MainControllerConfigTask
        {
            // Changes only the Main bit; Use2Adresses and any other bits keep their value.
            get { return (_flags & BackupTaskFlags.Main) != 0; }
            set {
                if (value)
                    _flags |= BackupTaskFlags.Main;
                else
                    _flags &= ~BackupTaskFlags.Main;
            }
        }

        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public int ControllerAddress
        {
            get { return _controllerAddress; }
            set { _controllerAddress = value; }
        }

        /// <summary>
        /// A main controller sends the reserve list as its peers, and a reserve controller sends
        /// the main list.
        /// </summary>
        public override void WriteTaskBody(BinaryWriter w)
        {
            string peerIPs;
            if ((_flags & BackupTaskFlags.Main) != 0)
                peerIPs = _reserveControllerAddresses;
            else
                peerIPs = _mainControllerAddresses;
            // Field order is protocol and flags as 16-bit values, then timeout and controller
            // address as 32-bit values, then the length-prefixed ASCII peer list.
            w.Write((short)_protocolType);

            w.Write((short)_flags);
            w.Write(_timeout);
            w.Write(_controllerAddress);
            w.Write(ConversionUtils.GetASCIIStringWithLength(peerIPs));
                    // IP адрес peer-контроллера
            w.Write(_config.BoolUseRedundant);
            w.Write(_config.IntUseRedundant);
            w.Write(_config.FloatUseRedundant);
        }
    }
}

/*
 * Talks to a controller over UDP. InitPort builds the list of controller addresses from the
 * Ethernet port settings, resolving host names by DNS, and ChangeCurrentIP rotates through them.
 * SetMyIP may pin the local socket to one of this computer's addresses. Each command runs through
 * a new UDPCommandProcessor, while replies arrive asynchronously: BeginReceive arms a receive,
 * OnReply stores the datagram in _receivedPacket, and callers poll IsRequestEnd and then take the
 * packet with EndReceive. OnReply and BeginReceive update the shared packet, pending flag and
 * client under _lockAsyncResult. ResetUDPClient closes the socket so the next UDPClientEx access
 * creates a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AlvaVio.Library.Network;
using SelbeLia.Common;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using Controllers.ControllerTypes;
using Controllers.Ports;
using AlvaVio.Library;

namespace Controllers.RT.UDP
{
    public class UDPControllerDriver : ControllerDriver
    {
        /// <summary>
        /// Rebuilt by InitPort. _currentAddressIndex selects the entry that ControllerEndPoint
        /// targets.
        /// </summary>
        private List<IPAddress> _controllerAddresses = new List<IPAddress>();
        private UdpClient _udpClientEx;
        private IPAddress _myAddress = IPAddress.Any;
        private object _lockAsyncResult = new object();
        private int _currentAddressIndex;
        private int _localPort;

        protected readonly List<EthernetInstance> _portInstances;

        /// <summary>
        /// True while a receive is outstanding, which stops BeginReceive from starting a second,
        /// overlapping one.
        /// </summary>
        private bool _pendingReceive;
        /// <summary>
        /// Null means no reply yet. After OnReply it holds the reply, or an empty array when the
        /// callback got nothing usable for the current client.
        /// </summary>
        private byte[] _receivedPacket;
        /// <summary>
        /// The last client closed by CloseUdpClientEx. OnReply compares against it to skip
        /// EndReceive on that closed socket.
        /// </summary>
        private UdpClient _clientToDispose;
        private bool _redundancyDriver;

        #region UdpState

        /// <summary>
        /// Passed as the async state so OnReply knows which client began the receive and when. That
        /// lets it tell replies on a replaced client from current ones and log the elapsed time.
        /// </summary>
        private class UdpState
        {
            public DateTime Time;
            public UdpClient Client;

            public UdpState(UdpClient client)
            {
                Client = client;
                Time = DateTime.UtcNow;
            }
        }

        #endregion

        #region Constractors

        public UDPControllerDriver(RedundancyManager manager, List<EthernetInstance> ports, 
            bool redundancyDriver, string name, string header)
            : base(manager, name, header)
        {
            _portInstances = ports;
            _redundancyDriver = redundancyDriver;

            // For ControllerIndex 3 the main driver uses 30299 and the redundancy driver 30300.
            // Spacing by two keeps both drivers of every controller on distinct ports.
            _localPort = 30293 + ProxyFB.ControllerIndex*2;
            if (redundancyDriver)
                _localPort++;

            // May throw from the constructor when no usable controller address is configured.
            InitPort();
        }

        /// <summary>
        /// Starts over on each call: it clears the addresses, points back to the first one, and
        /// recomputes _processingTimeMax as the largest ProtocolUpLevel timeout across ports.
        /// </summary>
        private void InitPort()
        {
            _processingTimeMax = TimeSpan.Zero;

            _controllerAddresses.Clear();
            _currentAddressIndex = 0;
            foreach (var eport in _portInstances)
            {
                var addressString = eport.GetIPAddressString(_redundancyDriver);
                var addrStrings = IPAddressHlp.ParseAddresses(addressString);

                foreach (var addrString in addrStrings)
                {
                    IPAddress ip;
                    if (IPAddress.TryParse(addrString, out ip))
                    {
                        // Addresses that IsNormalAddress rejects are skipped without a message.
                        if (IPAddressHlp.IsNormalAddress(ip))
                            _controllerAddresses.Add(ip);
                    }
                    else
                    {
                        try
                        {
                            // A host name takes the first IPv4 address of its DNS entry. A failed
                            // lookup, or an entry with no IPv4 address (where First throws), is
                            // traced and adds nothing.
                            var hostInfo = Dns.GetHostEntry(addrString);
                            if (hostInfo != null)
                                _controllerAddresses.Add(hostInfo.AddressList.First(ipAddress =>
                                    ipAddress.AddressFamily == AddressFamily.InterNetwork));
                        }
                        catch (Exception e)
                        {
                            TimedTrace.WriteException(false, e, addrString);
                        }
                    }
                }


                var port = eport.ProtocolInstances.OfType<ProtocolUpLevel>().FirstOrDefault();
                // TimeOut is taken as milliseconds and only the largest is kept, e.g. ports with
                // 500 and 1000 give one second.
                if (port != null && _processingTimeMax < TimeSpan.FromMilliseconds(port.TimeOut))
                    _processingTimeMax = TimeSpan.FromMilliseconds(port.TimeOut);
            }


            // Thrown before Logger.Source is set.
            if (_controllerAddresses.Count == 0)
                throw new InvalidOperationException("Не задан IP адрес узла");

            Logger.Source = Name + "/" + ControllerEndPoint;
        }

        protected override void InitDriver()
        {
            base.InitDriver();
            // Chooses the local bind address after base initialisation. The choice takes effect
            // when the next client is created.
            SetMyIP();
        }

        /// <summary>
        /// Задает возможности драйвера
        /// </summary>
        public override void SetSystemAbility(SystemAbility ability)
        {
            base.SetSystemAbility(ability);

            var controllerType = (ControllerType)ProxyFB.Insatance.Type;

            ability.MaxNumberOfWritingParam = controllerType.EthernetMaxNumberOfWritingParam;
            ability.MaxContextSize = controllerType.EthernetMaxContextSize;
            // Integer division, e.g. a context size of 831 gives (831 - 15) / 24 = 34.
            ability.MaxNumberOfParameters = (controllerType.EthernetMaxContextSize - 15) / 24;

            // Ошибка в типах контроллеров - у WinCon-6x вместо 34 записано 500
            if (ProxyFB.Insatance.TypeID.StartsWith("WinCon") && ability.MaxNumberOfParameters == 500)
                ability.MaxNumberOfParameters = 34;

            ability.SupportVariableReplyLength = true;
        }

        /// <summary>
        /// Binds to the first configured computer address that this host's DNS entry lists. With no
        /// configured addresses it returns quietly. With none matching, it keeps IPAddress.Any and
        /// raises the bad-controller event.
        /// </summary>
        private void SetMyIP()
        {
            var defaultIPs = GetDefaultIPs();
            if (defaultIPs.Count == 0)
                return;

            var hostName = Dns.GetHostName();
            var ipEntry = Dns.GetHostEntry(hostName);
            var ipAddresses = ipEntry.AddressList;

            foreach (var defaultIP in defaultIPs)
            {
                if (Array.IndexOf(ipAddresses, defaultIP) != -1)
                {
                    _myAddress = defaultIP;
                    return;
                }
            }

            var message = string.Format("Указан некорректный IP-адрес компьютера({0})", defaultIPs.GetArrayString());
            SetEventState(ESysConditions.ecBadController, message, EventStatus.EventOff);
        }



        private List<IPAddress> GetDefaultIPs()
        {
            var redundantSupport = SelbeLiaHlp.HasInstance ? SelbeLiaHlp.Instance.CurrentProject.ScanManager.RedundancySupport : null;

            var addressList = new List<IPAddress>();
            foreach (var eport in _portInstances)
            {
                // Uses CompIP when there is no redundancy support or MasterStatus is true,
                // otherwise RedundantCompIP.
                IPAddress ip = (redundantSupport != null && redundantSupport.MasterStatus || redundantSupport == null)
                    ? eport.CompIP
                    : eport.RedundantCompIP;

                if (IPAddressHlp.IsNormalAddress(ip))
                    addressList.Add(ip);
            }

            return addressList;
        }


        #endregion

        /// <summary> Установлен ли признак использования порта резервного контроллера
        /// </summary>
        public bool CanTryNextIP => _controllerAddresses.Count > 1;

        /// <summary> Переключается использование порта резервного контроллера.
        /// </summary>
        public void ChangeCurrentIP()
        {
            if (CanTryNextIP == false)
                return;

            // Wraps around, e.g. with three addresses, index 2 becomes 0.
            _currentAddressIndex = (++_currentAddressIndex)%_controllerAddresses.Count;
        }

        private UdpClient CreateNewClient()
        {
            // Binds to the chosen local address and the computed _localPort only when SetMyIP
            // found one. Otherwise the system chooses the interface and port.
            if (_myAddress != IPAddress.Any)
                return new UdpClient(new IPEndPoint(_myAddress, _localPort));

            return new UdpClient();
        }

        /// <summary> Сбрасывает соединение
        /// </summary>
        public void ResetUDPClient()
        {
            try
            {
                // Cleared so the next BeginReceive starts a receive on the new client instead of
                // returning early.
                _pendingReceive = false;
                if (_udpClientEx != null)
                {
                    CloseUdpClientEx();
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        public UdpClient UDPClientEx
        {
            get
            {
                // Created lazily, so after a reset or Dispose the next access opens a new socket.
                if (_udpClientEx == null)
                    _udpClientEx = CreateNewClient();

                return _udpClientEx;
            }
        }

        public IPEndPoint ControllerEndPoint
        {
            get
            {
                // With no addresses, the endpoint falls back to IPAddress.Any on the remote port.
                if (_controllerAddresses.Count == 0)
                    return new IPEndPoint(IPAddress.Any, UdpRemotePort);

                return new IPEndPoint(_controllerAddresses[_currentAddressIndex], UdpRemotePort);
            }
        }

        private int UdpRemotePort
        {
            get { return Instance.UDPRemotePort; }
        }


        private void CloseUdpClientEx()
        {
            try
            {
                if (_udpClientEx != null)
                {
                    // Remembered before closing, so a pending OnReply for this client can
                    // recognise it and skip EndReceive.
                    _clientToDispose = _udpClientEx;

                    // Cleared before Close, so UDPClientEx creates a new client even if Close
                    // throws.
                    _udpClientEx = null;
                    _clientToDispose.Close();
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        #region override

        protected override Commands.CheckConnectionCommand CreateSetConnectionCommand(ControllerDriver driver)
        {
            return new UPDSetConnectionCommand(driver);
        }

        protected override void RunCommand(Commands.ControllerCommand command)
        {
            // Each command gets a new processor, stored in _commandProcessor.
            _commandProcessor = new UDPCommandProcessor(command, this);
            _commandProcessor.WorkUp();
        }

        public override void Dispose()
        {
            base.Dispose();
            CloseUdpClientEx();
        }

        #endregion override

        protected override ConnectionManager CreateConnectionManager()
        {
            return new UDPConnectionManager(this);
        }

        /// <summary> Callback получения пакета
        /// </summary>
        /// <param name="ar"> asyncResult
        /// </param>
        protected void OnReply(IAsyncResult ar)
        {
            try
            {
                Logger.TraceIfEnabled("UDPControllerDriver: OnReply", "OnReply start");

                byte[] buffer = null;
                // Uses the same lock as BeginReceive, so arming a receive and handling its reply
                // do not interleave.
                lock (_lockAsyncResult)
                {
                    var state = (UdpState) ar.AsyncState;
                    UdpClient udpClient = state.Client;
                    var duration = DateTime.UtcNow - state.Time;

                    var currUdpClient = _udpClientEx;
                    // A reply on any other client comes from before a reset. Its data is only
                    // traced, and buffer stays null.
                    var isNeededUdpClientEx = udpClient == currUdpClient;

                    try
                    {
                        var iep = new IPEndPoint(IPAddress.Any, 0);
                        byte[] receivedBuffer = null;
                        // A closed client is not asked for data, so receivedBuffer stays null.
                        if (_clientToDispose != udpClient)
                            receivedBuffer = udpClient.EndReceive(ar, ref iep);
                            
                        if (isNeededUdpClientEx)
                        {
                            buffer = receivedBuffer;

                            // для того чтоб не выделять память вычисляем для строки только когда запись разрешена
                            if (Logger.Enabled)
                                Logger.TraceIfEnabled("UDPControllerDriver: OnReply",
                                    string.Format("OnReply Time = {0} : {1}", (long) duration.TotalMilliseconds,
                                        receivedBuffer.ByteArrayToString()));
                        }
                        else
                        {
                            TimedTrace.WriteTimed(
                                "UDPControllerDriver ({5}): OnReply from old request Time = {0} CallTime={1} ClientChanged={2} ClientDisposed={3} : {4}",
                                (long) duration.TotalMilliseconds, PinValue.FormatTime(state.Time), udpClient != currUdpClient,
                                _clientToDispose == udpClient,
                                receivedBuffer.ByteArrayToString(), Name);
                        }
                        // пришел циклический пакет
                        if (receivedBuffer != null && receivedBuffer.Length == 5 && receivedBuffer[2] == 0x4A)
                            _readingManager.StartNewReadingExternalReason();
                    }
                    catch (Exception e)
                    {
                        TimedTrace.WriteException(false, e);
                    }

                    // Never null after the callback, so IsRequestEnd turns true. An empty array
                    // tells EndReceive's caller that no usable reply arrived.
                    _receivedPacket = buffer ?? new byte[0];

                    // прочитаем дополнительные пакеты
                    if (currUdpClient != null && buffer != null && buffer.Length != 0 && _clientToDispose != udpClient)
                    {
                        // прочитает все полученные пакеты
                        while (currUdpClient.Available > 0)
                        {
                            // пакет аварии резервного контроллера, 2 резервированных контроллера в одном панели (разные индексы),
                            // А - основной и нужно переключиться на резервный, B - неинициализированный, когда ставили, то прицепил аварию от А 
                            var iepTemp = new IPEndPoint(IPAddress.Any, 0);
                            // Datagrams already queued behind the reply are read synchronously and
                            // only traced, so they cannot be taken as the next reply.
                            var bufferExtra = currUdpClient.Receive(ref iepTemp);
                            TimedTrace.WriteTimed("UDPControllerDriver ({0}): OnReply from several requests : {1}",
                                Name,
                                bufferExtra.ByteArrayToString());
                        }

                        // получаем дальше, чтоб не получать пакеты прошедшие аварии 
                        _pendingReceive = true;
                        // Receiving is re-armed only after a non-empty reply on the live client.
                        // In every other case _pendingReceive is cleared, so the next BeginReceive
                        // starts afresh.
                        currUdpClient.BeginReceive(OnReply, new UdpState(currUdpClient));
                        Logger.TraceIfEnabled("UDPControllerDriver: OnReply", "BeginReceive");
                    }
                    else
                        _pendingReceive = false;
                }

                // Called outside the lock, once the packet state is settled.
                ProxyFB.NeededUpdate();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }
        }

        /// <summary> Стартует работу клиента. Чтение
        /// </summary>
        public void BeginReceive()
        {
            lock (_lockAsyncResult)
            {
                // An outstanding receive, such as one re-armed by OnReply, is reused, and
                // _receivedPacket is left as it is.
                if (_pendingReceive)
                    return;

                Logger.TraceIfEnabled("UDPControllerDriver: BeginReceive", "BeginReceive");

                // Cleared so IsRequestEnd stays false until OnReply stores this request's result.
                _receivedPacket = null;
                // стартуем чтение до отсылки пакета
                // чтобы сразу ловить пакеты аварии со стороны резервного контроллера

                var currUdpClient = UDPClientEx;
                _pendingReceive = true;
                currUdpClient.BeginReceive(OnReply, new UdpState(currUdpClient));
            }
        }

        /// <summary>
        /// Takes the packet and clears it, so each reply is returned once. With no reply yet, it
        /// returns an empty array.
        /// </summary>
        public byte[] EndReceive()
        {
            var packet = _receivedPacket;
            _receivedPacket = null;

            if (packet == null)
                return new byte[0];

            return packet;
        }

        /// <summary>
        /// Polled by callers after sending. It is true once OnReply has stored a packet, even an
        /// empty one.
        /// </summary>
        public bool IsRequestEnd()
        {
            return _receivedPacket != null;
        }

        #region ICommandDriver Members

        public override bool SuppportVariableResponseLen => true;

        /// <summary> Отмена запроса
        /// </summary>
        public void CancelRequest()
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds the address list and timeout after base initialisation, which also returns to
        /// the first address.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitPort();
        }
    }
}

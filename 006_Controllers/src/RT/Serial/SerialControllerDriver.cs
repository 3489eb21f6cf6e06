/*
 * Controller driver for serial-line controllers. It takes the protocol, port name and default baud
 * rate from its serial port instance, creates a SerialConnectionManager for the port, and runs
 * each command through a new SerialCommandProcessor. BaudRate is shared state: the connection
 * check steps it through other rates on errors, a successful configuration load sets it back to
 * the default, and each port access applies it.
 */
using System;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT.Commands;
using FB.TreeStruct;
using SerialStreamReader;

namespace Controllers.RT.Serial
{
    public class SerialControllerDriver : ControllerDriver
    {
        protected readonly RSInstance _portInstance;

        /// <summary>
        /// Rate used on the next port access; it may differ from the default while connection
        /// probing tries other rates.
        /// </summary>
        private BaudRate _baudRate;
        private readonly string _port;
        private readonly ProtocolUpLevel _protocol;

        public SerialControllerDriver(RedundancyManager manager, RSInstance port, string name, string header)
            : base(manager, name, header)
        {
            _portInstance = port;

            _protocol = (ProtocolUpLevel) _portInstance.CurrentProtocol;
            // Maximum processing time is three protocol timeouts, for example 1500 ms for a 500 ms
            // timeout.
            _processingTimeMax = TimeSpan.FromMilliseconds(Protocol.TimeOut * 3);

            _port = Protocol.GetCurrentComputerPort();

            _baudRate = DefaultBaudRate;
        }

        protected override ConnectionManager CreateConnectionManager()
        {
            return new SerialConnectionManager(this, _port);
        }

        public override void SetSystemAbility(SystemAbility ability)
        {
            base.SetSystemAbility(ability);

            // Replaces the base limits with the serial-specific limits of the controller type.
            var type = (ControllerType) ProxyFB.Insatance.Type;

            ability.MaxNumberOfParameters = type.SerialMaxNumberOfParameters;
            ability.MaxNumberOfWritingParam = type.SerialMaxNumberOfWritingParam;
            ability.MaxContextSize = type.SerialMaxContextSize;
        }

        private RSInstance RSPortInstance
        {
            get { return _portInstance; }
        }

        public BaudRate DefaultBaudRate
        {
            // Enum.Parse accepts either a member name or a numeric string and throws
            // ArgumentException when the text is neither.
            get { return (BaudRate) Enum.Parse(typeof(BaudRate), RSPortInstance.BaudRateValue.ToString()); }
        }

        public BaudRate BaudRate
        {
            get { return _baudRate; }
            set { _baudRate = value; }
        }

        protected override void RunCommand(ControllerCommand command)
        {
            // Each command gets a new processor, kept in _commandProcessor.
            _commandProcessor = new SerialCommandProcessor(command, this, _connectionManager);
            _commandProcessor.WorkUp();
        }

        protected override LoadConfigCommand CreateLoadConfigCommand(bool forceReloading, ConfigLoadingStatus status)
        {
            return new SerialLoadConfigCommand(this, forceReloading, status);
        }

        protected override CheckConnectionCommand CreateSetConnectionCommand(ControllerDriver driver)
        {
            // Baud rate probing is turned off by the protocol's DisableChangeBaudRate flag.
            return new SerialSetConnectionCommand(driver, _protocol.DisableChangeBaudRate);
        }

        protected override int CheckingConnectionInterval
        {
            // The connection is checked every 30000 while alive and every 10000 otherwise.
            get { return (State.ConnectionAlive) ? 30000 : 10000; }
        }

        public ProtocolUpLevel Protocol
        {
            get { return _protocol; }
        }

        #region Nested type: SerialStreamConverter

        /// <summary>
        /// Maps serial instance settings to SerialStream enums; values without a mapping throw
        /// ArgumentException.
        /// </summary>
        public class SerialStreamConverter
        {
            public static SerialStream.Parity ConvertParity(RSInstance.ParityEnum value)
            {
                switch (value)
                {
                    case RSInstance.ParityEnum.No:
                        return SerialStream.Parity.NONE;
                    case RSInstance.ParityEnum.Odd:
                        return SerialStream.Parity.ODD;
                    case RSInstance.ParityEnum.Even:
                        return SerialStream.Parity.EVEN;
                    default:
                        throw new ArgumentException(
                            "Некорректное значение "
                            + value);
                }
            }

            public static SerialStream.StopBits ConvertStopBits(RSInstance.StopBitsEnum value)
            {
                switch (value)
                {
                    case RSInstance.StopBitsEnum.v1:
                        return SerialStream.StopBits.STOP_1;
                    case RSInstance.StopBitsEnum.v15:
                        return SerialStream.StopBits.STOP_1_5;
                    case RSInstance.StopBitsEnum.v2:
                        return SerialStream.StopBits.STOP_2;
                    default:
                        throw new ArgumentException(
                            "Некорректное значение "
                            + value);
                }
            }
        }

        #endregion
    }
}

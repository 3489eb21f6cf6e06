/*
 * Adapts the controller driver to a modem link. It supplies the ModemConnectionManager that owns
 * the connection, runs each command through a new ModemCommandProcessor, and sets the capacity
 * limits and timing values used with modem transfers. Configuration and executable loads use
 * command types that triple their timeout.
 */
using System;
using System.Xml.Serialization;
using Controllers.Ports;
using SelbeLia.Logging;
using Controllers.RT.Commands;
using SelbeLia.Common.Events;
using Controllers.Modem;

namespace Controllers.RT.Modem
{
    public class ModemDriver : ControllerDriver
    {
        protected readonly RSInstance _portInstance;
        /// <summary>
        /// Zero when no link is up; otherwise twice the connected modem's TimeoutReadTotal in
        /// milliseconds, so 5000 gives 10000 ms. ModemCommandProcessor halves the command-corrected
        /// value to get its read timeout.
        /// </summary>
        public override TimeSpan ProcessingTimeMax
        {
            get 
            {
                if (!ModemConnectionManager.Connected)
                    return TimeSpan.Zero;
                return TimeSpan.FromMilliseconds(ModemConnectionManager.ConnectedModem.Settings.TimeoutReadTotal * 2);
            }
        }
        public RSInstance Port
        {
            get { return _portInstance; }
        }
        /// <summary>
        /// A cast of the base connection manager, which CreateConnectionManager makes a
        /// ModemConnectionManager.
        /// </summary>
        public ModemConnectionManager ModemConnectionManager
        {
            get { return (ModemConnectionManager)_connectionManager; }
        }
        public ModemDriver(RedundancyManager manager, RSInstance port, string name, string header)
            : base(manager, name, header)
        {
            _portInstance = port;
        }

        #region Overrides

        /// <summary>
        /// Each command gets a new processor. The processor reads the connected modem in its
        /// constructor, so it expects a link to be up.
        /// </summary>
        protected override void RunCommand(ControllerCommand command)
        {
            _commandProcessor = new ModemCommandProcessor(command, this);
            _commandProcessor.WorkUp();
        }

        protected override CheckConnectionCommand CreateSetConnectionCommand(ControllerDriver driver)
        {
            return new CheckConnectionCommand(this);
        }

        protected override ConnectionManager CreateConnectionManager()
        {
            return new ModemConnectionManager(this);
        }

        /// <summary>
        /// When the instance uses 8-byte parameters, the lower limits apply: 24 instead of 30
        /// parameters, and 13 instead of 17 for writing.
        /// </summary>
        public override void SetSystemAbility(SystemAbility ability)
        {
            base.SetSystemAbility(ability);
            ability.MaxNumberOfParameters = Instance.Use8ByteParam ? 24 : 30;
            ability.MaxNumberOfWritingParam = Instance.Use8ByteParam ? 13 : 17;
            ability.MaxContextSize = 239;
        }

        protected override int CheckingConnectionInterval
        {
            get { return 60000; }
        }

        protected override LoadConfigCommand CreateLoadConfigCommand(bool forceReloading, ConfigLoadingStatus status)
        {
            return new ModemLoadConfig(this, forceReloading, status);
        }

        protected override Controllers.RT.Commands.LoadExecFileCommand CreateLoadExecFileCommand(bool forceReloading, ConfigLoadingStatus status, string pathToDir)
        {
            return new ModemLoadExecFile(this, forceReloading, status, pathToDir);
        }
        #endregion
    }

    public class ModemLoadConfig : LoadConfigCommand
    {
        public ModemLoadConfig(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status)
            : base(driver, forceReloading, status, LoadCommand.State.Restart)
        {
        }

        /// <summary>
        /// Triples the timeout it is given; 10000 ms becomes 30000 ms.
        /// </summary>
        public override double CorrectTimeout(double timeout)
        {
            return timeout * 3;
        }
    }

    public class ModemLoadExecFile : LoadExecFileCommand
    {
        public ModemLoadExecFile(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status, string pathToFile)
            : base(driver, forceReloading, status, LoadCommand.State.Restart, pathToFile)
        {
        }

        /// <summary>
        /// Triples the timeout in the same way as ModemLoadConfig.
        /// </summary>
        public override double CorrectTimeout(double timeout)
        {
            return timeout * 3;
        }
    }
}

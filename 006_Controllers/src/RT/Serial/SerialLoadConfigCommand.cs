/*
 * Configuration load command for serial drivers that, after a successful load, returns the driver
 * to its default baud rate.
 */
using Controllers.RT.Commands;

namespace Controllers.RT.Serial
{
    public class SerialLoadConfigCommand : LoadConfigCommand
    {
        public SerialLoadConfigCommand(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status) : 
            base(driver, forceReloading, status, LoadCommand.State.Restart)
        {
        }

        private SerialControllerDriver SerialDriver
        {
            get { return (SerialControllerDriver) _driver; }
        }

        protected override void LoadConfigSuccess(bool same)
        {
            base.LoadConfigSuccess(same);

            // Undoes any rate picked while probing the connection.
            SerialDriver.BaudRate = SerialDriver.DefaultBaudRate;
        }
    }
}

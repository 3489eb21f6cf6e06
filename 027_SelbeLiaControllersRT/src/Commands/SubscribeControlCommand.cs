/*
 * Base for subscribe-control commands: sends command code 85, then the subfunction byte, and keeps
 * the session for reply handling.
 */
namespace SelbeLia.Controllers.RT.Commands
{
    public class SubscribeControlCommand : global::Controllers.RT.Commands.ControllerCommand
    {
        protected readonly ControllerSession _session;

        public SubscribeControlCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver, CommandNumbers.SubscribeControlFunc func)
            : base(85, driver)
        {
            _session = session;
            // Bytes that subclasses add go after this subfunction byte.
            AddBytesToCommand((byte)func);
        }
    }
}

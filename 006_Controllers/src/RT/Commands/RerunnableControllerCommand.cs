/*
 * Adds a retry budget to controller commands: errors are counted, and OnError is asked for the
 * final result only once the limit is reached, or at once on a custom error.
 */
namespace Controllers.RT.Commands
{
    public abstract class RerunnableControllerCommand : ControllerCommand
    {
        protected int _errorsCount;
        protected int _maxErrorsCount;

        protected RerunnableControllerCommand() { }

        public RerunnableControllerCommand(byte subCommandCode, ControllerDriver driver)
            : base(subCommandCode, driver)
        {
            // The protected parameterless constructor leaves this at 0.
            _maxErrorsCount = 3;
        }

        /// <summary>
        /// With the limit of 3, the first two errors return false without calling OnError and the
        /// third returns OnError's result; a CustomError reply status skips the count check.
        /// </summary>
        protected override bool ProcessError(string message)
        {
            _errorsCount++;
            base.ProcessError(
                string.Format("{0} (_errorsCount = {1})", 
                message, _errorsCount));
                
            if (_replyStatus != ReplyStatus.CustomError)
            {
                if (_errorsCount < _maxErrorsCount)
                    return false;
            }
            if (!OnError(message))
                return false;
            return true;
        }

        /// <summary>
        /// The default accepts the error; subclasses add reporting.
        /// </summary>
        protected virtual bool OnError(string message)
        {
            return true;
        }
    }
}

using Controllers.RT.Commands;
using AlvaVio.Library;

namespace Controllers.RT.UDP
{
    /// <summary>
    /// Connection check that, on failures in a row, resets the local client, then asks the
    /// controller to drop its UDP client, then switches the controller address.
    /// </summary>
    public class UPDSetConnectionCommand : CheckConnectionCommand
    {
        private bool _resetUdpInController;

        public UPDSetConnectionCommand(ControllerDriver driver)
            : base(driver)
        {
            _maxErrorsCount = 5;
        }

        private UDPControllerDriver UDPDriver => (UDPControllerDriver) _driver;

        protected override bool ProcessResult()
        {
            // The reply to the reset request is not a connection check; return to the normal
            // request without counting it.
            if (_resetUdpInController)
            {
                // подтвердили, то следующий запрос будет после сброса дальше выполняться логика как обычно
                if (_commandLogger.CachedEnabled) _commandLogger.Trace("UPDSetConnectionCommand.ProcessResult",
                    "_resetUdpInController = true");
                _resetUdpInController = false;
                return false;
            }

            return base.ProcessResult();
        }

        protected override bool ProcessError(string message)
        {
            if (_resetUdpInController)
            {
                // сброс udp клиента в контроллере не получается необходимо по новой подключать
                // по логике этого запроса он не должен изменить количество ошибок нужно оставить как было
                if (_commandLogger.CachedEnabled) _commandLogger.Trace("UPDSetConnectionCommand.ProcessResult",
                    "_resetUdpInController = true");
                _resetUdpInController = false;

                return false;
            }

            // Counting only reaches 2 through the reset step below, which adds one besides the
            // base count; the failed reset request leaves the count as it was.
            if (_errorsCount == 0)
            {
                // 0-й неуспешный запрос - клиент закрыт в контроллере, в драйвере не закрыт
                // нужно сбросить udp клиент в драйвере и переотправить запрос
                if (_commandLogger.CachedEnabled) _commandLogger.Trace("UPDSetConnectionCommand.ProcessResult",
                    "ResetUDPClient1");
                UDPDriver.ResetUDPClient();
            }
            else if (_errorsCount == 1)
            {
                // 1-й неуспешный запрос - клиент закрыт в контроллере, в драйвере закрыт
                // клиент в драйвере ни когда не закроется...
                // попробуем закрыть клиент в контроллере используя сокет с фиксированным портом 1111
                if (_commandLogger.CachedEnabled) _commandLogger.Trace("ProcessResult", "Send ResetUDPConnection");
                _resetUdpInController = true;
                _errorsCount++;
                return false;
            }
            else if (_errorsCount == 3)
            {
                // третьей неудаче - переключим используемый IP
                UDPDriver.ChangeCurrentIP();
                UDPDriver.ResetUDPClient();
                if (_commandLogger.CachedEnabled) _commandLogger.Trace("Change controller IP address",
                    "New IP = {0}", UDPDriver.ControllerEndPoint.Address.ToString());
            }
            else if (_errorsCount == 4 && Driver.IgnoreConnectionErrors)
            {
                // With connection errors ignored the cycle starts again here and the base error
                // handling is not run.
                _errorsCount = 0;
                return false;
            }

            return base.ProcessError(message);
        }

        public override void RefreshCommand()
        {
            if (_resetUdpInController)
            {
                InitRequest();
                // Reset request: signature 63 and CRC, with a 5-byte reply expected.
                AddStartSignature(63);
                AddCrcToMessage();
                _replyMessageLength = 5;
            }
            else
                base.RefreshCommand();
        }
    }
}

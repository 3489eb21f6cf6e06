using Controllers.RT.Commands;

namespace Controllers.RT.UDP
{
    /// <summary>
    /// Обмен одной командой по UDP: приём запускается до посылки запроса (так ловятся и пакеты
    /// аварии резервного контроллера), ответ - первый пакет, пришедший на клиент драйвера.
    /// Смену адреса контроллера после неответов ведёт проверка связи (UPDSetConnectionCommand).
    /// </summary>
    public class UDPCommandProcessor : CommandProcessor
    {
        public UDPCommandProcessor(ControllerCommand command, UDPControllerDriver driver)
            : base(command, driver)
        {
        }

        private UDPControllerDriver Driver
        {
            get { return (UDPControllerDriver)_driver; }
        }

        public override bool IsRequestEnd()
        {
            return base.IsRequestEnd() || Driver.IsRequestEnd();
        }

        protected override void PortSendCommand()
        {
            Driver.BeginReceive();
            Driver.UDPClientEx.Send(_request, _request.Length, Driver.ControllerEndPoint);
        }

        protected override int PortEndCommand()
        {
            _reply = Driver.EndReceive();
            ReplyReceived();
            return _reply.Length;
        }

        protected override void PortCancelCommand()
        {
            Driver.CancelRequest();
        }

        protected override string CurrentEndPoint
        {
            get { return Driver.ControllerEndPoint.ToString(); }
        }
    }
}

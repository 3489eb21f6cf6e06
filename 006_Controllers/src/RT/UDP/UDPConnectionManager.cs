namespace Controllers.RT.UDP
{
    /// <summary>
    /// Связь по UDP без установления соединения: подключение сразу готово, отключение
    /// закрывает UDP-клиент драйвера, следующий запрос откроет новый.
    /// </summary>
    public class UDPConnectionManager : ConnectionManager
    {
        public UDPConnectionManager(UDPControllerDriver driver)
            : base(driver)
        {
        }

        public override void Disconnect(ConnectionDisconnectReason reason)
        {
            ((UDPControllerDriver)_driver).ResetUDPClient();
            base.Disconnect(reason);
        }

        public override void Dispose()
        {
            ((UDPControllerDriver)_driver).ResetUDPClient();
        }
    }
}

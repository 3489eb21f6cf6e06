namespace SolreVel.View
{
    using System.Windows;

    using SolreVel.Bus;
    using SoltaRio.Shared.Dtos.Ping;

    /// <summary>
    /// Окно проверки связи со службой. Ответ службы приходит через TrayBus, на который окно
    /// регистрирует WindowBase.
    /// </summary>
    public partial class PingWindow : WindowBase, IResponseHandler<PingResponse>
    {
        public PingWindow()
        {
            InitializeComponent();
            Closed += (s, e) =>
            {
                // Frees the application's single window slot.
                Application.Current.MainWindow = null;
            };
        }

        private void PingButton_Click(object sender, RoutedEventArgs e)
        {
            ResponseTB.Text = "Ожидание ответа ...";
            TrayBus.Instance.Raise(new PingRequest { Token = WindowToken, Message = MessageTB.Text });
        }

        private void ChangeButton_Click(object sender, RoutedEventArgs e)
        {
            TrayBus.Instance.Raise(new ChangePingMessageRequest { Token = WindowToken, NewMessage = NewMessageTB.Text });
        }

        public void HandleResponse(PingResponse response)
        {
            ResponseTB.Text = response.Message;
        }
    }
}

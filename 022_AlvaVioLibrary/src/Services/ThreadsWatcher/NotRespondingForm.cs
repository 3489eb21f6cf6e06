using System.Drawing;
using System.Windows.Forms;

namespace AlvaVio.Library.Services.ThreadsWatcher
{
    /// <summary>
    /// Окно "программа не отвечает", которое поток наблюдения показывает при зависании основного
    /// потока; кнопка создает отчет об ошибке.
    /// </summary>
    internal class NotRespondingForm : Form
    {
        public NotRespondingForm(ThreadsWatcherService service)
        {
            Text = ApplicationHlp.ApplicationName;
            TopMost = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 110);
            var label = new Label
            {
                Text = "Основной поток программы не отвечает.",
                Location = new Point(12, 12),
                Size = new Size(336, 40)
            };
            var reportButton = new Button
            {
                Text = "Создать отчет об ошибке",
                Location = new Point(12, 66),
                Size = new Size(200, 28)
            };
            reportButton.Click += (sender, e) => service.InvokeCreateErrorReport();
            var hideButton = new Button
            {
                Text = "Скрыть",
                Location = new Point(248, 66),
                Size = new Size(100, 28)
            };
            hideButton.Click += (sender, e) => Hide();
            Controls.Add(label);
            Controls.Add(reportButton);
            Controls.Add(hideButton);
        }

        /// <summary>
        /// Закрытие пользователем только прячет окно: поток наблюдения покажет его снова.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}

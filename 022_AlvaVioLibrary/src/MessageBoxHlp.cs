using System.Windows.Forms;

namespace AlvaVio.Library
{
    /// <summary>
    /// Окна сообщений программы (заголовок - ApplicationHlp.ApplicationName).
    /// </summary>
    public class MessageBoxHlp
    {
        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, ApplicationHlp.ApplicationName, buttons, icon);
        }

        /// <summary>
        /// TopMost показывает сообщение поверх всех окон (владелец - невидимая форма TopMost);
        /// остальные флаги передаются как MessageBoxOptions.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, MessageBoxOptionsEx options)
        {
            var boxOptions = (MessageBoxOptions) (options & ~MessageBoxOptionsEx.TopMost);
            if ((options & MessageBoxOptionsEx.TopMost) == 0)
                return MessageBox.Show(text, caption, buttons, icon, defaultButton, boxOptions);
            using (var owner = new Form { TopMost = true, ShowInTaskbar = false })
                return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, boxOptions);
        }

        public static void ShowDialog(IWin32Window owner, string message, MessageBoxIcon icon)
        {
            MessageBox.Show(owner, message, ApplicationHlp.ApplicationName, MessageBoxButtons.OK, icon);
        }

        public static bool AskUser(IWin32Window owner, string message)
        {
            return AskUser(owner, message, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        public static DialogResult AskUser(IWin32Window owner, string message, MessageBoxButtons buttons)
        {
            return MessageBox.Show(owner, message, ApplicationHlp.ApplicationName, buttons, MessageBoxIcon.Question);
        }
    }
}

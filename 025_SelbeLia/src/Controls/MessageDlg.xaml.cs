/*
 * Simple window that shows a message and a description, is centred on the main window and closes
 * from its OK button.
 */
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Services;

namespace SelbeLia.Controls
{
    /// <summary>
    /// Interaction logic for MessageDlg.xaml
    /// </summary>
    public partial class MessageDlg : BaseWindow
    {
        #region Properties

        public string Message { get; }

        public string Description { get; }

        #endregion

        #region Lifecycles

        public MessageDlg(string message, string description)
        {
            // Set before InitializeComponent, so both values are in place when the XAML content is
            // built.
            Message = message;
            Description = description;
            InitializeComponent();
            
            Services.WindowService.WindowsManagementService.CenterToMainWindow(this);
        }
        #endregion

        private void _btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

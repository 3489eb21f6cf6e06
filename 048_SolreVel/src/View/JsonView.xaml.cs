/*
 * Shows the JSON string in JsonViewer with the title as data context; if loading throws, a message
 * box reports the failure instead.
 */
namespace SolreVel.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for JsonView.xaml
    /// </summary>
    public partial class JsonView : UserControl
    {
        public JsonView(string jsonString, string title)
        {
            InitializeComponent();
            try
            {
                JsonViewer.Load(jsonString);
                // Assigned only after Load succeeds, so a failed load leaves the title unbound.
                this.DataContext = title;
            }
            catch
            {
                MessageBox.Show("Ошибка при загрузке json-строки");
            }
        }
    }
}

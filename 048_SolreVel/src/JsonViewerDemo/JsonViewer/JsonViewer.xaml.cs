using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace JsonViewerDemo.JsonViewer
{
    /// <summary>
    /// Дерево JSON-документа
    /// </summary>
    public partial class JsonViewer : UserControl
    {
        public JsonViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws on text that is not JSON; the caller shows the error.
        /// </summary>
        public void Load(string json)
        {
            JsonTreeView.ItemsSource = null;
            JsonTreeView.ItemsSource = JToken.Parse(json).Children();
        }
    }
}

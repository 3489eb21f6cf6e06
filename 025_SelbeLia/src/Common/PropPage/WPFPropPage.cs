using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace SelbeLia.Common.PropPage
{
    /// <summary>
    /// A property page whose content is a WPF element (hosted in an ElementHost that fills the
    /// page).
    /// </summary>
    public class WPFPropPage : MSPropPage
    {
        private readonly ElementHost _host = new ElementHost { Dock = DockStyle.Fill };

        public WPFPropPage()
        {
            Controls.Add(_host);
        }

        public UIElement PageContent
        {
            get { return _host.Child; }
            set { _host.Child = value; }
        }
    }
}

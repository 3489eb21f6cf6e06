/*
 * Hosts an OpcUaSettingsControl in a resizable window centred on screen that cannot be minimized
 * or maximized, and closes the window when the control raises Close.
 */
using AlvaVio.Library.Windows;
using System.Windows;
using SelbeLia.Controllers.UI.OPCUA.Client.DT.Controls;

namespace SelbeLia.Controllers.UI.OPCUA.Client.DT.Windows
{
    /// <summary>
    /// Окно настроек OPC UA.
    /// </summary>
    public class OpcUaSettingsWindow : CustomWindow<OpcUaSettingsControl>
    {
        public OpcUaSettingsWindow(OpcUaSettingsControl control)
        {
            // The window's Close method becomes the handler, so raising the control's Close event
            // shuts the window.
            control.Close += this.Close;
            SetWindowContent(control);
        }

        /// <summary>
        /// Вызывается при создании окна.
        /// </summary>
        protected override void OnInit()
        {
            this.ShowInTaskbar = false;
            this.Topmost = false;
            Width = 500;
            Height = 300;
            // The minimum size equals the starting size, so the window can grow but never shrink
            // below 500 by 300.
            this.MinWidth = 500;
            this.MinHeight = 300;
            this.Minimazable = false;
            this.Maximazable = false;
            Title = "Настройки OPC UA";
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResize;
            WindowStyle = WindowStyle.ThreeDBorderWindow;
            AllowsTransparency = false;
        }
    }
}

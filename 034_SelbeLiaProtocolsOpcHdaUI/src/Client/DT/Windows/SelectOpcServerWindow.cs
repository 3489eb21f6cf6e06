#region using
using SelbeLia.Protocols.OpcHda.UI.Client.DT.Controls;
using AlvaVio.Library.Windows;
using System.Windows;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI.Client.DT.Windows
{
    /// <summary>
    /// A window hosting SelectOpcServerControl. It closes itself when the control raises Close, and
    /// its fixed chrome and size are applied in OnInit.
    /// </summary>
    public class SelectOpcServerWindow : CustomWindow<SelectOpcServerControl>
    {
        public SelectOpcServerWindow(SelectOpcServerControl control)
        {
            // Binding the Window.Close method group means a completed selection in the view model
            // closes this window without any extra handler.
            control.Close += Close;
            SetWindowContent(control);
        }

        /// <summary>
        /// The window is resizable but can't shrink below its 500×300 starting size. It has no
        /// minimize or maximize buttons and stays out of the taskbar.
        /// </summary>
        protected override void OnInit()
        {
            ShowInTaskbar = false;
            Topmost = false;
            Width = 500;
            Height = 300;
            MinWidth = 500;
            MinHeight = 300;
            Minimazable = false;
            Maximazable = false;
            Title = "Поиск OPC HDA серверов";
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResize;
            WindowStyle = WindowStyle.ThreeDBorderWindow;
            AllowsTransparency = false;
        }
    }
}

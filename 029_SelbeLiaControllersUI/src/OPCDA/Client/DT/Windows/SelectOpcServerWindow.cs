/*
 * Hosts the OPC DA server selection control in a window that closes itself when the control raises
 * Close, which happens once the control's view model reports that selection is complete.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.Windows;
using SelbeLia.Controllers.UI.OPCDA.Client.DT.Controls;

namespace SelbeLia.Controllers.UI.OPCDA.Client.DT.Windows
{
  public class SelectOpcServerWindow : CustomWindow<SelectOpcServerControl>
  {
    public SelectOpcServerWindow(SelectOpcServerControl control)
    {
      // Without this subscription, completing the selection would leave the window open.
      control.Close += Close;
      SetWindowContent(control);
    }

    protected override void OnInit()
    {
      ShowInTaskbar = false;
      Topmost = false;
      this.Width = 500;
      this.Height = 300;
      // The minimums match the initial 500 by 300 size, so resizing can only enlarge the window.
      this.MinWidth = 500;
      this.MinHeight = 300;
      Minimazable = false;
      Maximazable = false;
      this.Title = "Поиск OPC DA серверов";
      this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      this.ResizeMode = ResizeMode.CanResize;
      this.WindowStyle = WindowStyle.ThreeDBorderWindow;
      this.AllowsTransparency = false;
    }
  }
}

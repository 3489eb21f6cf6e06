/*
 * Control that shows the controller connection state and gives UI automation a fixed identifier
 * and its own automation peer.
 */
using AlvaVio.Framework.UI.Controls;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace SelbeLia.Controllers.RT.UI.Common
{
	/// <summary>
	/// Элемент интерфейса для отображения состояния связи с контроллером.
	/// </summary>
	public class ControllerConnectedIcon : Control
	{
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // The ID is set each time a peer is requested, before the peer is built.
            AutomationProperties.SetAutomationId(this, "ControllerConnected");
            return new AutomatableFrameworkElementAutomationPeer(this);
        }
    }
}

/*
 * Automation peer for a TextBlock that always reports it as a control element, so the control view
 * includes it.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AlvaVio.Framework.UI.Controls
{
    public class AlwaysVisibleTextBlockAutomationPeer : TextBlockAutomationPeer  
    {
        public AlwaysVisibleTextBlockAutomationPeer(TextBlock t) : base(t) { }

        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}

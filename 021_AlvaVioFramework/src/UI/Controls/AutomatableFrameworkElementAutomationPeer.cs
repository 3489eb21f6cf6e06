/*
 * Automation peer for any FrameworkElement that always reports its owner as a control element, so
 * it appears in the automation tree's control view.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    public class AutomatableFrameworkElementAutomationPeer : FrameworkElementAutomationPeer  
    {
        public AutomatableFrameworkElementAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}

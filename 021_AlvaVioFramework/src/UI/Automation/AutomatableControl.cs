/*
 * Control subclass whose empty constructor adds no behaviour beyond Control itself.
 */
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Automation
{
    public class AutomatableControl : Control
    {
        public AutomatableControl()
        {
        }
    }
}

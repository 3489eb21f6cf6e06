/*
 * Viewbox subclass whose empty constructor leaves all behaviour to Viewbox.
 */
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Automation
{
    public class AutomatableViewbox : Viewbox
    {
        public AutomatableViewbox()
        {
        }
    }
}

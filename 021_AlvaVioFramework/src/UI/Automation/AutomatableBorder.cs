/*
 * Border subclass whose empty constructor adds no behaviour beyond Border itself.
 */
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Automation
{
    public class AutomatableBorder : Border
    {
        public AutomatableBorder()
        {
            
        }
    }
}

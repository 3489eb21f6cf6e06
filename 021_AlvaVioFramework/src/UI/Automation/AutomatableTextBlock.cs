/*
 * TextBlock subclass whose empty constructor adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Automation
{
    public class AutomatableTextBlock : TextBlock
    {
        public AutomatableTextBlock()
        {
            
        }
    }
}

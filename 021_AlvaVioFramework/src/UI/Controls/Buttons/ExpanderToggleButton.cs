/*
 * A ToggleButton subclass that adds no behaviour of its own.
 */
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Controls.Buttons
{
	public class ExpanderToggleButton : ToggleButton
	{
	    public ExpanderToggleButton()
	    {
	    }
    }
}

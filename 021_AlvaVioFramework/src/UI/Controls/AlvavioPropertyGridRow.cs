using System.Windows;

namespace AlvaVio.Framework.UI.Controls
{
    public class AlvavioPropertyGridRow : System.Windows.Controls.Control
    {
        static AlvavioPropertyGridRow()
        {
            // Gives each property grid row its own theme-defined template via the type-keyed
            // default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AlvavioPropertyGridRow), new FrameworkPropertyMetadata(typeof(AlvavioPropertyGridRow)));
        }

        public AlvavioPropertyGridRow()
        { }
    }
}

/*
 * An editor control keyed to its own default style, whose ToString returns a fixed SFC label
 * followed by the data context's string form.
 */
using System.Windows;
using AlvaVio.Framework.UI.Editors;

namespace SelbeLia.Scheme.UI.Editors
{
    public class SFCEditor : BaseEditor
    {
        static SFCEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SFCEditor), new FrameworkPropertyMetadata(typeof(SFCEditor)));
        }

        public override string ToString()
        {
            return "Редактор SFC: " + DataContext;
        }
    }
}

/*
 * An editor control that restyles itself by its own type, and whose ToString gives a fixed ST
 * label plus the data context.
 */
using AlvaVio.Framework.UI.Editors;
using System.Windows;

namespace SelbeLia.Scheme.UI.Editors
{
    public class STEditor : BaseEditor
    {
        static STEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(STEditor), new FrameworkPropertyMetadata(typeof(STEditor)));
        }

        public override string ToString()
        {
            return "Редактор ST: " + DataContext;
        }
    }
}

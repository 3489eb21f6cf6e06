/*
 * A plain control rather than a BaseEditor, styled by its own type, whose ToString produces the
 * same label text that STEditor uses.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Editors
{
    public class SubSTEditor : Control
    {
        static SubSTEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SubSTEditor),
                new FrameworkPropertyMetadata(typeof(SubSTEditor)));
        }

        public override string ToString()
        {
            return "Редактор ST: " + DataContext;
        }
    }
}

/*
 * A scheme editor control that takes its default template from a style keyed to its own type, and
 * whose ToString puts a fixed Russian label before its data context.
 */
using AlvaVio.Framework.UI.Editors;
using System.Windows;

namespace SelbeLia.Scheme.UI.Editors
{
    public class FBDEditor : BaseEditor
    {
        static FBDEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FBDEditor), new FrameworkPropertyMetadata(typeof(FBDEditor)));
        }

        public override string ToString()
        {
            return "Редактор схем: " + DataContext;
        }
    }
}

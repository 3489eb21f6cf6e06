/*
 * An editor control keyed to its own default style, whose ToString yields a fixed prefix followed
 * by the data context's string form.
 */
using System.Windows;
using AlvaVio.Framework.UI.Editors;

namespace SelbeLia.Scheme.UI.Editors
{
    public class LDEditor : BaseEditor
    {
        static LDEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LDEditor), new FrameworkPropertyMetadata(typeof(LDEditor)));
        }

        public override string ToString()
        {
            return "Редактор LD: " + DataContext;
        }
    }
}

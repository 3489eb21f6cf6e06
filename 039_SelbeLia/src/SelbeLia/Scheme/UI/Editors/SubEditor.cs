/*
 * An editor control for subprograms that restyles itself by its own type and labels itself with a
 * fixed prefix plus its data context.
 */
using AlvaVio.Framework.UI.Editors;
using System.Windows;

namespace SelbeLia.Scheme.UI.Editors
{
    public class SubEditor : BaseEditor
    {
        static SubEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SubEditor), new FrameworkPropertyMetadata(typeof(SubEditor)));
        }

        public override string ToString()
        {
            return "Редактор подпрограмм: " + DataContext;
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Alvavio.PropertyGrid.Props;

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

        /// <summary>
        /// The value box (PART_VALUE) stands for every selected item: GroupValueConverter over the
        /// row's descriptors shows the value they share (as text) and writes an edited one to each.
        /// Values is read so that each descriptor has its wrapped value.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            (GetTemplateChild("PART_VALUE") as TextBox)?.SetBinding(TextBox.TextProperty, new Binding("Values[0].Value")
            {
                Converter = new GroupValueConverter(),
                ConverterParameter = (DataContext as AlvavioPropertyGridProperty)?.Properties,
                StringFormat = "{0}",
                ValidatesOnExceptions = true
            });
        }
    }
}

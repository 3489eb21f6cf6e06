/*
 * Defines a content control whose border is described by dependency properties for a theme
 * template to bind to: a geometry string, a style string, a thickness, a corner radius and a
 * padding flag. The overridden default style key selects that template. The class registers these
 * properties, wraps each in a CLR property and, when the template is applied, looks up an element
 * named PathData.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;


namespace AlvaVio.Framework.UI.Controls
{
    public class FreeBorder : ContentControl
    {
        public static readonly DependencyProperty GeometryProperty;
        public static readonly DependencyProperty BorderThicknessProperty;
        public static readonly DependencyProperty RadiusProperty;
        public static readonly DependencyProperty BorderStyleProperty;
        public static readonly DependencyProperty BorderPaddingProperty;

        static FreeBorder()
        {
            // Reference-type properties are given a null default, so an unset Geometry or
            // BorderStyle reads as null.
            GeometryProperty = DependencyProperty.Register("Geometry", typeof(string), typeof(FreeBorder), new UIPropertyMetadata(null));
            // The default must be boxed as a double (0.0, not 0), because an int default would
            // fail the type check when the property is registered.
            BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(double), typeof(FreeBorder), new UIPropertyMetadata(0.0));
            RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(FreeBorder), new UIPropertyMetadata(0.0));
            BorderStyleProperty = DependencyProperty.Register("BorderStyle", typeof(string), typeof(FreeBorder), new UIPropertyMetadata(null));
            BorderPaddingProperty = DependencyProperty.Register("BorderPadding", typeof(bool), typeof(FreeBorder), new UIPropertyMetadata(false));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FreeBorder), new FrameworkPropertyMetadata(typeof(FreeBorder)));
            
        }

        private Path path;

        public override void OnApplyTemplate()
        {
            // The `as` cast leaves path null when no element named PathData is found or when the
            // element found is not a Path.
            path = this.FindName("PathData") as Path;

            base.OnApplyTemplate();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
        }

        public string Geometry
        {
            get { return (string)GetValue(GeometryProperty); }
            set { SetValue(GeometryProperty, value); }
        }

        public string BorderStyle
        {
            get { return (string)GetValue(BorderStyleProperty); }
            set { SetValue(BorderStyleProperty, value); }
        }

        /// <summary>
        /// This is a single double, distinct from the Thickness-typed BorderThickness inherited
        /// from Control, which this property shadows by name.
        /// </summary>
        public double BorderThickness
        {
            get { return (double)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public bool BorderPadding
        {
            get { return (bool)GetValue(BorderPaddingProperty); }
            set { SetValue(BorderPaddingProperty, value); }
        }
    }
}

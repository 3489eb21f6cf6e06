/*
 * An async items control that exposes a ShowCanvasLines dependency property and also reports its
 * changes through INotifyPropertyChanged. The static constructor registers the property with
 * OnPropertyChanged as its callback, which raises PropertyChanged with the property's name, so
 * bindings through either mechanism see the change.
 */
namespace AlvaVio.Framework.Designer.UI.Designers
{
    using AlvaVio.Framework.Designer.UI;
    using AlvaVio.Framework.UI.Controls.AsyncControls;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Элемент ItemsControl для отображения или отрисовки <see cref="T:AlvaVio.Framework.UI.LayerZWrapper"/> 
    /// </summary>
    public class LayerZDesigner : AsyncItemsControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned in the static constructor, and it defaults to false because the metadata
        /// supplies no default value.
        /// </summary>
        public static DependencyProperty ShowCanvasLinesProperty;

        public bool ShowCanvasLines
        {
            get => (bool)GetValue(ShowCanvasLinesProperty);
            set { SetValue(ShowCanvasLinesProperty, value); }
        }

        /// <summary>
        /// The cast holds because the property is registered with LayerZDesigner as its owner.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (LayerZDesigner)d;
            control.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Designers.LayerZDesigner" />
        /// </summary> 
        static LayerZDesigner()
        {
            // WPF calls the callback only when the effective value actually changes.
            ShowCanvasLinesProperty = DependencyProperty.Register("ShowCanvasLines",
                typeof(bool), typeof(LayerZDesigner), new PropertyMetadata(OnPropertyChanged));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LayerZDesigner),
                new FrameworkPropertyMetadata(typeof(LayerZDesigner)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
            {
                // Carries the registered name, "ShowCanvasLines", which matches the CLR wrapper
                // property.
                PropertyChanged(this, new PropertyChangedEventArgs(s));
            }
        }
    }
}

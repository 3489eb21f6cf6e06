using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Выбор цвета: ползунки каналов красного, зеленого и синего и, когда цвет несет прозрачность (IsOpaque),
    /// альфа-канала. Выбранный цвет (SelectedColor) задает и цвет кисти m_selectedDA; после каждого изменения
    /// вызывается UpdateVisuals. StartingColor задает начальный цвет.
    /// </summary>
    public class ColorPickerControl : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPickerControl),
                new PropertyMetadata(Colors.Black, OnSelectedColorChanged));

        /// <summary>
        /// Атрибуты кисти выбранного цвета
        /// </summary>
        public DrawingAttributes m_selectedDA = new DrawingAttributes();

        /// <summary>
        /// Вызывается после изменения выбранного цвета
        /// </summary>
        public EventHandler UpdateVisuals;

        private readonly Slider _alpha, _red, _green, _blue;
        private readonly FrameworkElement _alphaRow;
        private bool _isOpaque;
        private bool _updatingSliders;

        public ColorPickerControl()
        {
            var panel = new StackPanel();
            _alphaRow = AddRow(panel, "A", out _alpha);
            AddRow(panel, "R", out _red);
            AddRow(panel, "G", out _green);
            AddRow(panel, "B", out _blue);
            _alphaRow.Visibility = Visibility.Collapsed;
            Content = panel;
            UpdateSliders(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public Color StartingColor
        {
            get { return SelectedColor; }
            set { SelectedColor = value; }
        }

        /// <summary>
        /// Цвет несет прозрачность: показывается ползунок альфа-канала, иначе цвет непрозрачен
        /// </summary>
        public bool IsOpaque
        {
            get { return _isOpaque; }
            set
            {
                _isOpaque = value;
                _alphaRow.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                if (!value && SelectedColor.A != 255)
                    SelectedColor = Color.FromArgb(255, SelectedColor.R, SelectedColor.G, SelectedColor.B);
            }
        }

        private FrameworkElement AddRow(Panel panel, string name, out Slider slider)
        {
            var row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
            var label = new TextBlock { Text = name, Width = 16 };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);
            slider = new Slider { Minimum = 0, Maximum = 255, Width = 200, IsSnapToTickEnabled = true, TickFrequency = 1 };
            slider.ValueChanged += Slider_ValueChanged;
            row.Children.Add(slider);
            panel.Children.Add(row);
            return row;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_updatingSliders)
                return;
            SelectedColor = Color.FromArgb(_isOpaque ? (byte)_alpha.Value : (byte)255, (byte)_red.Value, (byte)_green.Value, (byte)_blue.Value);
        }

        private void UpdateSliders(Color color)
        {
            _updatingSliders = true;
            _alpha.Value = color.A;
            _red.Value = color.R;
            _green.Value = color.G;
            _blue.Value = color.B;
            _updatingSliders = false;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPickerControl)d;
            var color = (Color)e.NewValue;
            picker.UpdateSliders(color);
            picker.m_selectedDA.Color = color;
            picker.UpdateVisuals?.Invoke(picker, EventArgs.Empty);
        }
    }
}

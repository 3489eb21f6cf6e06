using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Controls.AutoCompleteTextBox
{
    /// <summary>
    /// Поле ввода с подсказками: строки ItemsSource, содержащие введённый текст (не более Limit),
    /// показываются во всплывающем списке; выбор подсказки заменяет текст
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        public readonly Popup popup;
        private readonly ListBox _list = new ListBox();
        private LimitedCollectionView _view;

        public AutoCompleteTextBox()
        {
            popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false, Child = _list };
            _list.MouseLeftButtonUp += (o, e) => Accept();
            _list.KeyUp += (o, e) =>
            {
                if (e.Key == Key.Enter) Accept();
                else if (e.Key == Key.Escape) popup.IsOpen = false;
            };
        }

        /// <summary>
        /// Наибольшее число подсказок
        /// </summary>
        public int Limit { get; set; } = 10;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(AutoCompleteTextBox), new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Строки подсказок
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteTextBox)d;
            var value = e.NewValue as IEnumerable;
            box._view = value == null ? null : new LimitedCollectionView(value) { Limit = box.Limit };
            box._list.ItemsSource = box._view;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_view == null || !IsKeyboardFocusWithin) return;
            var text = Text ?? "";
            _view.Filter = item => item != null && text.Length > 0 && item.ToString().Contains(text) && item.ToString() != text;
            popup.IsOpen = _view.Count > 0;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // стрелка вниз переводит в список открытых подсказок
            if (popup.IsOpen && (e.Key == Key.Down || e.Key == Key.Tab))
            {
                _list.SelectedIndex = 0;
                _list.Focus();
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        private void Accept()
        {
            if (_list.SelectedItem != null)
            {
                Text = _list.SelectedItem.ToString();
                CaretIndex = Text.Length;
            }
            popup.IsOpen = false;
            Focus();
        }
    }
}

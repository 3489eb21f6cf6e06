using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.SelbeLia.Dialogs
{
    /// <summary>
    /// Содержимое окна редактирования действия шага SFC: текст действия (свойство Designer.Font.Text) элемента
    /// из DataContext окна. Текст записывается в элемент при каждом изменении.
    /// </summary>
    public class ActionEditDialog : UserControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ActionEditDialog), new PropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// Свойство элемента с текстом
        /// </summary>
        protected virtual string TextPropertyName
        {
            get { return "Designer.Font.Text"; }
        }

        static ActionEditDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ActionEditDialog), new FrameworkPropertyMetadata(typeof(ActionEditDialog)));
        }

        public ActionEditDialog()
        {
            DataContextChanged += (s, e) => Text = Item?.GetPropertyValue<string>(TextPropertyName);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private ItemInstance Item
        {
            get { return (DataContext as VisualInstance)?.ItemInstance ?? DataContext as ItemInstance; }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (ActionEditDialog)d;
            var item = dialog.Item;
            if (item != null && item.GetPropertyValue<string>(dialog.TextPropertyName) != (string)e.NewValue)
                item.SetProperty(dialog.TextPropertyName, e.NewValue);
        }
    }
}

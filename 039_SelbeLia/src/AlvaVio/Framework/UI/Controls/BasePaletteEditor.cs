using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Базовый редактор палитры элементов: элементы библиотек по категориям, списком (таблицей) или значками.
    /// Наследники задают свой стиль.
    /// </summary>
    public class BasePaletteEditor : Control
    {
        public static readonly DependencyProperty IsTableViewProperty =
            DependencyProperty.Register("IsTableView", typeof(bool), typeof(BasePaletteEditor), new PropertyMetadata(false));

        static BasePaletteEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BasePaletteEditor), new FrameworkPropertyMetadata(typeof(BasePaletteEditor)));
        }

        /// <summary>
        /// Элементы палитры показываются таблицей, иначе значками
        /// </summary>
        public bool IsTableView
        {
            get { return (bool)GetValue(IsTableViewProperty); }
            set { SetValue(IsTableViewProperty, value); }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Редактор дерева элемента Root: дерево строит сервис представления (PresenterService) визуального
    /// экземпляра из DataContext по связи владения; клавиши навигации передаются этому сервису.
    /// </summary>
    public class TreeEditor : Control
    {
        public static readonly DependencyProperty RootProperty = DependencyProperty.Register("Root", typeof(ItemInstance), typeof(TreeEditor), new PropertyMetadata(OnRootChanged));

        public ItemInstance Root
        {
            get { return (ItemInstance)GetValue(RootProperty); }
            set { SetValue(RootProperty, value); }
        }

        static TreeEditor()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeEditor), new FrameworkPropertyMetadata(typeof(TreeEditor)));
        }

        public TreeEditor()
        {
            DataContextChanged += (o, e) => UpdatePresenter();
        }

        /// <summary>
        /// Сервис представления дерева
        /// </summary>
        public PresenterService Presenter
        {
            get { return (DataContext as VisualInstance)?.GetService<PresenterService>(); }
        }

        private static void OnRootChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeEditor)d).UpdatePresenter();
        }

        private void UpdatePresenter()
        {
            var presenter = Presenter;
            if (presenter == null || Root == null) return;
            presenter.UpdatePresenter(new ItemInstanceCollection { Root }, CommonLinks.Own);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            Presenter?.PreviewKeyDown(this, e);
        }
    }
}

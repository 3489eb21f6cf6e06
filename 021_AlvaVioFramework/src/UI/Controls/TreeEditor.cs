using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Редактор дерева элемента Root (по умолчанию - элемента визуального экземпляра из DataContext): дерево строит
    /// сервис представления (PresenterService) по связи владения; мышь и клавиши идут в сервис выделения (BaseEditor),
    /// клавиши навигации - в сервис представления; двойной щелчок и Enter открывают документ элемента.
    /// </summary>
    public class TreeEditor : BaseEditor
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
            var root = Root ?? (DataContext as VisualInstance)?.ItemInstance;
            if (presenter == null || root == null) return;
            presenter.UpdatePresenter(new ItemInstanceCollection { root }, CommonLinks.Own);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            Presenter?.PreviewKeyDown(this, e);
            if (!e.Handled && e.Key == Key.Return)
                e.Handled = OpenDoc(e.OriginalSource as DependencyObject);
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (!e.Handled)
                e.Handled = OpenDoc(e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// Открытие документа узла: команда OpenDocCommand (ProjectEditorControl) берет элемент из DataContext
        /// источника - имени узла в шаблоне CommonTreeItem, ближайшего к source (в нем или под ним)
        /// </summary>
        private static bool OpenDoc(DependencyObject source)
        {
            var target = FindItemElement(source);
            if (target == null || !EditorCommands.OpenDocCommand.CanExecute(null, target))
                return false;
            EditorCommands.OpenDocCommand.Execute(null, target);
            return true;
        }

        private static IInputElement FindItemElement(DependencyObject element)
        {
            for (var parent = element; parent != null; parent = VisualTreeHelper.GetParent(parent))
                if (parent is FrameworkElement fe && fe.DataContext is ItemInstance)
                    return fe;
            return FindItemChild(element);
        }

        private static IInputElement FindItemChild(DependencyObject element)
        {
            if (element == null)
                return null;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is FrameworkElement fe && fe.DataContext is ItemInstance)
                    return fe;
                var found = FindItemChild(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}

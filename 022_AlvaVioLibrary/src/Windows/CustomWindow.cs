using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace AlvaVio.Library.Windows
{
    /// <summary>
    /// Окно программы: общий стиль оформления (CommonStyle, его шаблон показывает кнопки по
    /// Minimazable, Maximazable и Closable), прозрачность, настройка наследников в OnInit и
    /// обработка закрытия в CustomWindow_Closing (ForcedClose закрывает без нее).
    /// </summary>
    public class CustomWindow : Window
    {
        public static readonly DependencyProperty MinimazableProperty =
            DependencyProperty.Register("Minimazable", typeof(bool), typeof(CustomWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty MaximazableProperty =
            DependencyProperty.Register("Maximazable", typeof(bool), typeof(CustomWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ClosableProperty =
            DependencyProperty.Register("Closable", typeof(bool), typeof(CustomWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsTransparentProperty =
            DependencyProperty.Register("IsTransparent", typeof(bool), typeof(CustomWindow),
                new PropertyMetadata(false, OnIsTransparentChanged));

        /// <summary>
        /// Стиль, который получают создаваемые окна (тема программы); null - стиль WPF по умолчанию.
        /// </summary>
        public static Style CommonStyle;

        private bool _forcedClose;

        /// <summary>
        /// The control the window hosts (its content).
        /// </summary>
        public object Control
        {
            get { return Content; }
        }

        public CustomWindow()
        {
            if (CommonStyle != null)
                Style = CommonStyle;
            Closing += OnClosing;
            // Кнопки заголовка из шаблона окна (Themes/Generic.xaml)
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => Close()));
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => WindowState = WindowState.Minimized));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand,
                (s, e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized));
            OnInit();
        }

        public CustomWindow(Window owner)
            : this()
        {
            Owner = owner;
        }

        public CustomWindow(IntPtr owner)
            : this()
        {
            new WindowInteropHelper(this).Owner = owner;
        }

        /// <summary>
        /// resOwner - элемент, ресурсы которого (стили, шаблоны) доступны окну.
        /// </summary>
        public CustomWindow(FrameworkElement resOwner)
            : this()
        {
            if (resOwner != null)
                Resources.MergedDictionaries.Add(resOwner.Resources);
        }

        public CustomWindow(IntPtr owner, FrameworkElement resOwner)
            : this(resOwner)
        {
            new WindowInteropHelper(this).Owner = owner;
        }

        public bool Minimazable
        {
            get { return (bool) GetValue(MinimazableProperty); }
            set { SetValue(MinimazableProperty, value); }
        }

        public bool Maximazable
        {
            get { return (bool) GetValue(MaximazableProperty); }
            set { SetValue(MaximazableProperty, value); }
        }

        /// <summary>
        /// false: пользователь не может закрыть окно (закрытие отменяется, кроме ForcedClose).
        /// </summary>
        public bool Closable
        {
            get { return (bool) GetValue(ClosableProperty); }
            set { SetValue(ClosableProperty, value); }
        }

        /// <summary>
        /// Окно без рамки с прозрачным фоном (задается до показа окна).
        /// </summary>
        public bool IsTransparent
        {
            get { return (bool) GetValue(IsTransparentProperty); }
            set { SetValue(IsTransparentProperty, value); }
        }

        private static void OnIsTransparentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (CustomWindow) d;
            if ((bool) e.NewValue)
                window.WindowStyle = WindowStyle.None;
            window.AllowsTransparency = (bool) e.NewValue;
        }

        /// <summary>
        /// Настройка окна наследником; вызывается из конструктора.
        /// </summary>
        protected virtual void OnInit()
        {
        }

        /// <summary>
        /// Закрытие окна (e.Cancel отменяет его); при ForcedClose не вызывается.
        /// </summary>
        protected virtual void CustomWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (_forcedClose)
                return;
            if (!Closable)
            {
                e.Cancel = true;
                return;
            }
            CustomWindow_Closing(sender, e);
        }

        /// <summary>
        /// Окно закрыто клавишей Escape (отказ от сделанных в нем изменений).
        /// </summary>
        public bool ClosedByEscape { get; private set; }

        /// <summary>
        /// Escape, не обработанный содержимым окна, закрывает окно.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && !e.Handled)
            {
                ClosedByEscape = true;
                e.Handled = true;
                Close();
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Закрывает окно без проверок Closable и CustomWindow_Closing.
        /// </summary>
        public void ForcedClose()
        {
            _forcedClose = true;
            Close();
        }
    }

    /// <summary>
    /// Окно с содержимым типа T (создается вместе с окном, SetWindowContent заменяет его).
    /// </summary>
    public class CustomWindow<T> : CustomWindow where T : new()
    {
        private T _windowContent = new T();

        public CustomWindow()
        {
            Content = _windowContent;
        }

        public CustomWindow(Window owner)
            : base(owner)
        {
            Content = _windowContent;
        }

        public CustomWindow(IntPtr owner)
            : base(owner)
        {
            Content = _windowContent;
        }

        public CustomWindow(FrameworkElement resOwner)
            : base(resOwner)
        {
            Content = _windowContent;
        }

        public CustomWindow(IntPtr owner, FrameworkElement resOwner)
            : base(owner, resOwner)
        {
            Content = _windowContent;
        }

        public T WindowContent
        {
            get { return _windowContent; }
        }

        protected void SetWindowContent(T content)
        {
            _windowContent = content;
            Content = content;
        }
    }
}

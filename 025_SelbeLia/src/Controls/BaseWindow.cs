using SelbeLia.Hlp;
using SelbeLia.Services.WindowService;
using System;
using System.ComponentModel;
using System.Windows;

namespace SelbeLia.Controls
{
    /// <summary>
    /// Задаёт базовый класс для окон с учётом событий приложения
    /// </summary>
    public abstract class BaseWindow : Window
    {
        /// <summary>
        /// Создание экземпляра класса <see cref="BaseWindow"/>
        /// </summary>
        public BaseWindow()
        {
            // The service is taken once here; the window registers with it on Loaded and leaves it
            // on Closed.
            WindowsService = SelbeLiaHlp.Instance.GetService<WindowsManagementService>();

            Loaded += Window_Loaded;
            Closing += Window_Closing;
            Closed += Window_Closed;
        }

        /// <summary>
        /// Сервис управления окнами
        /// </summary>
        public WindowsManagementService WindowsService { get; private set; }

        #region Handlers

        /// <summary>
        /// Вызывается, когда <see cref="BaseWindow"/> загружен и отображается
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные о событии.</param>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Происходит перед закрытием <see cref="BaseWindow"/>
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные о событии.</param>
        protected virtual void OnClosing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Вызывается, когда <see cref="BaseWindow"/> закрыт
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные о событии.</param>
        protected virtual void OnClosed(object sender, EventArgs e)
        {
        }

        #endregion

        #region Event Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered before derived OnLoaded runs, so overrides already see the window in the
            // manager.
            WindowsService.AddInternalWindow(this);
            OnLoaded(sender, e);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            OnClosing(sender, e);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Derived cleanup runs while the window is still registered; the service reference is
            // then cleared, so it must not be used after Closed.
            OnClosed(sender, e);
            WindowsService.RemoveInternalWindow(this);
            WindowsService = null;
        }

        #endregion
    }
}

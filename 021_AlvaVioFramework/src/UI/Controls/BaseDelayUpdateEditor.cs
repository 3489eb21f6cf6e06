using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Панель, следующая за выделением с задержкой: новое значение SelectedItem запоминается,
    /// а SetSelection вызывается отложенно, если наследник не просит пропустить обновление.
    /// </summary>
    public abstract class BaseDelayUpdateEditor : Control, IDisposable, INotifyPropertyChanged
    {
        public static DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object),
            typeof(BaseDelayUpdateEditor), new PropertyMetadata(OnSelectedItemPropertyChanged));

        protected const int DelayUpdate = 100;

        /// <summary>
        /// Запрет обновления панелей по выделению (на время перетаскивания)
        /// </summary>
        public static bool DenySelect;

        protected bool Disposed;

        private IUIService _serv;

        public event PropertyChangedEventHandler PropertyChanged;

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Последнее выделение, ещё не переданное в SetSelection
        /// </summary>
        protected object NewSel { get; set; }

        /// <summary>
        /// Выделение, которое NewSel сменило
        /// </summary>
        protected object OldSel { get; set; }

        protected IUIService Serv
        {
            get { return _serv ?? (_serv = SystemServices.Instance.GetService<IUIService>()); }
        }

        /// <summary>
        /// Сервис хоста редактора, к которому относится панель (по её DataContext)
        /// </summary>
        protected HostService HostService
        {
            get { return (DataContext as VisualInstance)?.FindService<HostService>(true); }
        }

        public virtual void Dispose()
        {
            if (Disposed)
                return;
            Disposed = true;
            BindingOperations.ClearAllBindings(this);
            SelectedItem = null;
            NewSel = null;
            _serv = null;
        }

        /// <summary>
        /// true - обновление по выделению сейчас не выполняется
        /// </summary>
        protected abstract bool SkipTPerformance();

        /// <summary>
        /// Применение выделения NewSel
        /// </summary>
        protected abstract void SetSelection();

        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (BaseDelayUpdateEditor)d;
            if (editor.Disposed)
                return;
            editor.NewSel = e.NewValue;
            editor.OldSel = e.OldValue;
            editor.Serv?.LazyInvoke(editor.DelayedSetSelection, DelayUpdate, false);
        }

        private void DelayedSetSelection()
        {
            if (Disposed || SkipTPerformance())
                return;
            SetSelection();
        }
    }
}

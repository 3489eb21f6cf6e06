/*
 * Shows settings save and load controls with a colored status line driven by a view model, and can
 * hide itself when the settings provider is the default one. InitializeInternal passes HostObject
 * to the view model and then subscribes to its PropertyChanged, and DisposeInternal undoes both in
 * reverse order. Each view model change flows one way into the control: a provider name change is
 * copied into the SettingsProviderName dependency property. A sync state change becomes a message
 * and brush, is re-raised as SettingsSyncStateChanged, and makes WPF re-query command
 * availability. CheckSettingsProvider and UpdateSettingsProvider let the host switch visibility
 * based on whether the current provider is the default.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SelbeLia.Controls
{
    /// <summary>
    /// Отображает отображает кнопки сохранения и загрузки настроек
    /// </summary>
    public partial class SettingsSyncControl : DataControl
    {
        /// <summary>
        /// Событие изменения состояния синхронизации
        /// </summary>
        public event SettingsSyncStateHandler SettingsSyncStateChanged;

        #region Init

        /// <summary>
        /// Конструктор
        /// </summary>
        public SettingsSyncControl()
            : base()
        {
            // The constructor only loads the XAML; the view model is not touched here and gets its
            // host and event subscription later in InitializeInternal.
            InitializeComponent();
        }

        /// <summary>
        /// Получить ViewModel
        /// </summary>
        public SettingsSyncViewModel ViewModel
        {
            // Read-only access to the same view model instance that InitializeInternal initializes
            // and DisposeInternal disposes, so callers should not use it after disposal.
            get { return _viewModel; }
        }

        /// <summary>
        /// Провайдер настроек, используемый в проекте
        /// </summary>
        public static readonly DependencyProperty SettingsProviderNameProperty =
            DependencyProperty.Register("SettingsProviderName", typeof(string), typeof(SettingsSyncControl),
                new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Провайдер настроек, используемый в проекте
        /// </summary>
        public string SettingsProviderName
        {
            get { return (string)GetValue(SettingsProviderNameProperty); }
            // SetCurrentValue changes the effective value without replacing a binding or a value
            // set in XAML, whereas SetValue would discard such a binding.
            set { SetCurrentValue(SettingsProviderNameProperty, value); }
        }

        /// <summary>
        /// Выполняется при инициализации представления
        /// </summary>
        protected override void InitializeInternal()
        {
            // The view model is initialized before the handler is attached, so any property
            // changes raised during Initialize are not handled by this control.
            _viewModel.Initialize(HostObject);
            _viewModel.PropertyChanged += _viewModel_PropertyChanged;
        }
        /// <summary>
        /// Выполняется при окончании работы представления
        /// </summary>
        protected override void DisposeInternal()
        {
            // Detaching first means the disposed view model keeps no delegate pointing back at
            // this control and no state updates arrive while it shuts down.
            _viewModel.PropertyChanged -= _viewModel_PropertyChanged;
            _viewModel.Dispose();
        }
        #endregion      

        /// <summary>
        /// Проверить провайдер сохранения настроек, его и кнопки его использующие показывать при установке не по-умолчанию
        /// </summary>
        /// <param name="isCollapsedIfDefault">Прятать, если провайдер по умолчанию</param>
        public void CheckSettingsProvider(bool isCollapsedIfDefault)
        {
            // Hiding needs both conditions: (true, default provider) gives Collapsed, (true,
            // non-default) gives Visible, and false as the argument always gives Visible.
            // Collapsed also removes the control from layout, unlike Hidden.
            if (isCollapsedIfDefault && _viewModel.SettingsProvider.IsDefault)
            {
                Visibility = Visibility.Collapsed;
                return;
            }
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Обновить провайдер настроек и видимость кнопок на форме согласно ему
        /// </summary>
        /// <param name="isCollapsedIfDefault">Прятать, если провайдер по умолчанию</param>
        public void UpdateSettingsProvider(bool isCollapsedIfDefault)
        {
            // The provider is refreshed before the check so that CheckSettingsProvider reads
            // IsDefault of the new provider, not the previous one.
            _viewModel.UpdateSettingsProvider();
            CheckSettingsProvider(isCollapsedIfDefault);
        }

        /// <summary>
        /// Следим за изменениями в ViewModel
        /// </summary>
        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as exact literal strings, so they must equal the names
            // the view model puts into PropertyChangedEventArgs; other names are ignored.
            if (e.PropertyName == "SettingsProviderName")
            {
                //Меняем провайдер настроек
                SettingsProviderName = _viewModel.SettingsProviderName;
            }
            else if (e.PropertyName == "SyncState")
            {
                //Отображаем состояние синхронизации
                switch (_viewModel.SyncState)
                {
                    // Brushes follow one scheme: green for operations in progress and for a
                    // restored connection, red for every failure, black for completed states and
                    // for None. A state value with no case here leaves the previous text and color
                    // on screen.
                    case SyncStateType.None:
                        _txtBlcState.Text = string.Empty;
                        _txtBlcState.Foreground = Brushes.Black;
                        break;
                    case SyncStateType.Loading:
                        _txtBlcState.Text = "Настройки загружаются из БД...";
                        _txtBlcState.Foreground = Brushes.Green;
                        break;
                    case SyncStateType.LoadingFailed:
                        _txtBlcState.Text = "Не удалось загрузить настройки из БД";
                        _txtBlcState.Foreground = Brushes.Red;
                        break;
                    case SyncStateType.Loaded:
                        _txtBlcState.Text = "Настройки загружены из БД";
                        _txtBlcState.Foreground = Brushes.Black;
                        break;
                    case SyncStateType.Saving:
                        _txtBlcState.Text = "Настройки сохраняются в БД...";
                        _txtBlcState.Foreground = Brushes.Green;
                        break;
                    case SyncStateType.SavingFailed:
                        _txtBlcState.Text = "Не удалось сохранить настройки в БД";
                        _txtBlcState.Foreground = Brushes.Red;
                        break;
                    case SyncStateType.Saved:
                        _txtBlcState.Text = "Настройки сохранены в БД";
                        _txtBlcState.Foreground = Brushes.Black;
                        break;
                    case SyncStateType.Deleting:
                        _txtBlcState.Text = "Настройки удаляются из БД...";
                        _txtBlcState.Foreground = Brushes.Green;
                        break;
                    case SyncStateType.DeletingFailed:
                        _txtBlcState.Text = "Не удалось удалить настройки из БД";
                        _txtBlcState.Foreground = Brushes.Red;
                        break;
                    case SyncStateType.Deleted:
                        _txtBlcState.Text = "Настройки удалены из БД";
                        _txtBlcState.Foreground = Brushes.Black;
                        break;
                    case SyncStateType.Synchronizing:
                        _txtBlcState.Text = "Настройки синхронизируются...";
                        _txtBlcState.Foreground = Brushes.Green;
                        break;
                    case SyncStateType.SynchronizingLoadFailed:
                        _txtBlcState.Text = "Ошибка синхронизации. Не удалось загрузить настройки из БД";
                        _txtBlcState.Foreground = Brushes.Red;
                        break;
                    case SyncStateType.SynchronizingDeleteFailed:
                        _txtBlcState.Text = "Ошибка синхронизации. Не удалось удалить настройки из БД";
                        _txtBlcState.Foreground = Brushes.Red;
                        break;
                    case SyncStateType.Synchronized:
                        _txtBlcState.Text = "Настройки синхронизированы";
                        _txtBlcState.Foreground = Brushes.Black;
                        break;
                    case SyncStateType.ConnectionFailed:
                        _txtBlcState.Text = "Отсутствует связь с БД";
                        _txtBlcState.Foreground = Brushes.Red;
                        break;
                    case SyncStateType.ConnectionRestored:
                        _txtBlcState.Text = "Восстановлена связь с БД";
                        _txtBlcState.Foreground = Brushes.Green;
                        break;
                }
                // The null check skips raising the event when nobody has subscribed; the event
                // fires only after the text is updated and carries the current SyncState.
                // Afterwards InvalidateRequerySuggested makes WPF re-evaluate CanExecute of
                // commands, so buttons enable or disable to match the new state.
                if (SettingsSyncStateChanged != null)
                    SettingsSyncStateChanged(this, new SettingsSyncStateEventArgs(_viewModel.SyncState));
                //Обновляем статус команд
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}

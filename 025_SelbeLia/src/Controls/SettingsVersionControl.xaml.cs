/*
 * Shows the version state of settings held by a view model as a status line and a button label.
 * InitializeInternal hands the host object to the view model, subscribes to its PropertyChanged
 * and renders the current state once. Each later VersionState change re-renders through
 * UpdateVersionState, which also raises SettingsVersionStateChanged and asks WPF to re-query
 * commands. A change of the view model's SettingsProviderName is copied into the
 * SettingsProviderName dependency property. DisposeInternal undoes the subscription before
 * disposing the view model.
 */
namespace SelbeLia.Controls
{
using System.Windows;
using System.Windows.Controls;   
using System.Windows.Input;
using System.Windows.Media;

    public partial class SettingsVersionControl : DataControl
    {
        #region Events

        /// <summary>
        /// Raised at the end of each UpdateVersionState call, carrying the view model's
        /// VersionState at that moment.
        /// </summary>
        public event SettingsVersionStateHandler SettingsVersionStateChanged;

        #endregion //Events

        #region Fields

        /// <summary>
        /// Defaults to an empty string until the view model reports a provider name through
        /// PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty SettingsProviderNameProperty = DependencyProperty.Register("SettingsProviderName", typeof(string), typeof(SettingsVersionControl), new UIPropertyMetadata(string.Empty));

        #endregion // Fields

        #region Ctor

        public SettingsVersionControl()
        {
            this.InitializeComponent();
        }

        #endregion // Ctor

        #region Properties
        
        /// <summary>
        /// Read-only access to the view model this control drives; there is no setter.
        /// </summary>
        public SettingsVersionViewModel ViewModel
        {
            get
            {
                return this._viewModel;
            }
        }

        public string SettingsProviderName
        {
            get
            {
                return (string)this.GetValue(SettingsVersionControl.SettingsProviderNameProperty);
            }
            set
            {
                // SetCurrentValue changes the value without replacing a binding or style setter on
                // the property, which SetValue would override with a local value.
                this.SetCurrentValue(SettingsVersionControl.SettingsProviderNameProperty, value);
            }
        }
        
        #endregion Properties

        #region Methods

        /// <summary>
        /// The subscription is made after Initialize, so changes raised inside Initialize are not
        /// handled; the direct UpdateVersionState call then renders whatever state Initialize left.
        /// </summary>
        protected override void InitializeInternal()
        {
            this._viewModel.Initialize(this.HostObject);
            this._viewModel.PropertyChanged += this._viewModel_PropertyChanged;

            this.UpdateVersionState();
        }

        /// <summary>
        /// Unsubscribing before Dispose means change notifications raised while the view model is
        /// disposed no longer update this control.
        /// </summary>
        protected override void DisposeInternal()
        {
            this._viewModel.PropertyChanged -= this._viewModel_PropertyChanged;
            this._viewModel.Dispose();
        }

        /// <summary>
        /// Обновляет состояние.
        /// </summary>
        private void UpdateVersionState()
        {
            // Only AutoUpdated changes the button to refreshing the displayed data; every other
            // state, None included, shows the update-from-database label.
            if (this._viewModel.VersionState == VersionStateType.AutoUpdated)
            {
                this._btnUpdateVersion.Content = "Обновить данные";
                this._btnUpdateVersion.ToolTip = "Обновить отображаемые данные до актуальной версии";
            }
            else
            {
                this._btnUpdateVersion.Content = "Обновить версию из БД";
                this._btnUpdateVersion.ToolTip = "Обновить текущую версию настроек до актуальной версии из БД";
            }

            // Sets the text and colour for each known state, with red for failures, green for
            // checks or updates in progress, and black otherwise. A value not listed leaves the
            // previous text and colour unchanged.
            switch (this._viewModel.VersionState)
            {
                case VersionStateType.None:
                    this._txtBlcState.Text = string.Empty;
                    this._txtBlcState.Foreground = Brushes.Black;
                    break;
                case VersionStateType.Checking:
                    this._txtBlcState.Text = "Проверяется версия настроек в БД...";
                    this._txtBlcState.Foreground = Brushes.Green;
                    break;
                case VersionStateType.CheckingFailed:
                    this._txtBlcState.Text = "Текущая версия настроек устарела";
                    this._txtBlcState.Foreground = Brushes.Red;
                    break;
                case VersionStateType.Checked:
                    this._txtBlcState.Text = "Текущая версия настроек актуальна";
                    this._txtBlcState.Foreground = Brushes.Black;
                    break;
                case VersionStateType.Updating:
                    this._txtBlcState.Text = "Обновляется версия настроек из БД...";
                    this._txtBlcState.Foreground = Brushes.Green;
                    break;
                case VersionStateType.UpdatingFailed:
                    this._txtBlcState.Text = "Не удалось обновить версию настроек из БД";
                    this._txtBlcState.Foreground = Brushes.Red;
                    break;
                case VersionStateType.Updated:
                    this._txtBlcState.Text = "Настройки обновлены";
                    this._txtBlcState.Foreground = Brushes.Black;
                    break;
                case VersionStateType.AutoUpdated:
                    this._txtBlcState.Text = "Необходимо обновить отображаемые данные";
                    this._txtBlcState.Foreground = Brushes.Red;
                    break;
                case VersionStateType.ConnectionFailed:
                    this._txtBlcState.Text = "Отсутствует связь с БД. Запрещено изменение настроек.";
                    this._txtBlcState.Foreground = Brushes.Red;
                    break;
                case VersionStateType.ConnectionRestored:
                    this._txtBlcState.Text = "Восстановлена связь с БД. Разрешено изменение настроек.";
                    this._txtBlcState.Foreground = Brushes.Green;
                    break;
            }

            // Subscribers are notified even when the state is one the switch left unchanged.
            if (this.SettingsVersionStateChanged != null)
                this.SettingsVersionStateChanged(this, new SettingsVersionStateEventArgs(this._viewModel.VersionState));

            // Makes WPF re-run CanExecute on commands, so buttons bound to them enable or disable
            // for the new state without waiting for user input.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion //Methods

        #region Event Handling

        /// <summary>
        /// Only the two property names below are handled; other view model notifications are
        /// ignored. The names are compared as exact, case-sensitive strings.
        /// </summary>
        void _viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SettingsProviderName")
            {
                this.SettingsProviderName = this._viewModel.SettingsProviderName;
            }
            else if (e.PropertyName == "VersionState")
            {
                this.UpdateVersionState();
            }
        }

        #endregion //Event Handling
    }
}

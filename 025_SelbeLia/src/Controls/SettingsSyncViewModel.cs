/*
 * Runs load, save, delete and synchronize operations on stored settings through ISettingsService,
 * each on a dedicated background Thread kept in _thread. Every operation sets _isCommandExecuting
 * and an in-progress SyncState first. The worker then posts a callback through
 * SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke, which maps the tri-state bool? result to a final
 * SyncState and clears _thread and _isCommandExecuting. Because every CanExecute checks
 * _isCommandExecuting, the commands cannot start a second operation while one is running.
 * InitializeInternal must run first, since it obtains the service that UpdateSettingsProvider and
 * every command depend on, and DisposeInternal waits for any running worker before dropping these
 * references.
 */
using AlvaVio.Library;
using AlvaVio.Library.MVVM.Commands;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLia.Services;
using SelbeLia.ViewModels;
using System;
using System.Threading;

namespace SelbeLia.Controls
{
    /// <summary>
    /// Аргументы события статуса работы с настройками
    /// </summary>
    public class SettingsSyncStateEventArgs : EventArgs
    {
        /// <summary>
        /// The state carried by this event argument, set once in the constructor.
        /// </summary>
        public readonly SyncStateType SyncState;

        public SettingsSyncStateEventArgs(SyncStateType syncState)
        {
            SyncState = syncState;
        }
    }

    /// <summary>
    /// Модель представления синхронизации сохраненных настроек
    /// </summary>
    public class SettingsSyncViewModel : DataViewModel
    {
        #region Constructors

        public SettingsSyncViewModel()
        {
            LoadSettingsCommand = new RelayCommand(LoadSettings_Executed, LoadSettings_CanExecute);
            SaveSettingsCommand = new RelayCommand(SaveSettings_Executed, SaveSettings_CanExecute);
            DeleteSettingsCommand = new RelayCommand(DeleteSettings_Executed, DeleteSettings_CanExecute);
            SynchronizeSettingsCommand = new RelayCommand(SynchronizeSettings_Executed, SynchronizeSettings_CanExecute);
        }

        #endregion

        #region Methods

        protected override void InitializeInternal()
        {
            // The service is fetched before UpdateSettingsProvider runs, because that method reads
            // SecurityService from it.
            _settingsService = HostObject.Project.GetService<ISettingsService>();
            UpdateSettingsProvider();
        }

        protected override void DisposeInternal()
        {
            // Waits up to 60 seconds for a running operation. If the worker has not finished by
            // then, Abort is tried, and any exception that raises is only traced.
            if (_thread != null)
            {
                if (!_thread.Join(TimeSpan.FromSeconds(60)))
                {
                    try
                    {
                        _thread.Abort();
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(false, ex);
                    }
                }

                _thread = null;
            }

            _settingsService = null;
            _settingsProvider = null;
            _settingsProviderName = null;
        }

        /// <summary>
        /// Rereads the provider from the service's common settings and publishes its FullName.
        /// SynchronizeSettings_CanExecute depends on the provider stored here.
        /// </summary>
        public void UpdateSettingsProvider()
        {
            _settingsProvider = _settingsService.SecurityService.CommonSettings.SettingsProvider;
            SettingsProviderName = _settingsProvider.FullName;
        }

        #endregion

        #region Private Fields

        private ISettingsService _settingsService;
        private ProviderInfo _settingsProvider;
        private Thread _thread;
        /// <summary>
        /// True from the moment a command starts until its completion callback runs. All four
        /// CanExecute methods return false while it is set.
        /// </summary>
        private bool _isCommandExecuting;

        private SyncStateType _syncState;
        private string _settingsProviderName;

        #endregion

        #region Public Properties

        public ProviderInfo SettingsProvider => _settingsProvider;


        public SyncStateType SyncState
        {
            get => _syncState;
            set
            {
                if (_syncState == value)
                    return;

                _syncState = value;
                NotifyPropertyChanged(nameof(SyncState));
            }
        }

        public string SettingsProviderName
        {
            get => _settingsProviderName;
            set
            {
                if (_settingsProviderName == value)
                    return;

                _settingsProviderName = value;
                NotifyPropertyChanged(nameof(SettingsProviderName));
            }
        }

        #endregion

        #region Commands

        public RelayCommand LoadSettingsCommand { get; set; }

        public RelayCommand SaveSettingsCommand { get; set; }

        public RelayCommand DeleteSettingsCommand { get; set; }

        public RelayCommand SynchronizeSettingsCommand { get; set; }

        /// <summary>
        /// Follows the pattern shared by the save and delete commands. The flag and the in-progress
        /// state are set on the calling thread, the service call runs on the new thread, and the
        /// final state is applied inside the posted callback.
        /// </summary>
        private void LoadSettings_Executed()
        {
            _isCommandExecuting = true;
            SyncState = SyncStateType.Loading;
            _thread = new Thread(() =>
            {
                try
                {
                    // The argument true is passed to LoadAllSettings unchanged. Synchronize
                    // instead passes a value that depends on RTManager.HasInstance.
                    bool? result = _settingsService.LoadAllSettings(true);

                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        if (result == true) /// загрузка успешно завершилась
                            SyncState = SyncStateType.Loaded;
                        else if (result == false) /// ошибка при загрузке
                            SyncState = SyncStateType.LoadingFailed;
                        else /// ошибка соединения с хранилищем
                            SyncState = SyncStateType.ConnectionFailed;
                        _isCommandExecuting = false;
                    }));
                }
                catch (Exception ex)
                {
                    // If the service throws, the load is reported as failed and the commands are
                    // enabled again.
                    TimedTrace.WriteException(false, ex);
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        SyncState = SyncStateType.LoadingFailed;
                        _isCommandExecuting = false;
                    }));
                }
            });
            _thread.Start();
        }

        private bool LoadSettings_CanExecute()
        {
            return !_isCommandExecuting;
        }

        private void SaveSettings_Executed()
        {
            _isCommandExecuting = true;
            SyncState = SyncStateType.Saving;
            _thread = new Thread(() =>
            {
                try
                {
                    // Same flow as loading. A null result maps to ConnectionFailed and an
                    // exception maps to SavingFailed.
                    bool? result = _settingsService.SaveAllSettings();

                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        if (result == true) /// сохранение успешно завершилось
                            SyncState = SyncStateType.Saved;
                        else if (result == false) /// ошибка при сохранении
                            SyncState = SyncStateType.SavingFailed;
                        else /// ошибка соединения с хранилищем
                            SyncState = SyncStateType.ConnectionFailed;
                        _isCommandExecuting = false;
                    }));

                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        SyncState = SyncStateType.SavingFailed;
                        _isCommandExecuting = false;
                    }));
                }
            });
            _thread.Start();
        }

        private bool SaveSettings_CanExecute()
        {
            return !_isCommandExecuting;
        }

        private void DeleteSettings_Executed()
        {
            _isCommandExecuting = true;
            SyncState = SyncStateType.Deleting;
            _thread = new Thread(() =>
            {
                try
                {
                    // Same flow as loading. A null result maps to ConnectionFailed and an
                    // exception maps to DeletingFailed.
                    bool? result = _settingsService.DeleteAllSettings();

                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        if (result == true) /// удаление успешно завершилось
                            SyncState = SyncStateType.Deleted;
                        else if (result == false) /// ошибка при удалении
                            SyncState = SyncStateType.DeletingFailed;
                        else /// ошибка соединения с хранилищем
                            SyncState = SyncStateType.ConnectionFailed;
                        _isCommandExecuting = false;
                    }));

                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        SyncState = SyncStateType.DeletingFailed;
                        _isCommandExecuting = false;
                    }));
                }
            });
            _thread.Start();
        }

        private bool DeleteSettings_CanExecute()
        {
            return !_isCommandExecuting;
        }

        /// <summary>
        /// Moves stored settings into the project after asking the user. If stored settings exist,
        /// Yes loads and then deletes them, No only deletes them, and Cancel does neither. A false
        /// or null result from IsExistSettings ends with None, and any exception also ends with
        /// None.
        /// </summary>
        private void SynchronizeSettings_Executed()
        {
            _isCommandExecuting = true;
            SyncState = SyncStateType.Synchronizing;

            _thread = new Thread(() =>
            {
                try
                {
                    bool? result = _settingsService.IsExistSettings(); 
                    // A null result, meaning the existence check could not be answered, is handled
                    // the same as false.
                    bool needLoadSettings = result == true;
                    if (needLoadSettings)
                    {
                        bool needDeleteSettings = true;

                        // Invoke is used here rather than BeginInvoke because the worker reads
                        // needLoadSettings and needDeleteSettings as soon as the question has been
                        // answered.
                        SelbeLiaHlp.Instance.ThreadHolder.Invoke(new Action(() =>
                        {
                            var mesResult = SelbeLiaHlp.Instance.AskUser("В базе данных (БД) режима исполнения обнаружены настройки, измененные ранее в одном из сеансов режима исполнения или сохраненные в режиме разработки.\nПеренести настройки из БД в проект?\n1. Да - проектные настройки заменятся настройками из БД. Настройки в БД будут удалены.\n2. Нет - настройки в проекте останутся без изменений. Настройки в БД будут удалены.\n3. Отмена - настройки в проекте и в БД останутся без изменений.",
                                System.Windows.Forms.MessageBoxButtons.YesNoCancel);

                            if (mesResult == System.Windows.Forms.DialogResult.Yes)
                                return;

                            needLoadSettings = false;
                            if (mesResult == System.Windows.Forms.DialogResult.Cancel)
                                needDeleteSettings = false;
                        }));

                        // When loading is skipped, resultLoad is false. The load argument is true
                        // only when no RTManager instance exists.
                        bool? resultLoad = needLoadSettings ? _settingsService.LoadAllSettings(!RTManager.HasInstance) : false;
                    
                        // Deletion runs only if the user did not cancel and either the load
                        // succeeded or no load was requested. For example, Yes followed by a null
                        // load result skips deletion and falls through to ConnectionFailed.
                        if ((needDeleteSettings) && ((needLoadSettings && resultLoad == true) || !needLoadSettings))
                        {
                            bool? resultDelete = _settingsService.DeleteAllSettings();


                            SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                            {
                                _thread = null;
                                // Both false and null map to DeletingFailed here, so a connection
                                // failure is not reported separately.
                                SyncState = resultDelete == true ? SyncStateType.Deleted : SyncStateType.DeletingFailed;
                                _isCommandExecuting = false;
                            }));

                        }
                        else
                        {
                            SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                            {
                                _thread = null;
                                // Reached on Cancel (None) or after a failed load, where the failure
                                // is reported.
                                SyncState = !needDeleteSettings ? SyncStateType.None : (resultLoad == false ? SyncStateType.LoadingFailed : SyncStateType.ConnectionFailed);
                                _isCommandExecuting = false;
                            }));
                        }
                    }
                    else
                    {
                        /// иначе
                        /// нет никаких настроек - ни в проекте, ни в режиме исполнения - нет операции
                        
                        SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                        {
                            _thread = null;
                            SyncState = SyncStateType.None;
                            _isCommandExecuting = false;
                        }));
                    }
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                    SelbeLiaHlp.Instance.ThreadHolder.BeginInvoke(new Action(() =>
                    {
                        _thread = null;
                        SyncState = SyncStateType.None;
                        _isCommandExecuting = false;
                    }));
                }
            });
            _thread.Start();
        }

        private bool SynchronizeSettings_CanExecute()
        {
            // Synchronizing also requires a provider that is marked IsDefault, so it stays
            // disabled until UpdateSettingsProvider has stored such a provider.
            return !_isCommandExecuting && _settingsProvider != null && _settingsProvider.IsDefault;
        }

        #endregion
    }
}

/*
 * Backs the settings dialog: it registers itself on TrayBus, asks for the current settings at
 * construction, and fills its four properties when the GetSettingsResponse arrives. Either OK
 * command sends the properties back in a SetSettingsRequest. Property setters mark
 * IsSettingsChanged, and the service-side values also mark IsServiceSettingsChanged; these flags,
 * together with an InstanceCount from 0 to 99, decide which OK command can run. A
 * SetSettingsResponse closes the dialog, and Dispose ends the bus registration.
 */
namespace SolreVel.Vm
{
    using System;
    using System.ComponentModel;
    using System.Security;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Bus;
    using Common;
    using SoltaRio.Shared.Dtos.Processes;

    /// <summary>
    /// Модель вида настроек ПО
    /// </summary>
    public class SettingsVm : ClientSettingsVmBase,
        INotifyPropertyChanged,
        IDisposable,
        Bus.IResponseHandler<SetSettingsResponse>,
        Bus.IResponseHandler<GetSettingsResponse>
    {
        /// <summary>
        /// Static, so one lock is shared by every SettingsVm instance and serializes their
        /// GetSettingsResponse handling.
        /// </summary>
        private static object SyncLock = new object();

        private bool _Autostart;

        private int _InstanceCount;

        private string _WorkFolder;

        /// <summary>
        /// Аргументы командной строки mPLC
        /// </summary>
        private string _MplcArgs;

        public bool Autostart
        {
            get => _Autostart;

            set
            {
                // Autostart only sets IsSettingsChanged, so an Autostart-only edit enables
                // OkCommand but not OkAndResetCommand.
                if (_Autostart != value)
                {
                    // Change flags are skipped while _IsBusy is set; the value is still stored and
                    // announced.
                    if (!_IsBusy)
                    {
                        IsSettingsChanged = true;
                    }
                }

                _Autostart = value;
                RaisePropertyChanged(nameof(Autostart));
            }
        }

        /// <summary>
        /// Количество экземпляров приложения mPLC, которое будет производить запуск сервис
        /// </summary>
        public int InstanceCount
        {
            get => _InstanceCount;

            set
            {
                // A changed count sets both flags, so both OK commands can run while the count
                // stays in range.
                if (_InstanceCount != value)
                {
                    if (!_IsBusy)
                    {
                        IsServiceSettingsChanged = true;
                        IsSettingsChanged = true;
                    }
                }

                _InstanceCount = value;
                RaisePropertyChanged(nameof(InstanceCount));
                // Null-conditional because the commands are assigned only after LoadData in the
                // constructor, so they can still be null when this setter runs.
                OkAndResetCommand?.RaiseCanExecuteChanged();
                OkCommand?.RaiseCanExecuteChanged();
            }
        }

        public string WorkFolder
        {
            get => _WorkFolder;

            set
            {
                // Removes / * ? " < > | before comparing; backslash and colon stay, so "C:\Da*ta?"
                // becomes "C:\Data", and no change is flagged if that equals the stored value.
                // Null and empty pass through untouched.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("/", string.Empty);
                    value = value.Replace("*", string.Empty);
                    value = value.Replace("?", string.Empty);
                    value = value.Replace("\"", string.Empty);
                    value = value.Replace("<", string.Empty);
                    value = value.Replace(">", string.Empty);
                    value = value.Replace("|", string.Empty);
                }

                if (_WorkFolder != value)
                {
                    if (!_IsBusy)
                    {
                        IsServiceSettingsChanged = true;
                        IsSettingsChanged = true;
                    }
                }

                _WorkFolder = value;
                RaisePropertyChanged(nameof(WorkFolder));
            }
        }

        /// <summary>
        /// Аргументы, используемые при запуске mPLC
        /// </summary>
        public string MplcArgs
        {
            get => _MplcArgs;
            set
            {
                // Null is stored as an empty string, so switching between null and "" never counts
                // as a change.
                value = value ?? string.Empty;

                if (_MplcArgs != value)
                {
                    if (!_IsBusy)
                    {
                        IsSettingsChanged = true;
                        IsServiceSettingsChanged = true;
                    }
                }

                _MplcArgs = value;
                RaisePropertyChanged(nameof(MplcArgs));
                OkAndResetCommand?.RaiseCanExecuteChanged();
                OkCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Применить параметры, не прерывая работающие экземпляры mPLC
        /// </summary>
        public VmCommand OkCommand { get; private set; }

        /// <summary>
        /// Закрыть вид без принятия измениний
        /// </summary>
        public override ICommand CancelCommand { get; protected set; }

        /// <summary>
        /// Применить параметры со сбросом запущенных процессов
        /// </summary>
        public VmCommand OkAndResetCommand { get; private set; }

        /// <summary>
        /// Открывает папку, отображаемую в WorkFolder
        /// </summary>
        public VmCommand OpenFolderCommand { get; private set; }

        public VmCommand BrowseCommand { get; private set; }

        private bool _IsServiceSettingsChanged;

        /// <summary>
        /// Each assignment refreshes OkAndResetCommand's CanExecute, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsServiceSettingsChanged
        {
            get => _IsServiceSettingsChanged;
            private set
            {
                _IsServiceSettingsChanged = value;
                this.OkAndResetCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Generated once per instance as 32 hex digits and sent with every Get and Set request
        /// from this instance.
        /// </summary>
        private readonly string _token = Guid.NewGuid().ToString("N");

        private System.IDisposable _registerToken;

        public SettingsVm()
        {
            // Registration comes before LoadData, so this instance is on the bus before its
            // GetSettingsRequest is raised; Dispose releases the returned IDisposable.
            this._registerToken = (TrayBus.Instance as TrayBus).RegisterInstance(this);

            LoadData();

            // Sends the settings with ResetProcesses true; enabled only when a service-side value
            // changed and InstanceCount is within 0..99, so 100 or -1 disables it.
            this.OkAndResetCommand = new VmCommand(
                x =>
                {
                    // Busy stays set until HandleResponse(SetSettingsResponse) clears it.
                    IsBusy = true;
                    TrayBus.Instance.Raise(new SetSettingsRequest
                    {
                        Token = this._token,
                        NewSettings = new SettingsInfo
                        {
                            Autostart = this.Autostart,
                            InstanceCount = this.InstanceCount,
                            WorkFolder = this.WorkFolder,
                            MplcArgs = this.MplcArgs
                        },
                        ResetProcesses = true
                    });
                },
                x => this.IsServiceSettingsChanged && this.InstanceCount <= 99 && this.InstanceCount >= 0);

            // Same request with ResetProcesses false; any flagged change enables it, including
            // Autostart alone, within the same count range.
            this.OkCommand = new VmCommand(
                x =>
                {
                    IsBusy = true;
                    TrayBus.Instance.Raise(new SetSettingsRequest
                    {
                        Token = this._token,
                        NewSettings = new SettingsInfo
                        {
                            Autostart = this.Autostart,
                            InstanceCount = this.InstanceCount,
                            WorkFolder = this.WorkFolder,
                            MplcArgs = this.MplcArgs
                        },
                        ResetProcesses = false
                    });
                },
                x => this.IsSettingsChanged && this.InstanceCount <= 99 && this.InstanceCount >= 0);

            // Calls RestoreInitialClientSettings and then closes with false; nothing is sent to
            // the bus.
            this.CancelCommand = new VmCommand(
                x =>
                {
                    RestoreInitialClientSettings();
                    RaiseDialogClose(false);
                });

            this.OpenFolderCommand = new VmCommand(
                x =>
                {
                    try
                    {
                        // Hands WorkFolder to Process.Start; any exception, such as for an empty
                        // or missing path, is swallowed, so the command just does nothing.
                        System.Diagnostics.Process.Start(WorkFolder);
                    }
                    catch { }
                });

            this.BrowseCommand = new VmCommand(
                x =>
                {
                    // The dialog opens at the current WorkFolder with the new-folder button
                    // hidden, and the using block disposes it after the choice.
                    using (var folderDialog = new FolderBrowserDialog())
                    {
                        folderDialog.Description = "Рабочая папка: ";
                        folderDialog.SelectedPath = this.WorkFolder;
                        folderDialog.ShowNewFolderButton = false;

                        var result = folderDialog.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            // Write permission for the chosen path is checked against the current
                            // AppDomain's permission set and by creating a temporary file there;
                            // when either fails, WorkFolder keeps its old value.
                            var permSet = new PermissionSet(PermissionState.None);
                            var writePermission = new FileIOPermission(FileIOPermissionAccess.Write, folderDialog.SelectedPath);
                            permSet.AddPermission(writePermission);

                            if (permSet.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet) && CanWriteToFolder(folderDialog.SelectedPath))
                            {
                                // Goes through the setter, so the chosen path is also filtered and
                                // may set both change flags.
                                this.WorkFolder = folderDialog.SelectedPath;
                            }
                            else
                            {
                                // BeginInvoke queues the message on the UI dispatcher, so the
                                // command returns without waiting for the box to be dismissed.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                                {
                                    System.Windows.MessageBox.Show("Нет прав на запись в указанную директорию. No write permissions for specified directory.");
                                });
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Creates a randomly named file in path with a 1-byte buffer and DeleteOnClose, so
        /// disposing it at the end of the using block removes the file. Any exception, such as
        /// access denied or a missing folder, yields false.
        /// </summary>
        private static bool CanWriteToFolder(string path)
        {
            try
            {
                var probe = System.IO.Path.Combine(path, System.IO.Path.GetRandomFileName());
                using (System.IO.File.Create(probe, 1, System.IO.FileOptions.DeleteOnClose))
                {
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void LoadData()
        {
            // Busy stays set until HandleResponse(GetSettingsResponse) clears it after filling the
            // properties.
            IsBusy = true;
            TrayBus.Instance.Raise(new GetSettingsRequest { Token = this._token });
        }

        /// <summary>
        /// The dialog closes either way; only the result differs, true on success and false on
        /// failure.
        /// </summary>
        public void HandleResponse(SetSettingsResponse response)
        {
            IsBusy = false;
            if (response.Success)
            {
                RaiseDialogClose(true); // Закрыть вид
            }
            else
            {
                RaiseDialogClose(false);
            }
        }

        public void HandleResponse(GetSettingsResponse response)
        {
            // IsBusy is cleared only after all four assignments, so the setters see the busy state
            // while loaded values are applied. WorkFolder passes through its character filter here
            // too.
            lock (SyncLock)
            {
                this.Autostart = response.CurrentSettings.Autostart;
                this.WorkFolder = response.CurrentSettings.WorkFolder;
                this.InstanceCount = response.CurrentSettings.InstanceCount;
                this.MplcArgs = response.CurrentSettings.MplcArgs;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Lets the base class refresh OkCommand's CanExecute; the null check covers calls made
        /// before the constructor creates OkCommand.
        /// </summary>
        protected override void OkCommandRaiseCanExecuteChanged()
        {
            if (OkCommand != null)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public void Dispose()
        {
            // Ends the TrayBus registration made in the constructor.
            this._registerToken?.Dispose();
        }
    }
}

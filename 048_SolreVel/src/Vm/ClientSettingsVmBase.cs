/*
 * Backs a client settings dialog. Each property setter writes straight through to the shared
 * ClientSettingsService.Instance and raises PropertyChanged, while a snapshot taken in the
 * constructor lets derived classes roll back with RestoreInitialClientSettings. A setter marks
 * IsSettingsChanged only when the new value differs and IsBusy is false, which then calls the
 * overridable OkCommandRaiseCanExecuteChanged hook. Changing the address also kills the running
 * process through AutostartService.OpenHmiCommand and passes it an instance number parsed from the
 * new URL. Derived classes close the dialog through RaiseDialogClose.
 */
using Melnovio.MVVM;
using SolreVel.Common;
using SolreVel.SelfContainedCommands;
using SolreVel.Services.Autostarting;
using SolreVel.Services.ClientRunning;
using SolreVel.Services.TitleRetrieving;
using SoltaRio.Shared.Services;
using System.ComponentModel;
using System.Windows.Input;

namespace SolreVel.Vm
{
    public class ClientSettingsVmBase : INotifyPropertyChanged, IDialogCloseable<bool?>, ICancelable
    {
        protected bool _IsBusy;
        protected bool _IsSettingsChanged;

        string _clientUrl_cache;
        bool _clientAutostart_cache;
        bool _clientFullScreen_cache;
        string _clientArgs_cache;

        public virtual ICommand CancelCommand { get; protected set; }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        public bool IsSettingsChanged
        {
            get
            {
                return _IsSettingsChanged;
            }
            protected set
            {
                _IsSettingsChanged = value;
                // The hook runs on every write, including writes of the same value, so derived
                // classes can refresh the OK command's CanExecute state.
                OkCommandRaiseCanExecuteChanged();
            }
        }

        public bool ClientAutostart {
            get { return ClientSettingsService.Instance.Autostart; }
            set {
                if (ClientSettingsService.Instance.Autostart != value)
                {
                    // Writes made while IsBusy is true still reach the store and raise
                    // PropertyChanged, but they leave IsSettingsChanged untouched.
                    if (_IsBusy == false)
                    {
                        IsSettingsChanged = true;
                    }
                }

                ClientSettingsService.Instance.Autostart = value;

                RaisePropertyChanged(nameof(ClientAutostart));
            }
        }
        public string ClientAddress {
            get { return ClientSettingsService.Instance.Url; }
            set {
                // - - - - - - - - dropping old process on url change - - - - - - - - 
                if (ClientSettingsService.Instance.Url != value)
                {
                    // The comparison has to run before the store is written, because afterwards
                    // the stored Url already equals value and the kill would never fire.
                    AutostartService.OpenHmiCommand?.ExecuteKill();
                }

                if (ClientSettingsService.Instance.Url != value)
                {
                    if (_IsBusy == false)
                    {
                        IsSettingsChanged = true;
                    }
                }

                ClientSettingsService.Instance.Url = value;

                // The instance number is recomputed and pushed on every write, even when the URL
                // is unchanged.
                var instanceNumber = ClientUrlHelper.GetInstanceNumberFromUrl(value);
                AutostartService.OpenHmiCommand?.SetInstanceNumber(instanceNumber);
                RaisePropertyChanged(nameof(ClientAddress));
            }
        }
        public bool ClientFullScreen {
            get { return ClientSettingsService.Instance.FullScreen; }
            set {
                if (ClientSettingsService.Instance.FullScreen != value)
                {
                    if (_IsBusy == false)
                    {
                        IsSettingsChanged = true;
                    }
                }

                ClientSettingsService.Instance.FullScreen = value;
                RaisePropertyChanged(nameof(ClientFullScreen));
            }
        }
        public string ClientArgs {
            get { return ClientSettingsService.Instance.ClientArgs; }
            set {
                if (ClientSettingsService.Instance.ClientArgs != value)
                {
                    if (_IsBusy == false)
                    {
                        IsSettingsChanged = true;
                    }
                }

                ClientSettingsService.Instance.ClientArgs = value;
                RaisePropertyChanged(nameof(ClientArgs));
            }
        }

        /// <summary>
        /// This property is captured once in the constructor. The setters above read
        /// AutostartService.OpenHmiCommand directly instead.
        /// </summary>
        public OpenHmiCommand OpenHmiCommand { get; private set; }

        public ClientSettingsVmBase()
        {
            OpenHmiCommand = AutostartService.OpenHmiCommand;

            // The values at construction time are the ones a later restore returns to. Autostart,
            // full-screen, address and ClientArgs are kept.
            CacheInitailClientSettings();
        }

        public string Title { get; } = TitleService.GetSettingsTitle();
        /// <summary>
        /// Starting with an empty handler lets RaisePropertyChanged invoke the event without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (c, e) => { };


        void CacheInitailClientSettings()
        {
            _clientUrl_cache = ClientSettingsService.Instance.Url;
            _clientAutostart_cache = ClientSettingsService.Instance.Autostart;
            _clientFullScreen_cache = ClientSettingsService.Instance.FullScreen;
            _clientArgs_cache = ClientSettingsService.Instance.ClientArgs;
        }

        protected void RestoreInitialClientSettings()
        {
            // Restoring goes through the ClientAddress setter so the kill and the instance-number
            // update happen. If IsBusy is false at that point, the setter also sets
            // IsSettingsChanged to true.
            if (ClientAddress != _clientUrl_cache)  // hook for AutostartService.OpenHmiCommand
            {
                ClientAddress = _clientUrl_cache;   // needs to setup instance number
            }
            // These direct store writes bypass the property setters. No PropertyChanged is raised
            // for them and IsSettingsChanged is not changed.
            ClientSettingsService.Instance.Url = _clientUrl_cache;
            ClientSettingsService.Instance.Autostart = _clientAutostart_cache;
            ClientSettingsService.Instance.FullScreen = _clientFullScreen_cache;
            ClientSettingsService.Instance.ClientArgs = _clientArgs_cache;
        }

        protected virtual void OkCommandRaiseCanExecuteChanged() { }

        public event DialogCloseEvent<bool?> DialogClose;
        protected void RaiseDialogClose(bool? result)
        {
            // The sender is null, and the same result is passed as both constructor arguments of
            // the event args.
            DialogClose(null, new DialogCloseEventArgs<bool?>(result, result));
        }
        protected void RaisePropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}

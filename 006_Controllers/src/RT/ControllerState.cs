/*
 * Tracks the observed state of one controller connection as flags and values, some of which raise
 * PropertyChanged for UI binding. ConnectionAlive and ProtectionIsOK notify on every assignment
 * and also announce the derived StateIsOK; NeedActivation, ImitationMode, ConfigDiffer,
 * ProgramDiffer and LoadingState notify only when their value changes, and the remaining
 * properties are plain fields with no notification. StateFlags breaks a bit set down into the
 * NeedActivation and ImitationMode properties. Initialize resets the state to connected and
 * protected while the loading state waits for a connection.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using Controllers.RT.Commands;

namespace Controllers.RT
{
    public class ControllerState : INotifyPropertyChanged
    {
        /// <summary>
        /// These names are the ones passed in PropertyChangedEventArgs, so subscribers can compare
        /// against the constants instead of string literals.
        /// </summary>
        public const string LoadingStatePropertyName = "LoadingState";
        public const string ConfigDifferPropertyName = "ConfigDiffer";
        public const string ProgramDifferPropertyName = "ProgramDiffer";
        public const string ConnectionAlivePropertyName = "ConnectionAlive";
        public const string StateIsOKPropertyName = "StateIsOK";
        public const string NeedActivationPropertyName = "NeedActivation";
        public const string ImitationModePropertyName = "ImitationMode";
        public const string ProtectionIsOKPropertyName = "ProtectionIsOK";
        #region Поля
        private bool _connectionAlive;
        private bool _protectionIsOK;
        private bool _hasError;
        private bool _failure;
        private bool _manualProgramFailure;
        private bool _programFailure;
        private bool _configDiffer;
        private bool _programDiffer;
        private bool _valuesConfigDiffer;
        private bool _canAccessParamsByID;

        private ControllerLoadingState _loadingState;
        private uint _controllerProgramVersion;
        private bool _ignoreFailure;
        private ControllerStateFlags _stateFlags;
        private bool _archiveConfigDiffer;

        public uint AvailableFeatures;

        /// <summary>
        /// Null means no tick counter has been received; Initialize sets it back to null.
        /// </summary>
        private uint? _programTickCounter;
        public DateTime LastManualRestart;
        public string ProtectionError;

        private bool _needActivation;
        private bool _imitationMode;
        public ControllerFeatures.ControllerFeaturesData FeaturesData;
        public bool PendingGetFeatures;
        public const int ProtectionErrorCountToShow = 3;

        #endregion
        public bool StateIsOK
        {
            // Has no backing field of its own, which is why the setters of both inputs raise its
            // notification along with their own.
            get => _connectionAlive && _protectionIsOK;
        }
        public bool ConnectionAlive
        {
            get => _connectionAlive;
            // Raises both notifications even when the assigned value equals the current one.
            set
            {
                _connectionAlive = value;
                NotifyPropertyChanged(ConnectionAlivePropertyName);
                NotifyPropertyChanged(StateIsOKPropertyName);
            }
        }
        public bool NeedActivation
        {
            get => _needActivation;
            set
            {
                if (_needActivation != value)
                {
                    _needActivation = value;
                    NotifyPropertyChanged(NeedActivationPropertyName);
                }
            }
        }
        public bool ImitationMode
        {
            get => _imitationMode;
            set
            {
                if (_imitationMode != value)
                {
                    _imitationMode = value;
                    NotifyPropertyChanged(ImitationModePropertyName);
                }
            }
        }
        public bool ProtectionIsOK
        {
            get => _protectionIsOK;
            set
            {
                _protectionIsOK = value;
                NotifyPropertyChanged(ProtectionIsOKPropertyName);
                NotifyPropertyChanged(StateIsOKPropertyName);
            }
        }
        public bool HasError
        {
            get => _hasError;
            set => _hasError = value;
        }
        public bool Failure
        {
            get => _failure;
            set => _failure = value;
        }
        public bool ManualProgramFailure
        {
            get => _manualProgramFailure;
            set => _manualProgramFailure = value;
        }
        public bool ProgramFailure
        {
            get => _programFailure;
            set => _programFailure = value;
        }
        public bool ConfigDiffer
        {
            get => _configDiffer;
            set
            {
                if (_configDiffer != value)
                {
                    _configDiffer = value;
                    NotifyPropertyChanged(ConfigDifferPropertyName);
                }
            }
        }
        public bool ProgramDiffer
        {
            get => _programDiffer;
            set
            {
                if (_programDiffer != value)
                {
                    _programDiffer = value;
                    NotifyPropertyChanged(ProgramDifferPropertyName);
                }
            }
        }
        /// <summary>
        /// Recomputed on each read by comparing the main version part of the program reported by
        /// the controller with that of Const.CurrentVersion.
        /// </summary>
        public bool ProgramMainPartDiffer => Const.GetMainVersionPart(_controllerProgramVersion) != Const.GetMainVersionPart(Const.CurrentVersion);
        public ControllerLoadingState LoadingState
        {
            get => _loadingState;
            set
            {
                // Assigning the current value again raises no notification.
                if (_loadingState != value)
                {
                    _loadingState = value;
                    NotifyPropertyChanged(LoadingStatePropertyName);
                }
            }
        }
        public uint ControllerProgramVersion
        {
            get => _controllerProgramVersion;
            set => _controllerProgramVersion = value;
        }
        public bool CanAccessParamsByID
        {
            get => _canAccessParamsByID;
            set => _canAccessParamsByID = value;
        }
        public bool IgnoreFailure
        {
            get => _ignoreFailure;
            set => _ignoreFailure = value;
        }
        public bool ValuesConfigDiffer
        {
            get => _valuesConfigDiffer;
            set => _valuesConfigDiffer = value;
        }
        public ControllerStateFlags StateFlags
        {
            get => _stateFlags;
            set
            {
                // The flag set is stored as a whole; each of the two bits is then assigned to its
                // property, which notifies only if that bit changed.
                _stateFlags = value;
                NeedActivation = (value & ControllerStateFlags.NeedActivation) != 0;
                ImitationMode = (value & ControllerStateFlags.ImitationMode) != 0;
            }
        }
        public bool ArchiveConfigDiffer
        {
            get => _archiveConfigDiffer;
            set => _archiveConfigDiffer = value;
        }

        //для индикации в конфигураторе
        public uint? ProgramTickCounter
        {
            get => _programTickCounter;
            set => _programTickCounter = value;
        }
        public int PlatformId { get; set; }
        public ControllerStartError StartError { get; set; }
        /// <summary>
        /// Empty when StartError holds the enum's zero value, otherwise the localized display name
        /// of the error.
        /// </summary>
        public string StartErrorText => StartError == 0 ? "" : LocalizedEnumConverter.GetDisplayValue(StartError);


        /// <summary>
        /// ConnectionAlive and ProtectionIsOK are set through their properties, so their
        /// notifications fire; the values-config flag, loading state and tick counter are written
        /// straight to fields, so resetting LoadingState to NeedConnection raises no notification.
        /// </summary>
        public void Initialize()
        {
            ConnectionAlive = true;
            ProtectionIsOK = true;
            HasError = false;
            Failure = false;
            ManualProgramFailure = false;
            ProgramFailure = false;
            IgnoreFailure = false;
            _valuesConfigDiffer = false;
            _loadingState = ControllerLoadingState.NeedConnection;
            // ConfigDiffer, ProgramDiffer, StateFlags, the program version and the start error are
            // left as they are by Initialize.
            _programTickCounter = null;
        }
        #region Реализация интерфейса INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            // Raised synchronously on the thread that set the property.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
   }
}

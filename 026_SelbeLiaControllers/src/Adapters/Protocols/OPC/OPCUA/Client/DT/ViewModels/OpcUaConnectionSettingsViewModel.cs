/*
 * Holds OPC UA connection settings (endpoint, session name and a header-to-host map) for a bound
 * view and keeps a validation state for them. Most setters raise PropertyChanged only when the
 * value actually changes. Editing EndPoint, or adding, removing or changing a host, runs Validate,
 * which sets HasErrors and IsValid and builds a numbered error text. The public DeleteLastHost,
 * AddHost and HostChanged methods forward to the matching handler methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using FluentValidation.Results;
using AlvaVio.Library.MVVM.Commands;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels.Validate;
namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels
{
    [Serializable]
    public class OpcUaConnectionSettingsViewModel : INotifyPropertyChanged, IOpcUaConnectionSettings
    {
        /// <summary>
        /// Static and shared by all instances: each constructor call replaces it, so the command
        /// runs the handler of the most recently created instance.
        /// </summary>
        public static ICommand ApplyChangesCommand;

        private bool _canDeleteHost;

        /// <summary>
        /// The validation fields are excluded from serialization, so after deserialization they
        /// stay at their defaults until Validate runs again.
        /// </summary>
        [NonSerialized] private string _errorsMessage;
        [NonSerialized] private bool _hasErrors;
        [NonSerialized] private bool _isValid;

        private string _endPoint = OpcUaConstants.DefaultEndPoint;
        private Dictionary<string, string> _hostCollection = new Dictionary<string, string>();
        private string _sessionName = OpcUaConstants.SessionName;

        public OpcUaConnectionSettingsViewModel()
        {
            ApplyChangesCommand = new RelayCommand(ApplyChanngesCommandHandler, () => true);
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            // There is no equality check here, so every Validate call raises a change notification
            // for HasErrors.
            set
            {
                _hasErrors = value;
                OnPropertyChanged();
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (IsValid == value) return;
                _isValid = value;
                OnPropertyChanged();
            }
        }

        public string ErrorsMessage
        {
            get { return _errorsMessage; }
            set
            {
                if (ErrorsMessage == value) return;
                _errorsMessage = value;
                OnPropertyChanged();
            }
        }

        public bool CanDeleteHost
        {
            get { return _canDeleteHost; }
            set
            {
                if (CanDeleteHost == value) return;
                _canDeleteHost = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Subscribers are not serialized along with the settings.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public Dictionary<string, string> HostCollection
        {
            get { return _hostCollection; }
            // Swapping the dictionary raises no notification and does not revalidate or update
            // CanDeleteHost.
            set { _hostCollection = value; }
        }

        public string EndPoint
        {
            get { return _endPoint; }
            set
            {
                if (EndPoint == value) return;
                _endPoint = value;
                OnPropertyChanged();
                // Validation runs after the notification, so listeners see the new endpoint before
                // the error state changes.
                Validate();
            }
        }

        public string SessionName
        {
            get { return _sessionName; }
            set
            {
                if (SessionName == value) return;
                _sessionName = value;
                // Unlike EndPoint, changing the session name does not trigger validation.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The argument is used as the dictionary key (header), not as a host value.
        /// </summary>
        public void DeleteLastHost(string host)
        {
            DeleteHostEventHandler(host);
        }

        public void AddHost(string header, string host)
        {
            AddHostEventHandler(header, host);
        }

        public void HostChanged(string header, string host)
        {
            HostChangedEventHandler(header, host);
        }
        public void ApplyChanngesCommandHandler()
        {
            // Sets IsValid to true without running the validator.
            IsValid = true;
        }

        private void Validate()
        {
            ValidationResult results = new OpcUaConnectionSettingsValidate().Validate(this);

            HasErrors = !results.IsValid;
            IsValid = results.IsValid;

            if (HasErrors)
            {
                var builder = new StringBuilder();
                var counter = 0;
                foreach (var failure in results.Errors)
                {
                    // For two failures "A" and "B", this yields the lines "1. * A" and "2. * B".
                    builder.AppendLine(string.Format("{0}. * {1}", ++counter, failure.ErrorMessage));
                }
                ErrorsMessage = builder.ToString();
            }
        }

        public void DeleteHostEventHandler(string header)
        {
            // An unknown header is ignored, but CanDeleteHost is still recomputed and validation
            // still runs.
            if (HostCollection.ContainsKey(header)) HostCollection.Remove(header);
            CanDeleteHost = (_hostCollection.Count > 0);
            Validate();
        }

        public void AddHostEventHandler(string header, string host)
        {
            // A duplicate header is ignored, so the existing host for that header is kept.
            if (!HostCollection.ContainsKey(header))
                HostCollection.Add(header, host);
            CanDeleteHost = (_hostCollection.Count > 0);
            Validate();
        }

        public void HostChangedEventHandler(string header, string host)
        {
            // Only updates existing entries; an unknown header adds nothing, yet validation still
            // runs.
            if (HostCollection.ContainsKey(header))
                HostCollection[header] = host;
            Validate();
        }
        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so setters pass no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

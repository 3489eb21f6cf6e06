using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using FluentValidation.Results;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels.Validate;
namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels
{
    /// <summary>
    /// The "other" OPC UA settings shown under OpcUaSettingsControl (written from the control's bindings and
    /// OpcUaOtherSettingsValidate, after OpcUaConnectionSettingsViewModel): the text fields are validated on each change.
    /// </summary>
    [Serializable]
    public class OpcUaOtherSettingsViewModel : INotifyPropertyChanged, IOpcUaOtherSettings
    {
        [NonSerialized] private string _errorsMessage;
        [NonSerialized] private bool _hasErrors;

        private bool _showNodeAttributes;
        private string _maxNodesForAttributeRequest = OpcUaConstants.SubscribeAttributesPerQuery.ToString();
        private string _maxReferencesReturned = OpcUaConstants.MaxReferencesReturned.ToString();
        private string _readPeriod = OpcUaConstants.ReadPeriod.ToString();
        private string _writePeriod = OpcUaConstants.WritePeriod.ToString();
        private string _subscribeAttributesPerQuery = OpcUaConstants.SubscribeAttributesPerQuery.ToString();
        private string _keepAlive = OpcUaConstants.KeepAlive.ToString();
        private string _unsuccessfulAttempts = OpcUaConstants.UnsuccessfulAttempts.ToString();
        private bool _getArhiveData;
        private string _periodOfHistoricalData = OpcUaConstants.PeriodOfHistoricalData.ToString();
        private int _arhiveSubscribeMode;
        private string _amountReturnedArhivalRecords = OpcUaConstants.AmountReturnedArhivalRecords.ToString();
        private string _timeForRequestArhiveData = OpcUaConstants.TimeForRequestArhiveData.ToString();
        private string _depthReadingArhiveAtStart = OpcUaConstants.DepthReadingArhiveAtStart.ToString();

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasErrors { get => _hasErrors; set => Set(ref _hasErrors, value, false); }
        public string ErrorsMessage { get => _errorsMessage; set => Set(ref _errorsMessage, value, false); }

        public bool ShowNodeAttributes { get => _showNodeAttributes; set => Set(ref _showNodeAttributes, value, false); }
        public string MaxNodesForAttributeRequest { get => _maxNodesForAttributeRequest; set => Set(ref _maxNodesForAttributeRequest, value); }
        public string MaxReferencesReturned { get => _maxReferencesReturned; set => Set(ref _maxReferencesReturned, value); }
        public string ReadPeriod { get => _readPeriod; set => Set(ref _readPeriod, value); }
        public string WritePeriod { get => _writePeriod; set => Set(ref _writePeriod, value); }
        public string SubscribeAttributesPerQuery { get => _subscribeAttributesPerQuery; set => Set(ref _subscribeAttributesPerQuery, value); }
        public string KeepAlive { get => _keepAlive; set => Set(ref _keepAlive, value); }
        public string UnsuccessfulAttempts { get => _unsuccessfulAttempts; set => Set(ref _unsuccessfulAttempts, value); }
        public bool GetArhiveData { get => _getArhiveData; set => Set(ref _getArhiveData, value, false); }
        public string PeriodOfHistoricalData { get => _periodOfHistoricalData; set => Set(ref _periodOfHistoricalData, value); }
        public int ArhiveSubscribeMode { get => _arhiveSubscribeMode; set => Set(ref _arhiveSubscribeMode, value, false); }
        public string AmountReturnedArhivalRecords { get => _amountReturnedArhivalRecords; set => Set(ref _amountReturnedArhivalRecords, value); }
        public string TimeForRequestArhiveData { get => _timeForRequestArhiveData; set => Set(ref _timeForRequestArhiveData, value); }
        public string DepthReadingArhiveAtStart { get => _depthReadingArhiveAtStart; set => Set(ref _depthReadingArhiveAtStart, value); }

        private void Set<T>(ref T field, T value, bool validate = true, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (validate)
                Validate();
        }

        private void Validate()
        {
            ValidationResult results = new OpcUaOtherSettingsValidate().Validate(this);
            HasErrors = !results.IsValid;
            if (HasErrors)
            {
                var builder = new StringBuilder();
                var counter = 0;
                foreach (var failure in results.Errors)
                    builder.AppendLine(string.Format("{0}. * {1}", ++counter, failure.ErrorMessage));
                ErrorsMessage = builder.ToString();
            }
        }
    }
}

using System;
using System.ServiceModel;
using SoltaRio.Contracts;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Interfaces;

namespace SoltaRio.Shared
{
    /// <summary>
    /// Client side of the console endpoint. One duplex channel is kept open so the replies can come
    /// back on the callback; a failed call aborts it (the next call opens a new one) and is reported
    /// through notifyError as an ErrorResponse carrying the request token.
    /// </summary>
    public abstract class DuplexWcfServiceBase
    {
        private readonly object _sync = new object();
        private readonly IWcfServiceCallback _callback;
        private readonly string _endpointAddress;
        private readonly Action<INotification> _notifyError;
        private DuplexChannelFactory<IWcfService> _factory;
        private IWcfService _channel;

        protected DuplexWcfServiceBase(IWcfServiceCallback callback, string endpointAddress, Action<INotification> notifyError)
        {
            _callback = callback;
            _endpointAddress = endpointAddress;
            _notifyError = notifyError;
        }

        /// <summary>
        /// A timeout of 0 keeps the binding's default.
        /// </summary>
        protected void UseChannel(Action<IWcfService> action, string token, int wholeChannelInputTimeoutSeconds)
        {
            lock (_sync)
            {
                try
                {
                    if (_channel == null)
                    {
                        _factory = new DuplexChannelFactory<IWcfService>(new InstanceContext(_callback), new NetNamedPipeBinding(), new EndpointAddress(_endpointAddress));
                        _channel = _factory.CreateChannel();
                    }
                    if (wholeChannelInputTimeoutSeconds > 0)
                        ((IContextChannel)_channel).OperationTimeout = TimeSpan.FromSeconds(wholeChannelInputTimeoutSeconds);
                    action(_channel);
                }
                catch (Exception ex)
                {
                    (_channel as ICommunicationObject)?.Abort();
                    _factory?.Abort();
                    _channel = null;
                    _factory = null;
                    _notifyError?.Invoke(new ErrorResponse
                    {
                        Token = token,
                        ErrorInfo = new ErrorInfo { ErrorText = ex.Message, IsUserFriendly = false }
                    });
                }
            }
        }
    }
}

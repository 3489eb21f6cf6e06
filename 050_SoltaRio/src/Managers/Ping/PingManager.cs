/*
 * Answers ping requests with text built from the request and two settings, and lets callers
 * replace the changeable setting. Each handled request, and each lifecycle call made under a
 * debugger, is reported as a LogEvent on the WinServiceBus singleton.
 */
using System.Diagnostics;
using System.Threading;
using SoltaRio.Bus;
using SoltaRio.LocalEvents;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.Dtos.Ping;

namespace SoltaRio.Managers.Ping
{
    public class PingManager : IManager
                               , IRequestResponseHandler<PingRequest, PingResponse>
                               , IRequestHandler<ChangePingMessageRequest>
    {
        private readonly IPingSettings _settings;

        public PingManager(IPingSettings settings)
        {
            _settings = settings;
        }

        public void HandleRequest(ChangePingMessageRequest request)
        {
            // The new value is stored in the shared settings object and appears in every later
            // ping response.
            _settings.ChangableMessage = request.NewMessage;
            SingletonBase<WinServiceBus, ILocalBus>.Instance.HandleLocalEvent(new LogEvent
            {
                Text = $"Ping received request to change changeble message",
            });
        }

        public PingResponse HandleRequestResponse(PingRequest request)
        {
            SingletonBase<WinServiceBus, ILocalBus>.Instance.HandleLocalEvent(new LogEvent
            {
                Text = "Ping mgr received ping request",
            });
            // Blocks the calling thread for 1.7 seconds before the response is built.
            Thread.Sleep(1700);
            string fixedMsg = _settings.FixedMessage;
            string changeableMsg = _settings.ChangableMessage ?? "--not set--";
            // Joins three parts with ";" plus CRLF: a request message "hi", fixed message "A" and
            // no changeable message give "hi;\r\nA;\r\n--not set--". A null request contributes an
            // empty first part.
            var response = new PingResponse
            {
                Message = request?.Message + ";\r\n" + fixedMsg + ";\r\n" + changeableMsg,
            };
            return response;
        }

        public void Start()
        {
            if (Debugger.IsAttached)
            {
                SingletonBase<WinServiceBus, ILocalBus>.Instance.HandleLocalEvent(new LogEvent
                {
                    Text = $"Ping mgr starting",
                });
            }
        }

        public void Stop()
        {
            if (Debugger.IsAttached)
            {
                SingletonBase<WinServiceBus, ILocalBus>.Instance.HandleLocalEvent(new LogEvent
                {
                    Text = $"Ping mgr stopping",
                });
            }
        }

        public void Restart()
        {
            if (Debugger.IsAttached)
            {
                SingletonBase<WinServiceBus, ILocalBus>.Instance.HandleLocalEvent(new LogEvent
                {
                    Text = $"Ping mgr restarting",
                });
            }
        }

        /// <summary>
        /// Pause and Continue do nothing for this manager.
        /// </summary>
        public void Pause()
        {
        }

        public void Continue()
        {
        }
    }
}

/*
 * Handles incoming modem calls by finding out which controller called and handing the modem to
 * that controller's connection manager. Answering a call starts a chain of modem events: a
 * check-connection request is written, its write completion starts a read, and the read completion
 * decodes the reply. The controller ID in that reply is looked up among the managers registered
 * through AddCallbackConnectionManager. Each asynchronous step is tagged with a fresh Guid kept in
 * _requestID, and a completion carrying any other tag ends the call. Per-call handlers are
 * attached on answer and detached on disconnect, deinitialization, read completion or disposal.
 */
using Controllers.RT.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Controllers.RT.Modem
{
        public class CallbackManager : IDisposable
        {
            /// <summary>
            /// Phase of the current call. In this class it is read only by TraceInfo, so it shows
            /// up in traces and does not steer control flow.
            /// </summary>
            private enum State
            {
                Writing,
                Reading,
                None
            }

            /// <summary>
            /// Registered managers keyed by controller ID; registering a second manager with the
            /// same ID replaces the first.
            /// </summary>
            private readonly Dictionary<int, ModemConnectionManager> _callbackManagerByID =
                new Dictionary<int, ModemConnectionManager>();

            private readonly RTModem _modem;

            /// <summary>
            /// Tag of the asynchronous write or read in flight; completions whose id is not this
            /// Guid are treated as foreign and drop the call.
            /// </summary>
            private Guid _requestID;
            private State _state = State.None;

            /// <summary>
            /// Only the answer handler is attached here; the other modem handlers are attached per
            /// call in _modem_OnAnswer.
            /// </summary>
            public CallbackManager(RTModem modem)
            {
                _modem = modem;
                _modem.OnAnswer += _modem_OnAnswer;
            }

            public void AddCallbackConnectionManager(ModemConnectionManager manager)
            {
                TraceInfo("add callback connectionManager controllerID=[{0}]", manager.ControllerID);
                _callbackManagerByID[manager.ControllerID] = manager;
            }

            #region Closures

            /// <summary>
            /// Sends the formatted message to the modem trace together with the current state and
            /// request tag, each on its own line.
            /// </summary>
            private void TraceInfo(string message, params object[] args)
            {
                _modem.TraceInfo("{0}" + Environment.NewLine + "{1}" + Environment.NewLine + "{2}",
                    string.Format(message, args), _state, _requestID);
            }

            private void TraceInfo(string message)
            {
                TraceInfo(message, new object[0]);
            }

            #endregion

            /// <summary>
            /// The per-call handlers are attached before the request is sent, so the write
            /// completion, a hang-up or a deinitialization during the call are all observed.
            /// </summary>
            private void _modem_OnAnswer(RTModem modem, string description)
            {
                TraceInfo("on answer");
                _state = State.Writing;
                _modem.OnWriteCompleted += _modem_OnWriteCompleted;
                _modem.OnDisconnected += _modem_OnDisconnected;
                _modem.OnDeinitialized += _modem_OnDeinitialized;
                SendRequestForControllerID();
            }

            private void _modem_OnDisconnected(RTModem modem, string description)
            {
                TraceInfo("on disconnected");
                RemoveEvents();
            }

            /// <summary>
            /// The write handler is swapped for the read handler, so only one stage of the call is
            /// listened to at a time.
            /// </summary>
            private void _modem_OnWriteCompleted(object id)
            {
                TraceInfo("on write completed: id=[{0}]", id);
                _state = State.Reading;
                _modem.OnWriteCompleted -= _modem_OnWriteCompleted;
                _modem.OnReadCompleted += _modem_OnReadCompleted;
                BeginReadingControllerID(id);
            }

            /// <summary>
            /// Handlers are removed before the reply is processed, so the call's event chain ends
            /// whatever the outcome.
            /// </summary>
            private void _modem_OnReadCompleted(byte[] data, object id)
            {
                TraceInfo("on read completed: id=[{0}]", id);
                RemoveEvents();
                EndReadingControllerID(data, id);
            }

            private void _modem_OnDeinitialized(RTModem modem, string description)
            {
                TraceInfo("on deinitialized");
                RemoveEvents();
            }

            /// <summary>
            /// Returns to the idle state and detaches all four per-call handlers. The answer
            /// handler stays, so later calls are still served.
            /// </summary>
            private void RemoveEvents()
            {
                _state = State.None;
                _modem.OnWriteCompleted -= _modem_OnWriteCompleted;
                _modem.OnReadCompleted -= _modem_OnReadCompleted;
                _modem.OnDisconnected -= _modem_OnDisconnected;
                _modem.OnDeinitialized -= _modem_OnDeinitialized;
            }

            private void SendRequestForControllerID()
            {
                // Blocks the thread that raised OnAnswer for three seconds before the request is
                // built and written.
                Thread.Sleep(3000);
                ArrayList request = CheckConnectionCommand.GetRequest();

                // A fresh tag for the write; _modem_OnWriteCompleted passes the completion id on
                // so it can be compared with this tag.
                _requestID = Guid.NewGuid();

                byte[] data = ModemCommandProcessor.WrapMessage(Const.Number, 0, (byte[]) request.ToArray(typeof (byte)));
                // If the modem can no longer read or write, the call is abandoned by
                // deinitializing instead of writing.
                if (_modem.CanReadOrWrite)
                    _modem.BeginWrite(data, _requestID);
                else
                    _modem.StartDeinitializing();
            }

            private void BeginReadingControllerID(object id)
            {
                // The id must be a Guid equal to the write's tag; otherwise the handlers are
                // removed and the connection is broken.
                if (!(id is Guid) || (Guid) id != _requestID)
                {
                    _modem.TraceError("(!(id is Guid) || (Guid)id != _requestID) == true");
                    RemoveEvents();
                    BreakModemConnection();
                    return;
                }

                // The read gets its own tag, so a late write completion cannot be mistaken for the
                // reply.
                _requestID = Guid.NewGuid();

                if (_modem.CanReadOrWrite)
                    _modem.BeginRead(_modem.Settings.TimeoutReadTotal, _requestID);
                else
                    _modem.StartDeinitializing();

            }

            /// <summary>
            /// Drops just the current call when the modem allows it, otherwise deinitializes the
            /// whole modem.
            /// </summary>
            private void BreakModemConnection()
            {
                if (_modem.CanBreakCurrentConnection)
                {
                    _modem.BreakCurrentConnection();
                }
                else
                {
                    _modem.StartDeinitializing();
                }
            }

            private void EndReadingControllerID(byte[] frame, object id)
            {
                if (!(id is Guid) || (Guid) id != _requestID)
                {
                    _modem.TraceError("(!(id is Guid) || (Guid)id != _requestID) == true");
                    BreakModemConnection();
                    return;
                }

                ushort tail;
                // Strips the modem framing from the raw frame; the tail value is not used here.
                byte[] replay = ModemCommandProcessor.UnwrapFrame(frame, out tail);

                if (!CheckConnectionCommand.IsReplyCorrect(replay, 0))
                {
                    _modem.TraceError("(!CheckConnectionCommand.IsReplyCorrect(replay, 0)) == false");
                    BreakModemConnection();
                    return;
                }

                int controllerID = CheckConnectionCommand.GetControllerID(replay);

                // For a known controller the call is handed over, unless that manager already
                // holds a modem, in which case this call is dropped. Unknown controller IDs are
                // dropped as well.
                if (_callbackManagerByID.ContainsKey(controllerID))
                {
                    ModemConnectionManager connectionManager = _callbackManagerByID[controllerID];

                    if (connectionManager.ConnectedModem != null)
                    {
                        _modem.TraceInfo("connectionManager.Connected");
                        BreakModemConnection();
                        return;
                    }

                    connectionManager.OnConnected(_modem, true);
                }
                else
                {
                    _modem.TraceError("(_callbackManagerByID.ContainsKey(controllerID)) == false");
                    BreakModemConnection();
                    return;
                }
            }

            /// <summary>
            /// Detaches the per-call handlers and the answer handler, so this instance no longer
            /// reacts to the modem.
            /// </summary>
            public void Dispose()
            {
                RemoveEvents();
                _modem.OnAnswer -= _modem_OnAnswer;
            }
        }
}

/*
 * A TCP remoting client channel wraps every message sink it creates in a sink that can redirect
 * calls to another endpoint when the network fails. Before each synchronous call, TcpSmartSink
 * reads the private "_machineAndPort" field of the channel sink beneath the binary formatter sink
 * by reflection. It asks ChannelManager.Instance which endpoint to use and writes that endpoint
 * back into the field. If the call fails with a SocketException, it asks
 * ChannelManager.TryChangeEndPoint for another endpoint, stores it the same way and repeats the
 * call. Asynchronous calls pass through unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using AlvaVio.Library;
using SelbeLia;
using SelbeLia.Common;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization.Formatters;
using SelbeLiaLib;

namespace SelbeLia.ChannelChanger
{
    public class TcpSmartClientChannel : TcpClientChannel
    {
        #region Constructors
        public TcpSmartClientChannel()
        {
            
        }

        public TcpSmartClientChannel(IDictionary properties, IClientChannelSinkProvider sinkProvider) : base(properties, sinkProvider)
        {
        }

      

        public TcpSmartClientChannel(string name, IClientChannelSinkProvider sinkProvider): base(name, sinkProvider)
        {
        }
        #endregion

        public override IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
        {
            // A null sink means the base channel cannot serve this URL; returning null keeps that
            // meaning, so remoting can try another channel.
            IMessageSink messageSink = base.CreateMessageSink(url, remoteChannelData, out objectURI);
            if (messageSink == null)
            {
                return null;
            }

            return new TcpSmartSink(messageSink);
        }

      
    }

    public class TcpSmartSink : IMessageSink
    {
        #region Constructors
        public TcpSmartSink(IMessageSink nextSink)
        {
            _nextSink = nextSink;
            // The next sink must be a BinaryClientFormatterSink, or this cast throws.
            _clientChannelSink = ((BinaryClientFormatterSink)_nextSink).NextChannelSink;
            _field = _clientChannelSink.GetType().GetField("_machineAndPort", BindingFlags.Instance | BindingFlags.NonPublic);
        }
       #endregion

        #region Implement IMessageSink
        public IMessage SyncProcessMessage(IMessage msg)
        {
            // The private _URI of the message is read only so that trace entries can name the
            // call.
            string uri = (string)msg.GetType().GetField("_URI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(msg);
           
            int? port;
                  
              string currentEndPoint = null;
              string currentConnectPoint = null;
            
              currentEndPoint = (string)_field.GetValue(_clientChannelSink);
              string compName;
              // Maps the endpoint the sink holds now to the one it should connect to, and also
              // returns the computer name for the error text and the port used for later
              // switching; null means no endpoint is reachable.
              currentConnectPoint = ChannelManager.Instance.GetCurrentEndPoint(currentEndPoint, out compName, out port);
              if (currentConnectPoint == null)
              { 
                throw new InvalidOperationException("Не удается подключиться к компьютеру " + compName);
              }

              try
              {
                  // When the endpoint is unchanged, currentEndPoint is cleared, so later trace
                  // entries carry only the connect point.
                  if (currentConnectPoint != currentEndPoint)
                      _field.SetValue(_clientChannelSink, currentConnectPoint);
                  else
                      currentEndPoint = null;
              }
              catch (Exception ex)
              {
                  // If the field cannot be set, the error is logged and the call goes on with the
                  // endpoint the sink already holds.
                  TimedTrace.WriteException(false, ex);
              } 
            
              // Each pass sends the same message and then either returns, rethrows, or continues
              // after switching to a new endpoint.
              while (true)
              {
                  try
                  {
                      var returnMessage = _nextSink.SyncProcessMessage(msg);
                      var methodResult = returnMessage as IMethodReturnMessage;
                      // A socket failure can arrive inside the return message instead of being
                      // thrown; if no other endpoint is offered, that failed reply is returned as
                      // it is.
                      if ((methodResult != null) && (methodResult.Exception is SocketException))
                      {
                          TimedTrace.WriteException(false, methodResult.Exception, uri, currentEndPoint, currentConnectPoint);
                        //сетевая ошибка
                          if (currentConnectPoint != null && port != null && ChannelManager.Instance.TryChangeEndPoint(ref currentConnectPoint, port.Value))
                          {
                              _field.SetValue(_clientChannelSink, currentConnectPoint);
                              continue;
                          }
                      }
                    return returnMessage;
                  }
                  catch (Exception ex)
                  {
                      TimedTrace.WriteException(false, ex, uri, currentEndPoint, currentConnectPoint);
                      //сетевая ошибка
                      if (currentConnectPoint != null && port != null && ChannelManager.Instance.TryChangeEndPoint(ref currentConnectPoint, port.Value))
                      {
                          _field.SetValue(_clientChannelSink, currentConnectPoint);
                          continue;
                      }
                      // Rethrown when the port is unknown or ChannelManager offers no other
                      // endpoint.
                      throw;
                }
              }                       
        }


        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            // Asynchronous calls are never redirected or retried.
            return _nextSink.AsyncProcessMessage(msg, replySink);
        }

        public IMessageSink NextSink
        {
            get { return _nextSink; }
        }

        #endregion

        #region Fields

        private readonly IMessageSink _nextSink;
        /// <summary>
        /// Refers to _machineAndPort on _clientChannelSink, and every call through this sink reads
        /// and writes it.
        /// </summary>
        private readonly FieldInfo _field;
        private readonly IClientChannelSink _clientChannelSink;

        #endregion
    }


}

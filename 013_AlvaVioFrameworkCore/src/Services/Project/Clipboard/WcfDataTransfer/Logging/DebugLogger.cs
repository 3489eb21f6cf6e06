/*
 * Provides loggers behind ICommonLogger. One is a stub that ignores every line. The other records
 * its queue name, a 32-character key, and whether a local private message queue exists for it.
 * Static helpers probe for the MSMQ service and the queue and run code with exceptions swallowed.
 * They also let a LinesCollector gather key-text pairs while it is current and pass them to
 * WriteDefault when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.ServiceProcess;
using System.Xml.Serialization;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Logging
{
    public class DebugLoggerStub : ICommonLogger
    {

        public void Write(string line)
        {
        }
    }

    public class DebugLogger : ICommonLogger
    {
        #region Private properties

        /// <summary>
        /// Guards the one-time computation of m_CanLogDefault.
        /// </summary>
        private static object m_LockObject = new object();

        /// <summary>
        /// Holds a value-type result that DebugExecute fills in, so the caller can read it after
        /// the call even when the code throws.
        /// </summary>
        private class Result<TValue> where TValue : struct
        {
            public TValue Value { get; set; }
        }

        #endregion

        #region Public properties

        [XmlIgnore]
        public string QueueName { get; private set; }

        [XmlIgnore]
        public string Key { get; private set; }

        [XmlIgnore]
        public bool IsEnabled { get; }

        #endregion

        #region Construction

        public const string DefaultQueueName = @"scada_debug_log";

        public DebugLogger(string key) : this(DefaultQueueName, key)
        {
        }

        public DebugLogger(string queueName, string key)
        {
            // Keys are normalized to exactly 32 characters: longer keys are truncated and shorter
            // ones are left-padded with spaces. For example, "abc" becomes 29 spaces followed by
            // abc. A null key throws here.
            Key = key.Length >= 32 ? key.Substring(0, 32) : key.PadLeft(32);
            QueueName = queueName;
            // Probed once at construction; IsEnabled does not change afterwards.
            IsEnabled = CanLog(queueName);
        }

        #endregion

        public void Write(string line)
        {
        }

        #region Static

        public static bool CanLog(string queueName)
        {
            // Starts false, so an exception during the probe leaves the answer false.
            var result = new Result<bool> { Value = false };

            DebugExecute(() =>
            {
                // Looks for the MSMQ service by name first. If the service is absent, the queue
                // check is skipped.
                var serviceController = ServiceController.GetServices().ToList().Find(o => o.ServiceName == "MSMQ");

                // Checks the local private queue path, for example .\private$\scada_debug_log for
                // the default name.
                var queueExists = serviceController != null && MessageQueue.Exists($@".\private$\{queueName}");

                return queueExists;
            }, result);

            return result.Value;
        }

        private static void Log(string queueName, string senderKey, string text)
        {
            DebugExecute(() =>
            {
                using (var mq = new MessageQueue($@".\private$\{DefaultQueueName}"))
                {
                    mq.Send($"{senderKey}: {text}");
                }
            });
        }

        /// <summary>
        /// Runs the code and discards any exception it throws.
        /// </summary>
        private static void DebugExecute(Action codeBlock)
        {
            try
            {
                codeBlock.Invoke();
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// On an exception the result is reset to default(TReturn), which is false for bool.
        /// </summary>
        private static void DebugExecute<TReturn>(Func<TReturn> codeBlock, Result<TReturn> result) where TReturn : struct
        {
            try
            {
                result.Value = codeBlock.Invoke();
            }
            catch (Exception)
            {
                result.Value = default(TReturn);
            }
        }

        /// <summary>
        /// Null until CanLogDefault first runs; afterwards it holds that first result.
        /// </summary>
        private static bool? m_CanLogDefault = null;

        /// <summary>
        /// The lock ensures the probe runs once even with concurrent callers. Later calls return
        /// the cached value.
        /// </summary>
        private static bool CanLogDefault()
        {
            lock (m_LockObject)
            {
                if (m_CanLogDefault != null)
                {
                    return m_CanLogDefault.Value;
                }

                m_CanLogDefault = CanLog(DefaultQueueName);
                
                return m_CanLogDefault.Value;
            }
        }

        public static void WriteSpecific(string queueName, string senderKey, string messageText)
        {
        }
        
        public static void WriteDefault(string senderKey, string messageText)
        {
        }

        public static void WriteDefault(string messageText)
        {
            // Uses a fixed placeholder text as the sender key.
            WriteDefault("--- Sender key not specified ---", messageText);
        }

        #endregion

        #region Collect
        
        /// <summary>
        /// Static and shared, so at most one collector is current. Constructing a new collector
        /// replaces the previous one.
        /// </summary>
        public static LinesCollector CurrentCollector { get; set; }

        /// <summary>
        /// Drops the message when no collector is current.
        /// </summary>
        public static void WriteCollect(string senderKey, string messageText)
        {
            if (CurrentCollector == null)
            {
                return;
            }
            
            CurrentCollector.Lines.Add(new Tuple<string, string>(senderKey, messageText));
        }
        
        public static LinesCollector CreateCollector()
        {
            return new LinesCollector();
        }
        #endregion
    }
    
    /// <summary>
    /// Becomes the current collector when constructed. Use it in a using block so that Dispose
    /// detaches it and forwards the gathered lines.
    /// </summary>
    public class LinesCollector : IDisposable
    {
        public List<Tuple<string, string>> Lines { get; }

        public LinesCollector()
        {
            Lines = new List<Tuple<string, string>>();
            DebugLogger.CurrentCollector = this;
        }

        public void Dispose()
        {
            // Clearing CurrentCollector first means that later WriteCollect calls are dropped
            // instead of appended to this list.
            DebugLogger.CurrentCollector = null;

            foreach (var message in Lines)
            {
                DebugLogger.WriteDefault(message.Item1, message.Item2);
            }
        }
    }
}

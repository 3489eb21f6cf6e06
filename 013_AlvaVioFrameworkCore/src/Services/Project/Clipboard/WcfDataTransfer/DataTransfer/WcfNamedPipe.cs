/*
 * Opens client channels of contract T over named pipes through one shared channel factory and runs
 * a caller's code against them. TryUseOtherService closes the channel once the code succeeds. On
 * any failure it aborts the channel and passes the messages of the exception chain to an optional
 * log callback. UseOtherService does the same but discards the result.
 */
using System;
using System.ServiceModel;
using System.Text;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer
{
    public class WcfNamedPipe<T>
    {
        #region Public methods

        public static void UseOtherService(string address, Action<T> codeBlock, Action<string> writeLog = null)
        {
            TryUseOtherService(address, codeBlock, writeLog);
        }

        public static bool TryUseOtherService(string address, Action<T> codeBlock, Action<string> writeLog = null)
        {
            // CreateChannel sits outside the try, so an exception there reaches the caller instead
            // of producing false.
            var channel = (IClientChannel)CreateChannel(address);

            var isSuccess = false;

            try
            {
                codeBlock.Invoke((T)channel);
                // Close is inside the try, so a failure while closing also counts as failure and
                // leads to Abort.
                channel.Close();
                isSuccess = true;
            }
            catch (Exception ex)
            {
                Exception e = ex;
                var builder = new StringBuilder();
                // Collects the message of each nested inner exception, one per line, starting with
                // the outermost.
                while (e != null)
                {
                    builder.AppendLine(e.Message);
                    e = e.InnerException;
                }
                if (writeLog != null)
                {
                    writeLog.Invoke(builder.ToString());
                }
            }
            finally
            {
                if (!isSuccess)
                {
                    // Abort releases a channel that may be faulted, where Close could throw again.
                    channel.Abort();
                }
            }

            return isSuccess;
        }

        public static T CreateChannel(string address)
        {
            var result = _channelFactory.CreateChannel(new EndpointAddress(address));
            return result;
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Shared by all callers for this T. The limits are raised to int.MaxValue so that large
        /// snapshots fit in one message.
        /// </summary>
        public static ChannelFactory<T> _channelFactory = new ChannelFactory<T>(new NetNamedPipeBinding() { MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = int.MaxValue, MaxBufferPoolSize = int.MaxValue });

        #endregion
    }
}

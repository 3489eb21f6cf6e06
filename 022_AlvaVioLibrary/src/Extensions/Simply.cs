/*
 * Runs a delegate while swallowing its exceptions: Try discards them, and TryCatch passes them to
 * a handler if one is given.
 */
using System;
using System.Security.Cryptography;

namespace AlvaVio.Library.Extensions
{
    public static class Simply
    {
        public static void Try(Action codeBlock)
        {
            try
            {
                // A null delegate is a no-op rather than an error.
                if (codeBlock != null)
                {
                    codeBlock();
                }
            }
            catch { }
        }

        public static void TryCatch(Action codeBlock, Action<Exception> onExceptionBlock)
        {
            try
            {
                if (codeBlock != null)
                {
                    codeBlock();
                }
            }
            catch(Exception ex)
            {
                // An exception thrown by the handler itself is not caught here.
                if (onExceptionBlock != null)
                {
                    onExceptionBlock(ex);
                }
            }
        }
    }
}

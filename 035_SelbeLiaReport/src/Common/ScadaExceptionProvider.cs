/*
 * Forwards exceptions that the Stimulsoft report library raises to the application's timed trace
 * log.
 */
using System;
using Stimulsoft.Base;

namespace SelbeLia.Report.Common
{
    /// <inheritdoc />
    public class ScadaExceptionProvider : IStiCustomExceptionProvider
    {
        /// <inheritdoc />
        public void Show(Exception exception)
        {
            AlvaVio.Library.TimedTrace.WriteException(exception);
        }
    }
}

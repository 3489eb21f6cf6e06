/*
 * Carries an exception to event handlers as a settable property, with the class exposed to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Gui
{
    [ComVisible(true)]
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public ExceptionEventArgs(Exception exception)
        {
            this.Exception = exception;
        }
    }
}

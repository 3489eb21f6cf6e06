/*
 * Carries the reason a controller restart was detected, both as the enum value and as its display
 * text, looked up once in the constructor.
 */
using System;
using AlvaVio.Library;

namespace Controllers.RT
{
    public class ControllerRestartDetectedEventArgs : EventArgs
    {
        public ControllerRestartReason Reason;
        public string ReasonText;

        public ControllerRestartDetectedEventArgs(ControllerRestartReason reason)
        {
            Reason = reason;
            ReasonText = LocalizedEnumConverter.GetDisplayValue(reason);
        }
    }
}

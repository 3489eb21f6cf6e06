/*
 * Event data that carries a pin's new value to event handlers.
 */
using System;

namespace SelbeLia.Hlp
{
    public class PinValueChangedEventArgs : EventArgs
    {
        public PinValue NewValue;
    }
}

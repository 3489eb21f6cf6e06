/*
 * Carries the cached value and its layer index for change notifications.
 */
using System;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Cache
{
    public class ValueChangedEventArgs : EventArgs
    {
        public PinValue Value;
        public int Layer;
    }
}

using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    public partial class RTPinHlp
    {
        /// <summary>
        /// Subscription half of the pin's change event: a .NET pin reports changes through its
        /// quick event, a COM pin through its PinDataChanged connection point. The subscription
        /// is made while at least one handler is attached.
        /// </summary>
        public partial class PinDataChangedQuickEvent
        {
            private void Subscribe()
            {
                if (_netPin != null)
                    _netPin.ValueChangedEvent.Add(this);
                else if (_pin != null)
                    _pin.PinDataChanged += RTPinHlp_PinDataChanged;
            }

            private void Unsubscribe()
            {
                if (_netPin != null)
                    _netPin.ValueChangedEvent.Remove(this);
                else if (_pin != null)
                    _pin.PinDataChanged -= RTPinHlp_PinDataChanged;
            }
        }
    }
}

/*
 * Run asks the pin for a true assignment and returns OnKeyUp, which asks for false; the caller
 * must attach that handler to the key-up event.
 */
using SelbeLia.FB;
 
namespace SelbeLia.Hlp
{
    public class PinActionController
    {
        public ITreePinHlp Pin;
 
        public PinActionController( ITreePinHlp pin )
        {
            Pin = pin;
        }
 
        public KeyUpHandler Run()
        {
            Pin.AddAssignValueTask( true, null );
            return OnKeyUp;
        }
 
        public void OnKeyUp(object sender, KeyUpHandlerArgs args)
        {
            Pin.AddAssignValueTask( false, null );
        }
    }
}

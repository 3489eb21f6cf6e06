/*
 * Both the constructor and the static Initialize have empty bodies, so calling either does
 * nothing.
 */
using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.Common;
using Controllers.RT;

namespace Controllers
{
    public class ControllersInitializer
    {
        public ControllersInitializer()
        {
        }

        static public void Initialize()
        {
        }
    }


}

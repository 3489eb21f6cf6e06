/*
 * Limits how many controllers may register, using a limit read once from the program features.
 * Registration is serialized with a lock on the instance, and nothing in this class lowers the
 * count.
 */
using SelbeLia;
using SelbeLia.Hlp;
using SelbeLia.Config;
using SelbeLiaLib;
using SelbeLia.Common;
using SelbeLia.Common.Logging;


namespace Controllers.RT.ControllerFeatures
{
    class RTControllersManager
    {
        uint _PLCCountLimit = 0;
        uint _registeredCount = 0;
        public RTControllersManager(IProjectHlp project)
        {
            _PLCCountLimit=
            ProgramFeatures.GetFeatureParameter(EFeatureParameter.fpPLCCountLimit);
        }

        public bool RegisterNewController(ref string error)
        {
            lock(this)
            {
                // With a limit of 2, the first two calls succeed and the third fails with the
                // limit in the message. With a limit of 0, every call fails with a different
                // message.
                if (_registeredCount >= _PLCCountLimit)
                {
                    error = (_PLCCountLimit == 0) ? "Поддержка узлов недоступна" : "Превышено максимальное количество подключенных узлов : "+_PLCCountLimit;
                    return false;
                }
                _registeredCount++;
                return true;
            }
        }
    }
}

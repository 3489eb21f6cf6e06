/*
 * Configures an assign (action) node. It keeps the destination pin ID and, once the global pin
 * array exists, stores the destination's global ID as the block's four data bytes.
 */
using SelbeLia.Hlp;
using SelbeLiaLib;

using Controllers.Configuration;
using AlvaVio.Library;

namespace Controllers.Configuration.SpecialFBConfigs
{
    /// <summary>
    /// Конфигурация узла действия
    /// </summary>
    public class AssignFBConfig : FBConfig
    {
        private readonly PinIDInItem _destId;
        private readonly ITreePinHlp _pinAssign;

        public AssignFBConfig()
        {
            throw new System.NotSupportedException();
        }

        public AssignFBConfig(TaskConfig task, PinIDInItem destId, ITreePinHlp pinAssign) : base(task, StandardFBConfigs.AssignFBConfig)            
        {
            _destId = destId;
            _pinAssign = pinAssign;
        }

        /// <summary>
        /// Must run after global pins are numbered. A missing destination is traced and encoded as
        /// ID 0 instead of throwing.
        /// </summary>
        public override void AfterGlobalArrayCreated()
        {
            GlobalPinDef pin = Task.Config.FindPinForMSId(_destId);
            int idDest;
            if (pin == null)
            {
                idDest = 0;
                TimedTrace.WriteTimed("Не найдена переменная для действия в узле : " + _pinAssign.DisplayName);
            }
            else
                idDest = pin.IdGlobal;

            // BitConverter uses the machine's byte order.
            _data = System.BitConverter.GetBytes(idDest);
        }
    }
}

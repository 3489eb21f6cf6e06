/*
 * Writes the ParamsID block body as each global pin's IdMS binary form, in the configuration's pin
 * order, with no count in front.
 */
using System.IO;
using SelbeLiaLib;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class ExtraBlockParamsID : ExtraBlockBase
    {
        public ExtraBlockParamsID(ControllerConfig config)
            : base(config, ExtraBlockID.ParamsID, 1)
        {
        }

        public override void WriteBody(BinaryWriter w)
        {
            foreach (GlobalPinDef pinDef in _config.GlobalPins)
            {
                pinDef.IdMS.WriteBinaryConfig(w);
            }
        }
    }
}

/*
 * Scale code generator whose Value input is the scaled item's child with RefName Input. If there
 * is no such child, GetScaleInput returns null and generation produces nothing.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    [ServiceRegisterType(typeof(CompileChannelScaleUsageService))]
    public class CompileChannelScaleUsageService : CompileScaleUsageService
    {
        protected override ItemInstance GetScaleInput(ItemInstance item)
        {
            var input = item.FindChildByRefName("Input");
            return input;
        }

        /// <summary>
        /// True only for an attribute that is controlled by its parent and has RefName Input or
        /// Output.
        /// </summary>
        private bool IsChannelSystemAttr(ItemInstance attr)
        {
            if (attr.ManagementService.ControlledByParent)
            {
                if (attr.RefName == "Input" || attr.RefName == "Output")
                {
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Scale code generator in which the scaled item itself is the scale's Value input, so input lookup
 * fails only for a null item.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    [ServiceRegisterType(typeof(CompileParamScaleUsageService))]
    public class CompileParamScaleUsageService : CompileScaleUsageService
    {
        protected override ItemInstance GetScaleInput(ItemInstance item)
        {
            return item;
        }
    }
}

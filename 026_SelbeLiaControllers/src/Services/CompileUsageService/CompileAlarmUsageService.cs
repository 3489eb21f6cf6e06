/*
 * Usage code generator that keeps the base call generation but declares through an
 * AlarmDeclarationAdder instead of adding no declaration.
 */
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Common;
using SelbeLia.Controllers.Services.DeclarationServices;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    public class CompileAlarmUsageService : CompileBaseUsageService
    {
        public CompileAlarmUsageService()
        {
            _declarationAdder = new AlarmDeclarationAdder();
        }
    }
}

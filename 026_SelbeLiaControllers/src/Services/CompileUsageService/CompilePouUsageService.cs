/*
 * POU usage code generator identical to the base, except that AddPouDeclaration declares through a
 * PouDeclarationAdder.
 */
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Controllers.Services.DeclarationServices;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    public class CompilePouUsageService : CompileBaseUsageService
    {
        public CompilePouUsageService()
        {
            _declarationAdder = new PouDeclarationAdder();
        }
    }
}

/*
 * POU usage generator whose AddPouDeclaration uses a BaseInstanceDeclarationAdder; this
 * constructor runs after the CompilePouUsageService one, so this adder replaces that one.
 */
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Controllers.Services.DeclarationServices;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    public class CompileBaseInstanceUsageService: CompilePouUsageService
    {
        public CompileBaseInstanceUsageService()
        {
            _declarationAdder = new BaseInstanceDeclarationAdder();
        }
    }
}

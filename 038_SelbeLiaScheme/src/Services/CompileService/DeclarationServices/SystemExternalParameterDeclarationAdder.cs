/*
 * An external parameter adder that takes names from RefNameService instead of display names.
 * Checks, types and edges work as in the base adder.
 */
using SelbeLia.Scheme.Services.NameService;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    public class SystemExternalParameterDeclarationAdder: ExternalParameterDeclarationAdder
    {
        public SystemExternalParameterDeclarationAdder()
        {
            _nameService = new RefNameService() ;
        }
    }
}

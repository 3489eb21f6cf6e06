/*
 * A local-variable adder whose name service is replaced by UngroupedNameWithId after the base
 * constructor runs.
 */
using SelbeLia.Scheme.Services.NameService;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    public class ObjectInternalParameterDeclarationAdder : InternalParameterDeclarationAdder
    {
        public ObjectInternalParameterDeclarationAdder() : base(true)
        {
            _nameService = new UngroupedNameWithId();
        }
    }
}

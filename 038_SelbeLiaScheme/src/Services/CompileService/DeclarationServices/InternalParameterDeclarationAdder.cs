/*
 * Builds a local-variable Decl for one item, with IsParam false and EdgeType NONE. The constructor
 * flag picks the name service: ungrouped names or display names. Type and initial value come from
 * the same services that the parameter adders use. After CheckName passes, the LocalAccessType and
 * ModifierType properties decide which VAR section the variable lands in.
 */
namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
    using SelbeLia.Types;
    using SelbeLia.Scheme.Common;
    using SelbeLia.Scheme.Services.CompileService.InitValueService;
    using SelbeLia.Scheme.Services.NameService;

    public class InternalParameterDeclarationAdder : ParameterDeclarationAdder
    {
        public InternalParameterDeclarationAdder(bool useUngrouppedName)
        {
            _initValueService = new ParameterInitValueService();
            // The cast gives both branches of the conditional the common INameService type.
            _nameService = useUngrouppedName ? (INameService) new UngroupedNameService() : new DisplayNameService();
            _parameterTypeNameService = new StTypeNameService();
        }
        
        public override void AddDeclaration(ItemInstance itemInstance, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
            var name = this.GetItemName(itemInstance, context.IsGlobal);

            if (!CheckName(addedDeclarations, name, errors, itemInstance)) return;

            var parameterType = this.GetParameterType(itemInstance);
            var initValue = this.GetInitValue(itemInstance, errors);
            var localAccess = itemInstance.GetPropertyValue<LocalAccessTypes>(SchemeProperties.LocalAccessType);
            var modifierType =itemInstance.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);

            addedDeclarations.Add(new Decl(name, parameterType, initValue, localAccess, modifierType));
        }
    }
}

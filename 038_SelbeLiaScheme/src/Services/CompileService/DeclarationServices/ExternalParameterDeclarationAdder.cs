/*
 * Builds a parameter Decl for one item. The name comes from the display name service, the type
 * from StTypeNameService and the initial value from ParameterInitValueService. The name is checked
 * first, and a duplicate or invalid name records an error and adds nothing. For a BOOL input that
 * has an edge type set, the edge goes into the Decl and the initial value is cleared.
 */
namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    using System;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Framework.Core.Common;
    using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
    using SelbeLia.Scheme.Common;
    using SelbeLia.Types;
    using SelbeLia.Scheme.Services.CompileService.InitValueService;
    using SelbeLia.Scheme.Services.NameService;

    public class ExternalParameterDeclarationAdder : ParameterDeclarationAdder
    {
        public ExternalParameterDeclarationAdder()
        {
            _initValueService = new ParameterInitValueService();
            _nameService = new DisplayNameService();
            _parameterTypeNameService = new StTypeNameService();
        }

        public override void AddDeclaration(ItemInstance itemInstance, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
            var name = this.GetItemName(itemInstance, context.IsGlobal);

            if (!CheckName(addedDeclarations, name, errors, itemInstance)) return;

            var parameterType = this.GetParameterType(itemInstance);
            // The initial value is written before the edge check, so any errors it reports are
            // recorded even when the value is dropped just below.
            var initValue = this.GetInitValue(itemInstance, errors);
            var access = itemInstance.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            var modifierType =itemInstance.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);
            var edgeType = GetEdgeType(itemInstance, parameterType, access);

            // An edge-triggered input gets no initialisation text, so DeclCollection writes only
            // the name, the type and the edge.
            if (edgeType != EdgeTypes.NONE)
            {
                initValue = string.Empty;
            }
            
            addedDeclarations.Add(new Decl(name, parameterType, initValue, access, modifierType, edgeType));
        }

        protected EdgeTypes GetEdgeType(ItemInstance itemInstance, string type, AccessTypes accessType)
        {
            // ToUpper makes the test case-insensitive, so "bool" and "Bool" pass while "INT"
            // returns NONE.
            if (type.ToUpper() != "BOOL")
            {
                return EdgeTypes.NONE;
            }
            
            // Only inputs read the EdgeType property. InOut and Output BOOL parameters always get
            // NONE.
            if (accessType != AccessTypes.Input)
            {
                return EdgeTypes.NONE;
            }

            return itemInstance.GetPropertyValue<EdgeTypes>(SchemeProperties.EdgeType);
        }
    }
}

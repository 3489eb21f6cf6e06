/*
 * Builds initializers for objects. The object itself serves as the parameter node, both Input and
 * InOut parameters are included, names come from WithTypeIdUngrouppedNameService, and the list
 * always starts with the object's Id.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Services.NameService;
namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    public class ObjectInitValueService:BaseInitValueService
    {
        public ObjectInitValueService()
        {
            _paramInitValueService = new ParameterInitValueService();
            _paramNameService = new WithTypeIdUngrouppedNameService();
        }

        protected override bool HasInitValue(SelbeLia.Types.AccessTypes accessType)
        {
            return accessType == SelbeLia.Types.AccessTypes.Input || accessType == SelbeLia.Types.AccessTypes.InOut;
        }

        protected override ItemInstance GetParametersNode(ItemInstance item)
        {
            return item;
        }

        protected override void AddSpecInit(List<string> initList, ItemInstance itemInstance)
        {
            // For an object with Id 42, this adds 'ObjectId := 42' ahead of the parameters.
            initList.Add($"ObjectId := {itemInstance.Id}");
        }
    }
}

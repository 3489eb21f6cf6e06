/*
 * Builds initializers for base instances. Parameters are read from the item's Settings child, only
 * Input parameters are included, each is named by its reference name, and CompileSystemItemService
 * adds the system instance values to the list before any parameter.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Services.NameService;
namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    public class BaseInstanceInitValueService : BaseInitValueService
    {
        public BaseInstanceInitValueService()
        {
            _paramInitValueService = new ParameterInitValueService();
            _paramNameService = new RefNameService();
        }

        protected override bool HasInitValue(SelbeLia.Types.AccessTypes accessType)
        {
            return accessType == SelbeLia.Types.AccessTypes.Input;
        }

        protected override ItemInstance GetParametersNode(ItemInstance item)
        {
            return item.FindChildByRefName("Settings");
        }

        protected override void AddSpecInit(List<string> initList, ItemInstance itemInstance)
        {
            CompileSystemItemService.WriteSystemInstanceInitialValues(itemInstance, initList);
        }
    }
}

/*
 * Builds the initializer text for an item. Subclass-specific entries come first, then one entry
 * per parameter whose access type the subclass accepts. The entries are joined into a single ':=
 * (...)' clause, or an empty string when there are none. Subclasses choose the parameter node, the
 * access filter, the naming service and the value writer, and must assign both services in their
 * constructors.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.NameService;
using SchemeProperties = SelbeLia.Scheme.Common.SchemeProperties;

namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    public abstract class BaseInitValueService : IInitValueService
    {
        protected IParamInitValueService _paramInitValueService;
        protected INameService _paramNameService;
        public IDeclarationContext Context { get; set; }

        /// <summary>
        /// Parameters come from UngroupedChilds of the node the subclass returns; a null node
        /// yields only the specific entries. The value writer is called with ignoreInOutCheck set,
        /// so InOut parameters are written whenever the subclass filter admits them.
        /// </summary>
        public string WriteInitialValue(ItemInstance itemInstance, ErrorCollection errors)
        {
            var initList = new List<string>();
            AddSpecInit(initList, itemInstance);
            var paramsNode = GetParametersNode(itemInstance);

            if (paramsNode == null)
            {
                return AggregateInitText(initList);
            }

            var parameters = paramsNode.UngroupedChilds.Where(HasInitValue);

            foreach (var param in parameters)
            {
                var initValue = new System.Text.StringBuilder();
                _paramInitValueService.WriteInitialValue(param, initValue, errors, true);
                // A parameter that produces no text adds no entry, so parameters without a value,
                // or whose conversion failed, drop out silently.
                if (initValue.Length==0)
                {
                    continue;
                }
                var name = _paramNameService.GetName(param);
                // The value writer appends text beginning with ' := ', so a parameter named Speed
                // with value 10 gives 'Speed := 10'.
                var initText = name + initValue;
                initList.Add(initText);
            }

            return AggregateInitText(initList);
        }

        private string AggregateInitText(List<string> initList)
        {
            string allInitText = CompileHelper.AggregateStatementList(initList, ", ");
            // An empty or null joined text yields '', so no initializer is emitted at all.
            return string.IsNullOrEmpty(allInitText) ? "" : ":= (" + allInitText + ")";
        }

        private bool HasInitValue(ItemInstance param)
        {
            var access = param.GetPropertyValue<SelbeLia.Types.AccessTypes>(
                SchemeProperties.AccessType);
            return HasInitValue(access);
        }

        protected abstract bool HasInitValue(SelbeLia.Types.AccessTypes accessType);
        protected abstract ItemInstance GetParametersNode(ItemInstance item);
        protected abstract void AddSpecInit(List<string> initList, ItemInstance itemInstance);
    }
}

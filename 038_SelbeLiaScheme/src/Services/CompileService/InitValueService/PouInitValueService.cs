/*
 * Builds initializers for POUs. It takes Input parameters from the Parameters child, names them by
 * display name, and puts in front of them the identifier entries that the POU's ProgramAttributes
 * text asks for.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.NameService;
using AlvaVio.Framework.Core.Common;

namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    public class PouInitValueService : BaseInitValueService
    {
        public PouInitValueService()
        {
            _paramInitValueService = new ParameterInitValueService();
            _paramNameService = new DisplayNameService();
        }

        protected override bool HasInitValue(SelbeLia.Types.AccessTypes accessType)
        {
            return accessType == SelbeLia.Types.AccessTypes.Input;
        }

        protected override ItemInstance GetParametersNode(ItemInstance item)
        {
            return item.FindChildByRefName("Parameters");
        }


        /// <summary>
        /// Markers are found by substring search, so one attribute string can carry both. When both
        /// are present, ItemId comes before ObjectId; for example, a POU with Id 5 and HAS_ITEM_ID
        /// gives 'ItemId := 5'.
        /// </summary>
        protected override void AddSpecInit(List<string> initList, ItemInstance pou)
        {
            string progAttributes = pou.GetPropertyValue<string>(SchemeProperties.ProgramAttributesProperty);
            if (progAttributes != null)
            {
                if (progAttributes.Contains("HAS_ITEM_ID"))
                {
                    initList.Add("ItemId := " + pou.Id);
                }
                if (progAttributes.Contains("HAS_OBJECT_ID"))
                {
                    // Может быть внешняя или внутренняя библиотека
                    string value = null;
                    // With no parent Object, HAS_OBJECT_ID adds no entry.
                    var parentObject = pou.FindParent(SchemeTypes.Object, false);
                    if (parentObject?.FindParent(CommonItems.ExternalOrProjectLibrary, false) != null)
                    {
                        // Для внешней библиотеки передаем свой параметр объекта
                        value = "ObjectId";
                    }
                    else if (parentObject != null)
                    {
                        // Для внутренней библиотеки передаем его индентификатор
                        value = parentObject.Id.ToString();
                    }
                    if (value != null)
                    {
                        initList.Add("ObjectId := " + value);
                    }
                }
            }
        }
    }
}

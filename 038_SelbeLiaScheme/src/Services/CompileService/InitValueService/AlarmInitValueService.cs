/*
 * Supplies initial values for alarms. The alarm itself serves as the parameter node, and only
 * Input and InOut parameters get initial values. Alarm-specific assignments identify the item and
 * its event type.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.NameService;
using AlvaVio.Library.LanguageService;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
  /// <summary>
  /// Сервис для записи начальных значений входных переменных для алармы
  /// </summary>
  public class AlarmInitValueService : BaseInitValueService
  {
    public AlarmInitValueService()
    {
      _paramInitValueService = new ParameterInitValueService();
      _paramNameService = new RefNameService();
    }

    protected override bool HasInitValue(AccessTypes accessType)
    {
      return accessType == AccessTypes.Input || accessType == AccessTypes.InOut;
    }

    protected override ItemInstance GetParametersNode(ItemInstance item)
    {
      // Настраиваются параметры непосредственно алармы
      return item;
    }

    protected override void AddSpecInit(List<string> initList, ItemInstance itemInstance)
    {
        var eventType = CompileHelper.GetInstanceTypeItem(itemInstance);

        // In an object-type context, the item id comes from the ObjectId variable and a
        // transliterated path is added. Otherwise the instance's own Id is written and no path is
        // added. EventType is quoted, so type Id 7 gives "EventType := '7'", and it falls back to
        // 0 when no type item is found.
        if (Context.IsObjectType)
        {
            initList.Add("ItemId := ObjectId");
            initList.Add(string.Format("EventType := '{0}'", eventType?.Id ?? 0L));
            initList.Add("Path := '" + Transliter.TransliteIdent(WithIdNameService.GetNameImpl(itemInstance)) + "'");
        }
        else
        {
          //Параметры типа "Авария" для не ОО - программ
            initList.Add(string.Format("ItemId := {0}", itemInstance.Id));
            initList.Add(string.Format("EventType := '{0}'", eventType?.Id ?? 0L));
        }
    }
  }
}

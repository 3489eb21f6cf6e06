using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Scheme.Services.CompileService
{
  /// <summary>
  /// Проверка типа элемента
  /// </summary>
  public static class ItemTypeChecker
  {
    /// <summary>
    /// Определение, является ли элемент программой
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsProgram(ItemInstance inst)
    {
      ItemType type = inst.ItemType;

      // Program types by language are checked first, then the types built into objects.
      if (type.Is(SchemeTypes.ProgramFBD) ||
        type.Is(SchemeTypes.ProgramLD) ||
        type.Is(SchemeTypes.ProgramSFC) ||
        type.Is(SchemeTypes.ProgramST))
      {
        return true;
      }

      // These are the same three types that IsObjectProgram checks, so every object program also
      // counts as a program.
      if (type.Is(SchemeTypes.POUDeclarationInObject) ||
        type.Is(SchemeTypes.AlarmUsage) ||
        type.Is(SchemeTypes.SystemBaseInstance))
      {
        return true;
      }

        return false;
    }

    /// <summary>
    /// Определение, является ли элемент встроенной в объект программой
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsObjectProgram(ItemInstance inst)
    {
      if (inst.ItemType.Is(SchemeTypes.POUDeclarationInObject) ||
          inst.ItemType.Is(SchemeTypes.AlarmUsage) ||
          inst.ItemType.Is(SchemeTypes.SystemBaseInstance))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Определение, является ли описание функцией
    /// </summary>
    public static bool IsFunctionOrCondition(ItemInstance inst)
    {
      return IsFunction(inst) || IsCondition(inst);
    }
    /// <summary>
    /// Определение, является ли описание функцией
    /// </summary>
    public static bool IsFunction(ItemInstance inst, bool checkRealIsFunc = false)
    {
      // Null is handled here but not in IsCondition, so IsFunctionOrCondition on null still fails
      // inside IsCondition.
      if (inst == null)
        return false;

      ItemType type = inst.ItemType;

      if (type.Is(SchemeTypes.FunctionST))
        return true;

      bool isSimpleFunc = type.Is(SchemeTypes.FunctionFBD) || type.Is(SchemeTypes.FunctionLD);

      // 95221 – FBD можно оборачивать только во встроенных функциях
      bool isExternalFunc = IsExternalPOU(inst);

      // External FBD and LD functions count as functions whatever the wrapping setting is.
      if (isSimpleFunc && isExternalFunc)
        return true; // Встроенная FBD функция в любом случае заворачивается в ФБ на этапе работы компилятора

      // Использование обычных функций в программах всегда приводит к появлению непроверяемых лишних операторов в скомпилированном коде, поэтому лучше всегда заворачивать использование функций в ФБ
      // Однако заворот обычных функций всё ещё обходится дороже, чем использование функций напрямую
      // Оставляем возможность указать, что нужно проверять тип POU ("настоящий") а не тип её использования
      // Здесь можно использовать как инстанс использования (POUUsage), так и инстанс описания типа POU (POUType) 
      // (для определения встроенных функций внутри своего объекта, которые нужно заворачивать)
      if (!checkRealIsFunc && CommonSettings.WrapFuncAsFB)
        return false; // Если установлена опция, то трактуем любое использование функции, как использование ФБ, и заворачиваем даже обычные функции. Тогда любое использование функций будет представлено в коде ФБ
      
      // Reached when wrapping is off, or when checkRealIsFunc asks for the real POU type; ST
      // functions have already returned true above.
      return isSimpleFunc;
    }

    /// <summary>
    /// Определение, является ли описание функциональным блоком
    /// </summary>
    public static bool IsFB(ItemInstance inst)
    {
      if (inst == null)
        return false;

      ItemType type = inst.ItemType;
      bool isORealFB = type.Is(SchemeTypes.FunctionBlockFBD) ||
                       type.Is(SchemeTypes.FunctionBlockSFC) ||
                       type.Is(SchemeTypes.FunctionBlockST) ||
                       type.Is(SchemeTypes.FunctionBlockLD);
      if (isORealFB)
        return true;
      // Обратная задача
      // Если заворачиваем функции, как ФБ, то функциональные блоки нужно обрабатывать везде как и функции
      if (CommonSettings.WrapFuncAsFB)
      {
        // Under WrapFuncAsFB, FBD, LD and ST function types also count as blocks, mirroring
        // IsFunction.
        if (type.Is(SchemeTypes.FunctionFBD) || type.Is(SchemeTypes.FunctionLD) || type.Is(SchemeTypes.FunctionST))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Определение, является ли описание типом аварии
    /// </summary>
    public static bool IsAlarmType(ItemInstance inst)
    {
      if (inst.ItemType.Is(SchemeTypes.BaseAlarmType))
        return true;
      return false;
    }

    /// <summary>
    /// Является ли элемент экземпляром объекта
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsObjectInstance(ItemInstance inst)
    {
      return inst.ItemType.Is(SchemeTypes.ObjectInstance);
    }

    /// <summary>
    /// Является ли элемент объектом или тегом
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsObjectOrTag(ItemInstance inst)
    {
      return inst.ItemType.Is(SchemeTypes.ObjectOrTagBase);
    }


    /// <summary>
    /// Определение, является ли описание функциональным блоком или функцией
    /// </summary>
    public static bool IsFBTypeOrFunction(ItemInstance inst)
    {
      if (inst == null)
        return false;

      ItemType type = inst.ItemType;

      if (type.Is(SchemeTypes.FunctionBlockFBD) ||
          type.Is(SchemeTypes.FunctionBlockSFC) ||
          type.Is(SchemeTypes.FunctionBlockST) ||
          type.Is(SchemeTypes.FunctionBlockLD))
        return true;

      if (type.Is(SchemeTypes.FunctionFBD) ||
          type.Is(SchemeTypes.FunctionLD) ||
          type.Is(SchemeTypes.FunctionST))
        return true;

      return false;
    }

    /// <summary>
    /// Проверка, является ли POU встроенной в объект или системный тип функцией.
    /// Встроенные в объект или системный тип функции арибражно добавляются в библиотеку на этапе компиляции.
    /// Поэтому вызов этих функций заменяется на вызов ФБ-обертки вызываемой функции.
    /// Функции из библиотек проекта и функции из "библиотек" шаблонов оборудований компилируются отдельно от всех прочих функций,
    /// в отдельный проект, поэтому для функций из библиотек компиляция выполняется точно так же, как для функций из этого проекта (для встроенных функций объекта).
    /// Библиотеки имеют типы, производные от типа библиотеки, поэтому нужно исключать из проверки использование функций из типов, производных от типа библиотеки.
    /// Функции [внешние] встроенные в системные типы оборудований компилируются в проект соответствующего системного типа,
    /// они компилируются отдельно от всех программ и обычных функций, поэтому для использования таких функций нужно указывать путь к элементу типа библиотеки.
    /// </summary>
    public static bool IsExternalPOU(ItemInstance itemInstance)
    {
      // The result depends only on the external flag property, not on the item type.
      return itemInstance.GetPropertyValue<bool>(SchemeProperties.IsExternalProperty);
    }

    public static bool IsSystemBlock(ItemInstance inst)
    {
      if (inst.ItemType.Is(SchemeTypes.SystemBaseType))
        return true;
      return false;
    }

    /// <summary>
    /// Является ли параметр, с объявлением в родительском потомке POUType,
    /// параметром обёрнутой внутренней простой функции
    /// [которой нельзя менять объявление]
    /// </summary>
    /// <param name="inst">POUType</param>
    public static bool IsParamInWrappedFunc(ItemInstance inst)
    {
      if (inst == null)
        return false;

      if (CommonSettings.WrapFuncAsFB)
      {
        ItemInstance pouType;
        // A usage parent takes priority; the POUType parent is searched only when there is no
        // usage parent.
        var pouUsur = inst.FindParent(SchemeTypes.POUUsage);  // Ищем тип функции либо через POUProperties источника на уровень выше (Если инстанс из дерева системы)
        if (pouUsur != null)
          pouType = pouUsur.GetService<POUUsageService>().POUType;
        else
          pouType = inst.FindParent(SchemeTypes.POUType); // Ищем POUType непосредственно (если инстанс из дерева типов)
        // True only when the POU is a real function but IsFunction with the option applied rejects
        // it, meaning it is a non-external simple function that gets wrapped.
        if (pouType != null && IsFunction(pouType, true) && !IsFunction(pouType, false))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Проверка, что инстанс является использованием частной функции и протоколом оборачивается в ФБ
    /// (матером [если установлена опция])
    /// </summary>
    /// <param name="inst">POUUsage</param>
    public static bool IsWrappedFuncUsage(ItemInstance inst)
    {
      if (inst == null)
        return false;

      var usageService = inst.GetService<POUUsageService>();
      if (usageService == null) return false;

      return IsWrappedFunc(usageService.POUType);
    }
    private static bool IsWrappedFunc(ItemInstance pouType)
    {
      // checkRealIsFunc true skips the option check inside IsFunction, so the option is tested
      // here instead.
      return CommonSettings.WrapFuncAsFB && IsFunction(pouType, true);
    }

    /// <summary>
    /// Определение, является ли описание условием
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsCondition(ItemInstance inst)
    {
      ItemType type = inst.ItemType;
      if (type.Is(SchemeTypes.ConditionTypeFBD) ||
        type.Is(SchemeTypes.ConditionTypeLD) ||
        type.Is(SchemeTypes.ConditionTypeST))
        return true;
      return false;
    }

    /// <summary>
    /// Определение, является ли описание действием
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsAction(ItemInstance inst)
    {
      ItemType type = inst.ItemType;
      if (type.Is(SchemeTypes.ActionTypeFBD) ||
        type.Is(SchemeTypes.ActionTypeLD) ||
        type.Is(SchemeTypes.ActionTypeSFC) ||
        type.Is(SchemeTypes.ActionTypeST))
        return true;
      return false;
    }

    /// <summary>
    /// Проверяет, нужно ли исключать элемент при компиляции проекта или библиотеки, т.е. является ли он элементом одной из библиотек
    /// </summary>
    /// <param name="inst">Описание элемента</param>
    public static bool IsLibraryItem(ItemInstance inst)
    {
      // Any ancestor under the included libraries counts, however deep the nesting.
      ItemInstance library = inst.FindParent(CommonItems.ProjectIncludedLibraries);
      return library != null;
    }

    /// <summary>
    /// Проверяет, что элемент или его родитель наследуется от SelbeLia.System.IOModuleType или SelbeLia.Object.
    /// Не должно причислять элемент-коллекцию к системным блокам.
    /// </summary>
    public static bool IsSystemObject(ItemInstance inst)
    {
      // IO module types count as system objects even inside a library; only Object types are
      // excluded there.
      if (inst.ItemType.Is("SelbeLia.System.IOModuleType"))
        return true;
      if (!inst.ItemType.Is("SelbeLia.Object"))
        return false;

      return !IsLibraryItem(inst);
    }

    /// <summary>
    /// Проверка, что аттрибут - одна из сигналок канала или причина сброса канала
    /// </summary>
    /// <param name="attr">Атрибут рассматриваемого системного типа</param>
    public static bool IsChannelSystemAttr(ItemInstance attr)
    {
      // Input, Output and Reference qualify only when controlled by the parent; Reset always
      // qualifies.
      if ((attr.ManagementService.ControlledByParent == true && //Данное условие добавлено, чтобы отделить входы - каналы ЭД, которые не указаны в соответствующих параметрах библиотеки
          (attr.RefName == "Input" ||
           attr.RefName == "Output" ||
           attr.RefName == "Reference")) ||
          attr.RefName == "Reset")
        return true;
      return false;
    }
  }
}

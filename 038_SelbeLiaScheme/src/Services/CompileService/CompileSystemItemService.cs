/*
 * Compiles a system type as a program unit and writes the initial values for its instances. The
 * header merges two sources: the Var parameters under the controller settings child and a fixed
 * set of standard inputs. When a ChannelsSettings child exists, the header build also registers a
 * generated channel structure type in the translator's global namespace, once per type name.
 * WriteSystemInstanceInitialValues fills an assignment list with the record ids of standard items,
 * the write condition, the slave flag and a Vars array literal built from TagBase children. That
 * literal matches the Vars input declared in the header. The algorithm body is empty and header
 * synchronisation does nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.CompileService.InitValueService;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Types;
using SelbeLia.Types;
using TranslatorST.DataTypes;

namespace SelbeLia.Scheme.Services.CompileService
{
  [DisplayName("Сервис компиляции системных типов")]
  [Description("Сервис компиляции системных типов")]
  [Browsable(false)]
  [ServiceDefinition(typeof(CompileSystemItemServiceConfig))]
  public class CompileSystemItemService : CompilePOUService
  {
    #region Fields

    /// <summary>
    /// Created once in the constructor. It turns the controller settings Var children into external
    /// parameter declarations for the header.
    /// </summary>
    private readonly IDeclarationAdder _paramDeclarationAdder;

    #region Fields – names

    /// <summary>
    /// Names shared by the header declarations, the generated structure and the initialisation
    /// assignments. Each item name and its Id counterpart must stay paired, because
    /// AddStandardParam looks up the first and assigns to the second.
    /// </summary>
    public const string VarsParameter = "Vars";
    public const string WriteConditionParameter = "WriteCondition";
    public const string ExecuteOnSlaveParameter = "ExecuteOnSlave";
    public const string VarsTypeSuffix = "_VarsStruct";
    public const string FaultItem = "Fault";
    public const string FaultItemId = "FaultItemId";
    public const string ErrorTextItem = "ErrorText";
    public const string ErrorTextItemId = "ErrorTextItemId";
    public const string ExecuteItem = "Execute";
    public const string ConnectItem = "Connect";
    public const string ExecuteItemId = "ExecuteItemId";
    public const string ConnectItemId = "ConnectItemId";
    public const string WriteItem = "Write";
    public const string WriteItemId = "WriteItemId";
    #endregion

    #region Контекст заголовка

    private DeclarationContext _context;

    #endregion Контекст заголовка

    #endregion Fields

    #region Constructors

    public CompileSystemItemService()
    {
      _paramDeclarationAdder = new SystemExternalParameterDeclarationAdder();
    }

    #endregion Constructors

    #region Properties

    private DeclarationContext Context
    {
      // Created on first use from POUServ.ItemInstance and reused for all later header builds of
      // this instance.
      get { return _context ?? (_context = new DeclarationContext(false, POUServ.ItemInstance)); }
    }

    #endregion Properties

    #region Methods

    protected override string GetTranslatedHeader()
    {
      // The FindChildByRefName result is used without a null check, so the item must have a
      // controller settings child for the header to compile.
      var paramCollection = ItemInstance.FindChildByRefName(ControllerSettingsRefName).GetUngrouppedChildElements(SchemeTypes.Var).ToList();
      var declCollection = new DeclCollection();

      _paramDeclarationAdder.AddDeclarations(paramCollection, declCollection, Errors, Context);
      // Standard inputs are added after the user parameters, so they follow them in the generated
      // declaration text.
      AddDefaultParams(declCollection);
      string declText = declCollection.GetDeclarationsText(null);

      // Example: if GetTypeName gives Pump, the structure type is Pump_VarsStruct.
      // AddDefaultParams uses the same name as the element type of the Vars array.
      string typeName = CompilePOUHlp.GetTypeName(ItemInstance) + VarsTypeSuffix;

      var channelsSettingsNode = ItemInstance.FindChildByRefName("ChannelsSettings");
      // The type is generated only when three things hold: the channel settings node exists, the
      // global namespace has been created, and no type of that name is registered yet. The last
      // check stops repeated header builds for the same type from registering the name again.
      if (channelsSettingsNode != null &&
          TranslatorST.Parser.BaseParser.ParserStateClass.GlobalNamespace != null &&
          !TranslatorST.Parser.BaseParser.ParserStateClass.GlobalNamespace.DefiniteTypes.ContainsKey(typeName))
      {
        var childItems = channelsSettingsNode.GetUngrouppedChildElements(SchemeTypes.Var);
        string structDeclaration = ComposeStructDeclaration(typeName, childItems.ToArray());
        // Each parsed definition is copied into the global namespace, so later compilation steps
        // that look up typeName find it there.
        var declNS = ParseTypes(structDeclaration, false);
        foreach (var keyValuePair in declNS)
        {
          TranslatorST.Parser.BaseParser.ParserStateClass.GlobalNamespace.DefiniteTypes.Add(keyValuePair.Key, keyValuePair.Value);
        }
      }
      return declText;
    }


    /// <summary>
    /// Добавление стандартных параметров в заголовок системного типа.
    /// </summary>
    private void AddDefaultParams(DeclCollection decls)
    {
      // All standard parameters become inputs. Record ids are DINT, and WriteCondition is DINT so
      // it can hold the enum's integer value. ExecuteOnSlave is BOOL, and Vars is an open array of
      // the generated channel structure.
      var stdParams = new Dictionary<string, string>
      {
          {FaultItemId, "DINT"},
          {ErrorTextItemId, "DINT"},
          {ExecuteItemId, "DINT"},
          {ConnectItemId, "DINT"},
          {WriteItemId, "DINT"},
          {WriteConditionParameter, "DINT"},
          {ExecuteOnSlaveParameter, "BOOL"},
          //Для установки начальных значений в структуру в скомпилированном коде
          {VarsParameter, "ARRAY [*] OF " +  CompilePOUHlp.GetTypeName(ItemInstance) + VarsTypeSuffix }
      };

      // Each entry becomes an Input declaration with an empty third argument, no modifier and no
      // edge type.
      foreach (var item in stdParams)
        decls.Add(new Decl(item.Key, item.Value, "", AccessTypes.Input, ModifierTypes.NONE, EdgeTypes.NONE));
    }


    /// <summary>
    /// Создать декларацию структуры для каналов
    /// </summary>
    private string ComposeStructDeclaration( string name, IEnumerable<ItemInstance> fields)
    {
      // Builds one Structured Text TYPE. It has five fixed fields, then one field per channel
      // setting, each followed by any initial value text the init service writes.
      StringBuilder sb = new StringBuilder();
      // Name is the field that CollectVarsInitialValuesArray fills with each tag's RefName.
      sb.AppendLine("TYPE "+ name + ": STRUCT Name : STRING; ReadId : DINT; ReadPath : STRING; WriteId : DINT; WritePath : STRING; " );
      foreach (var field in fields)
      {
        // Example: a child Speed whose value type text is REAL produces "Speed: REAL", plus any
        // initial value text, then ';'.
        string type = field.GetService<ValueTypeService>().ValueTypeStringST;
        sb.Append(field.UngroupedName.ToST() + ": " + type);
        var parameterInitValueService = new ParameterInitValueService();
        parameterInitValueService.WriteInitialValue(field, sb, Errors, false);
        sb.AppendLine(";");
      }
      // After the field lines, the init service runs on the system item itself, so its initial
      // value text, if any, lands just before END_STRUCT.
      var paramInitValueService = new ParameterInitValueService();
      paramInitValueService.WriteInitialValue(ItemInstance, sb, Errors, false);
      sb.AppendLine("END_STRUCT; END_TYPE");
      return sb.ToString();
    }

    #region ST-текст алгоритма

    /// <summary>
    /// ST-текст алгоритма
    /// </summary>
    public override string STAlgoritmText
    {
      get { return ";"; }
      set { } // Добавлен только для совместимости с базовым классом
    }

    #endregion ST-текст алгоритма

    #region ServicesEnd

    protected override void SyncHeader()
    {
      // Заглушка, чтобы не было вызова логики синхронизации параметров
      return;
    }

    #endregion ServicesEnd

    /// <summary>
    /// Создать массив структур для передачи динамических переменных в библиотечную функцию
    /// </summary>
    private static string CollectVarsInitialValuesArray(ItemInstance item)
    {
      // Produces the element list of the Vars array literal, one parenthesised initialiser per
      // TagBase child. It returns an empty string when there are no such children.
      StringBuilder sb = new StringBuilder();
      var tagNodes = item.GetChildElements(TypesManager.Instance.GetItemType("SelbeLia.TagBase"), false, 0);
      foreach (var tagNode in tagNodes)
      {
        var items = new StringBuilder();
        // Name is written first, so each later assignment is preceded by ', '.
        items.Append("Name := '" + tagNode.RefName + "'");
        // Read and write id and path assignments come from the tag's Input and Output children. A
        // missing child is passed on as null.
        CompilePOUHlp.AddParamIDPath(items, tagNode.FindChildByRefName("Input"), "Read");
        CompilePOUHlp.AddParamIDPath(items, tagNode.FindChildByRefName("Output"), WriteItem);
        var tagSettingsNode = tagNode.FindChildByRefName(ControllerSettingsRefName);
        if (tagSettingsNode != null)
        {
          var varsNode = tagSettingsNode.GetUngrouppedChildElements(SchemeTypes.Var);
          foreach (var tagVar in varsNode)
          {
            var valueService = tagVar.GetService<ValueTypeService>();
            string strVal = valueService.GetValueString(true);
            // Only vars with a non-empty value string are assigned. The others keep the initial
            // values declared in the structure type.
            if (!string.IsNullOrEmpty(strVal))
            {
              if (items.Length > 0)
                items.Append(", ");
              items.Append(tagVar.UngroupedName.ToST() + " := " + strVal);
            }
          }
        }
        // Example: tags T1 and T2 give "(Name := 'T1', ...), (Name := 'T2', ...)", with no leading
        // separator before the first.
        if (sb.Length > 0)
          sb.Append(string.Format(", ({0})", items));
        else
          sb.Append(string.Format("({0})", items));
      }
      return sb.ToString();
    }


    /// <summary>
    /// Запись начального состояния экземпляра системного типа.
    /// Выпоняется при обработке полного состояния инициализации POU.
    /// </summary>
    public static void WriteSystemInstanceInitialValues(ItemInstance item, List<string> initList)
    {
      // Record ids are added only for the Fault, ErrorText, Execute, Connect and Write children
      // that exist. Missing ones are left out of the list.
      AddStandardParam(item, initList, FaultItem, FaultItemId);
      AddStandardParam(item, initList, ErrorTextItem, ErrorTextItemId);
      AddStandardParam(item, initList, ExecuteItem, ExecuteItemId);
      AddStandardParam(item, initList, ConnectItem, ConnectItemId);
      AddStandardParam(item, initList, WriteItem, WriteItemId);

      var writeCondition = item.GetPropertyValue<ProtocolWriteCondition>(SchemeProperties.WriteCondition);
      var executeOnSlave = item.GetPropertyValue<bool>(SchemeProperties.ExecuteOnSlave);
      // The enum is written as its integer value to match the DINT declaration; an enum member
      // with value 2 gives "WriteCondition := 2". ExecuteOnSlave is assigned only when true.
      initList.Add($"{WriteConditionParameter} := {(int) writeCondition}");
      if (executeOnSlave)
        initList.Add("ExecuteOnSlave := true");

      // Vars is assigned only when at least one tag produced an initialiser, which is then wrapped
      // in square brackets.
      string varInitList = CollectVarsInitialValuesArray(item);
      if (!string.IsNullOrEmpty(varInitList))
        initList.Add("Vars := [" + varInitList + "]");
    }


    /// <summary>
    /// Добавление идентификатора записи для стандартного параметра в код инициализации
    /// </summary>
    /// <param name="item">Системный объект, для которого проходит инициализация 
    /// и в котором может находиться свойство со ссылкой на параметр</param>
    /// <param name="initList">Список присвоений, который будет впоследствии использован для
    /// формирования инициализирующего кода</param>
    /// <param name="refName">Название рубрики свойства, содержащего ссылку на параметр</param>
    /// <param name="paramId">Идентификатор записи в таблице конфигурации, который будет присвоен
    /// соответствующей рубрике структуры свойств системного типа</param>
    private static void AddStandardParam(ItemInstance item, List<string> initList, string refName, string paramId)
    {
      // The child's Id becomes the value. Example: a Fault child with Id 42 gives "FaultItemId :=
      // 42".
      var prop = item.FindChildByRefName(refName);
      if (prop != null)
        initList.Add($"{paramId} := {prop.Id}");
    }
    #endregion Methods
  }
}

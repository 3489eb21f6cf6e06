using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Основа сервисов компиляции POU: ST-текст POU собирается из заголовка (объявления параметров
    /// и переменных из дерева), добавленных при трансляции объявлений и текста алгоритма, который
    /// наследник транслирует из своей схемы (FBD, LD, SFC) или берет как есть (ST).
    /// </summary>
    public abstract class CompilePOUService : BaseCachedFormService
    {
        /// <summary>
        /// Текст, которым транслируется неподключенный вход.
        /// </summary>
        protected const string NotConnectedText = "";

        protected bool internalChange;

        private readonly IDeclarationAdder _paramDeclarationAdder = new ExternalParameterDeclarationAdder();
        private readonly IDeclarationAdder _localDeclarationAdder = new InternalParameterDeclarationAdder(true);

        /// <summary>
        /// Объявления, добавленные при трансляции алгоритма (временные переменные вызовов).
        /// </summary>
        public DeclCollection AddedDeclarations { get; } = new DeclCollection();

        /// <summary>
        /// Экземпляры триггеров (R_TRIG, F_TRIG) для контактов и катушек по фронту: имя - тип.
        /// </summary>
        public Dictionary<string, string> TriggersDeclarations { get; } = new Dictionary<string, string>();

        public POUTypeService POUServ => ItemInstance.GetService<POUTypeService>();

        /// <summary>
        /// ST-текст алгоритма
        /// </summary>
        public virtual string STAlgoritmText
        {
            get { return TranslateALGText(); }
            set { }
        }

        /// <summary>
        /// Заголовок POU: вид и имя.
        /// </summary>
        public virtual string GetPOUTitle()
        {
            string name = CompilePOUHlp.GetTypeName(ItemInstance);
            if (ItemTypeChecker.IsFunctionOrCondition(ItemInstance))
                return "FUNCTION " + name + " : " + (ItemTypeChecker.IsCondition(ItemInstance) ? "BOOL" : GetResultType());
            if (ItemTypeChecker.IsFB(ItemInstance))
                return "FUNCTION_BLOCK " + name;
            return "PROGRAM " + name;
        }

        private string GetPOUEnd()
        {
            if (ItemTypeChecker.IsFunctionOrCondition(ItemInstance))
                return "END_FUNCTION";
            if (ItemTypeChecker.IsFB(ItemInstance))
                return "END_FUNCTION_BLOCK";
            return "END_PROGRAM";
        }

        private string GetResultType()
        {
            var result = POUServ?.ParametersInstance?.FindChildByRefName("Result");
            var service = result?.GetService<ValueTypeService>();
            return service != null ? service.ValueTypeStringST : "BOOL";
        }

        /// <summary>
        /// Объявления параметров и переменных POU по дереву.
        /// </summary>
        protected override string GetTranslatedHeader()
        {
            var declarations = new DeclCollection();
            var service = POUServ;
            if (service != null)
            {
                var context = new DeclarationContext(false, ItemInstance);
                if (service.ParametersInstance != null)
                    _paramDeclarationAdder.AddDeclarations(service.Parameters.Where(p => p.RefName != "Result").ToList(), declarations, Errors, context);
                _localDeclarationAdder.AddDeclarations(service.Declarations.Where(d => d.GetService<ValueTypeService>() != null).ToList(), declarations, Errors, context);
                // Instances of function blocks called on the scheme are declared with their block type.
                foreach (var declaration in service.Declarations.Where(d => d.ItemType.Is(SchemeTypes.POUDeclaration)))
                {
                    var pouType = declaration.GetService<POUDeclarationService>()?.POUType;
                    if (pouType != null)
                        declarations.Add(new Decl(declaration.UngroupedName.ToST(), CompilePOUHlp.GetFullTypeName(pouType, ItemInstance, false), null, LocalAccessTypes.Local));
                }
            }
            // The header declares the POU's own parameters and variables, so none is left out.
            return declarations.GetDeclarationsText(null);
        }

        protected override string GetSTHeader()
        {
            return ItemInstance.GetPropertyValue<string>(SchemeProperties.STHeader);
        }

        protected override void SetSTHeader(string value)
        {
            if (internalChange)
                return;
            internalChange = true;
            try
            {
                ItemInstance.SetProperty(SchemeProperties.STHeader, value);
            }
            finally
            {
                internalChange = false;
            }
            NotifyPropertyChanged("STHeaderText");
            NotifyPropertyChanged("STFullText");
        }

        /// <summary>
        /// Полный текст POU: заголовок, добавленные объявления и алгоритм.
        /// </summary>
        protected override string GetFullSTText()
        {
            base.GetFullSTText();
            string algoritm = STAlgoritmText;
            var text = new StringBuilder();
            text.AppendLine(GetPOUTitle());
            text.Append(STHeaderText);
            text.Append(AddedDeclarations.GetDeclarationsText(ItemInstance));
            if (TriggersDeclarations.Count > 0)
            {
                text.AppendLine("VAR");
                foreach (var trigger in TriggersDeclarations)
                    text.AppendLine(trigger.Key + ": " + trigger.Value + ";");
                text.AppendLine("END_VAR");
            }
            text.AppendLine(algoritm);
            text.AppendLine(GetPOUEnd());
            return text.ToString();
        }

        /// <summary>
        /// Имя, под которым в ST доступен вывод pin: переменная, параметр блока (экземпляр.имя) или
        /// временная переменная вызова функции.
        /// </summary>
        protected static string GetPinRefName(ItemInstance pin)
        {
            var usage = pin.FindParent(SchemeTypes.POUUsage, false);
            if (usage == null)
                return CompilePOUHlp.GetFullParameterName(pin, null, null).ToST();
            var usageService = usage.GetService<POUUsageService>();
            if (usageService == null)
                return NotConnectedText;
            if (usageService.IsFunction(false))
                return CompilePOUHlp.GetTempVarName(usage, pin);
            if (usageService.IsFB())
                return usageService.POUDeclaration.UngroupedName.ToST() + "." + CompilePOUHlp.GetFullParameterName(pin, null, null).ToST();
            return CompilePOUHlp.GetFullTypeName(usageService.POUType, null, false) + "." + CompilePOUHlp.GetFullParameterName(pin, null, null).ToST();
        }

        /// <summary>
        /// Вход EN вызова; по умолчанию - подключенный к нему выход.
        /// </summary>
        protected virtual string TranslateEnParameter(ItemInstance en, ItemInstance pou, Dictionary<ItemInstance, string> cast, ref string textBeforeCall)
        {
            var source = CompilePOUHlp.FindConnectedOut(en);
            return source == null ? null : GetPinRefName(source);
        }

        private static bool IsEn(ItemInstance pin) => string.Equals(pin.DisplayName, "EN", System.StringComparison.OrdinalIgnoreCase);
        private static bool IsEnO(ItemInstance pin) => string.Equals(pin.DisplayName, "ENO", System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Транслирует вызов блока схемы (экземпляр POU) в ST: входы вызова берутся с подключенных
        /// выходов; у функции входы и выходы - временные переменные, результат - первый выход кроме
        /// ENO. Выходы, подключенные к переменным, присваиваются им после вызова. Каждый оператор
        /// завершается ";".
        /// </summary>
        protected void TranslatePOU(ItemInstance execitem, ref string text, string indent = "")
        {
            var usage = execitem.GetService<POUUsageService>();
            if (usage == null || usage.POUType == null)
                return;
            var cast = new Dictionary<ItemInstance, string>();
            bool isFunction = usage.IsFunction(false);
            string textBeforeCall = "";
            var args = new List<string>();
            var outputs = usage.Outputs.ToList();
            foreach (var input in usage.Inputs.Where(i => !outputs.Contains(i)))
            {
                string value = IsEn(input)
                    ? TranslateEnParameter(input, execitem, cast, ref textBeforeCall)
                    : GetSourceText(input);
                if (string.IsNullOrEmpty(value))
                    continue;
                string paramName = IsEn(input) ? "EN" : CompilePOUHlp.GetFullParameterName(input, Errors, ItemInstance).ToST();
                if (isFunction)
                {
                    string tmp = DeclareTemp(execitem, input);
                    textBeforeCall += tmp + " := " + value + ";\r\n";
                    value = tmp;
                }
                args.Add(paramName + " := " + value);
            }

            string call;
            if (isFunction)
            {
                var result = outputs.FirstOrDefault(o => !IsEnO(o));
                foreach (var output in outputs.Where(o => o != result))
                    args.Add((IsEnO(output) ? "ENO" : CompilePOUHlp.GetFullParameterName(output, Errors, ItemInstance).ToST()) + " => " + DeclareTemp(execitem, output));
                call = CompilePOUHlp.GetFullTypeName(usage.POUType, null, false) + "(" + string.Join(", ", args) + ")";
                if (result != null)
                    call = DeclareTemp(execitem, result) + " := " + call;
            }
            else
            {
                string instance = usage.IsFB() ? usage.POUDeclaration.UngroupedName.ToST() : CompilePOUHlp.GetFullTypeName(usage.POUType, null, false);
                call = instance + "(" + string.Join(", ", args) + ")";
            }
            var statements = new StringBuilder(textBeforeCall + call + ";\r\n");
            // Outputs wired to variables of the scheme are assigned after the call.
            foreach (var output in outputs)
                foreach (var target in CompilePOUHlp.FindConnectedIn(output).Where(t => t != null && t.FindParent(SchemeTypes.POUUsage, false) == null))
                    statements.Append(GetPinRefName(target) + " := " + GetPinRefName(output) + ";\r\n");
            text += indent + statements.ToString().TrimEnd().Replace("\r\n", "\r\n" + indent) + "\r\n";
        }

        /// <summary>
        /// Имя переменной var с преобразованием ее типа в type (read: значение переменной читается
        /// как type) или type в ее тип (запись).
        /// </summary>
        protected string ConvertType(ItemInstance var, string type, string name, bool read)
        {
            var varType = var?.GetService<ValueTypeService>()?.ValueTypeStringST;
            if (string.IsNullOrEmpty(varType))
                return name;
            return read ? CompilePOUHlp.ConvertType(ItemInstance, varType, type, name) : CompilePOUHlp.ConvertType(ItemInstance, type, varType, name);
        }

        private string DeclareTemp(ItemInstance usage, ItemInstance pin)
        {
            string name = CompilePOUHlp.GetTempVarName(usage, pin);
            if (!AddedDeclarations.Contains(name))
            {
                var service = pin.GetService<ValueTypeService>();
                AddedDeclarations.Add(new Decl(name, service != null ? service.ValueTypeStringST : "BOOL", null, LocalAccessTypes.Temp, ModifierTypes.NONE));
            }
            return name;
        }

        private string GetSourceText(ItemInstance input)
        {
            var source = CompilePOUHlp.FindConnectedOut(input);
            return source == null ? null : GetPinRefName(source);
        }

        /// <summary>
        /// Прямые связи переменных схемы (выход переменной подключен ко входу другой переменной)
        /// транслируются присваиваниями.
        /// </summary>
        protected void TranslateDirectIOs(ref string text)
        {
            var scheme = POUServ?.AlgoritmInstance;
            if (scheme == null)
                return;
            foreach (var item in scheme.ManagementService.GetUngroupedChilds(true))
            {
                if (item.FindParent(SchemeTypes.POUUsage, false) != null || item.GetService<POUUsageService>() != null)
                    continue;
                var source = CompilePOUHlp.FindConnectedOut(item);
                if (source == null)
                    continue;
                var target = item.FollowLink(SchemeLinks.ReadValue).FirstOrDefault() ?? item;
                text += GetPinRefName(target) + " := " + GetPinRefName(source) + ";\r\n";
            }
        }
    }
}

/*
 * Base class for the declaration adders. Subclass constructors set the three services, and
 * AddDeclaration reaches them through GetItemName, GetParameterType and GetInitValue.
 * AddDeclarations handles items in list order against the collection being filled, so when two
 * items share a name, the later one fails CheckName and is not added.
 */
using System.Linq;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Library.Linq;
    using SelbeLia.Scheme.Properties;
    using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
    using SelbeLia.Scheme.Services.CompileService.InitValueService;
    using System.Collections.Generic;
    using System.Text;
    using SelbeLia.Scheme.Services.NameService;

    public abstract class ParameterDeclarationAdder: IDeclarationAdder
    {
        /// <summary>
        /// These fields stay null until a subclass constructor assigns them, and the helpers below
        /// call them directly.
        /// </summary>
        protected IParamInitValueService _initValueService;
        protected INameService _nameService;
        protected INameService _parameterTypeNameService;


        public abstract void AddDeclaration(ItemInstance itemInstance, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context);

        public void AddDeclarations(List<ItemInstance> itemInstances, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
            foreach (var itemInstance in itemInstances)
            {
                this.AddDeclaration(itemInstance, addedDeclarations, errors, context);
            }
        }

        protected string GetInitValue(ItemInstance instance, ErrorCollection errors)
        {
            var sb = new StringBuilder();
            // Writes the initial value into a new builder and returns the text, adding any errors
            // to the shared collection.
            _initValueService.WriteInitialValue(instance, sb, errors, false);
            return sb.ToString();
        }

        protected string GetItemName(ItemInstance itemInstance, bool isGlobal)
        {
            return _nameService.GetName(itemInstance);
        }

        protected bool CheckName(DeclCollection addedDeclarations, string name, ErrorCollection errors, ItemInstance itemInstance)
        {
            // The duplicate check runs first, so a name that is both taken and malformed reports
            // only the duplicate.
            if (addedDeclarations.Contains(name))
            {
                errors.AddError($"Элемент с именем {name} уже существует", itemInstance, MessageType.Error, "SelbeLia.Program.POUType");
                return false;
            }
            
            if (!IsNorm(name))
            {
                errors.Add(SystemMessage.GetMessage(new CompileError(string.Format(Resources.Неверное_имя_переменной, name))
                {
                    Module = itemInstance.FullName,
                    ShortModule = itemInstance.DisplayName,
                    Place = name,
                    Part = Resources.CompileSTService_GetCompileError_Заголовок
                }, "SelbeLia.Program.POUType"));
                
                return false;
            }

            return true;
        }

        protected string GetParameterType(ItemInstance itemInstance)
        {
            return _parameterTypeNameService.GetName(itemInstance);
        }

        private bool IsNorm(string name)
        {
            // Examples: "1abc" fails on its leading digit, "" fails as empty, "a b_2" passes and
            // "a-b" fails on '-'. char.IsLetterOrDigit also accepts non-Latin letters such as
            // Cyrillic.
            if (name.IsEmpty() || char.IsDigit(name[0]))
            {
                return false;
            }

            return name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == ' ');
        }
    }
}

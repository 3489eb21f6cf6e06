/*
 * Generates the call for a scale block attached to an item and declares the variables that call
 * needs. GenerateCode first builds a ScaleSettings from the item's scale type, the input chosen by
 * the subclass and the item's ScaleSettings children, and it returns an empty string if the scale
 * or the input is missing. It then reuses the base input and output wiring for those children and
 * emits a call on an instance variable named after the item, with Value bound to the input. It
 * also declares that instance with an init list covering every scale-type parameter, and declares
 * the input variable if absent. The settings are kept in a field that the helpers read during that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.ScaleType;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.CompileService.InitValueService;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    [ServiceRegisterType(typeof(CompileScaleUsageService))]
    public abstract class CompileScaleUsageService : CompilePouUsageService
    {
        /// <summary>
        /// Declares the scale input variable when its name is not yet in the collection.
        /// </summary>
        private IDeclarationAdder _paramDeclarationAdder = new ObjectInternalParameterDeclarationAdder();
        /// <summary>
        /// Writes each scale parameter's initial value for the instance declaration's init list.
        /// </summary>
        private IParamInitValueService _paramInitValueService = new ParameterInitValueService();

        /// <summary>
        /// Supplies names both for call arguments and for init-list entries, through the
        /// GetParamName override.
        /// </summary>
        private INameService _paramNameService = new RefNameService();

        private INameService _scaleTypeNameService = new FullNameService();
        /// <summary>
        /// Names the per-item instance variable that is declared, called and read for outputs.
        /// </summary>
        private INameService _scaleNameService = new ScaleNameService();

        /// <summary>
        /// Names the input variable passed as Value and also checked against existing declarations.
        /// </summary>
        private INameService _inputNameService = new UngroupedNameWithId();

        /// <summary>
        /// Set at the start of each GenerateCode call and read by GetOutparamName and the
        /// declaration helpers, so those are valid only after GenerateCode has assigned it.
        /// </summary>
        private ScaleSettings _scaleSettings;

        /// <summary>
        /// Chooses which item feeds the scale's Value argument; returning null makes GenerateCode
        /// emit nothing.
        /// </summary>
        protected abstract ItemInstance GetScaleInput(ItemInstance item);

        private ScaleSettings ScaleSettings =>_scaleSettings;

        public override string GenerateCode(
            ControllerConfiguration config,
            ErrorCollection errors,
            DeclCollection addedDeclarations)
        {
            _scaleSettings = GetScaleSetteings();
            // With no AI or DI scale, or no input, GenerateCode produces no code and no
            // declarations.
            if (ScaleSettings == null)
            {
                return "";
            }

            var inParamsList = new List<string>();
            var outParamsList = new List<string>();
            var paramsAddText = new List<string>();

            // Only the item's own ScaleSettings children are wired, not every parameter of the
            // scale type.
            foreach (var par in ScaleSettings.ScaleParams)
            {
                AddInputParams(par, ref inParamsList, ref paramsAddText, config, errors, addedDeclarations);
                AddOutputParams(par, ref outParamsList, ref paramsAddText, config, errors, addedDeclarations);
            }

            var inParams = CompileHelper.AggregateStatementList(inParamsList, ", ");
            var outParams = CompileHelper.AggregateStatementList(outParamsList, "");
            var paramsAdd = CompileHelper.AggregateStatementList(paramsAddText, "");

            var strRes = new StringBuilder();
            strRes.Append(paramsAdd);
            // The call text already ends with a line break and AppendLine adds another, leaving an
            // empty line after the call.
            strRes.AppendLine(GetScaleCall(ScaleSettings, inParams));
            strRes.Append(outParams);

            // Declares the instance variable with its init values. This two-argument overload is
            // separate from the inherited three-argument AddPouDeclaration, which still uses the
            // PouDeclarationAdder.
            AddPouDeclaration(addedDeclarations, errors);
            var inputName = _inputNameService.GetName(ScaleSettings.Input);
            // The input is declared once per collection, and a later usage with the same input
            // name skips it.
            if (!addedDeclarations.Contains(inputName))
            {
                var declarationContext = new DeclarationContext(false, null);
                _paramDeclarationAdder.AddDeclaration(ScaleSettings.Input, addedDeclarations, errors,
                    declarationContext);
            }

            // Unlike the base method, no extra trailing line break is appended here.
            return strRes.ToString();
        }

        /// <summary>
        /// Outputs are read from the item's instance variable, as InstanceName.ParamName, with both
        /// parts taken from the name services above.
        /// </summary>
        protected override string GetOutparamName(ItemInstance par)
        {
            var scaleValueName = _scaleNameService.GetName(ScaleSettings.ScaledItem);
            return scaleValueName + "." + GetParamName(par);
        }

        private void AddPouDeclaration(DeclCollection addedDeclarations, ErrorCollection errors)
        {
            // Init values are computed, and any errors recorded, even when the declaration is then
            // skipped because the name already exists.
            var instance = GetScaleParamsInitValue(ScaleSettings, errors);
            var scaledItemName = _scaleNameService.GetName(ScaleSettings.ScaledItem);
            var scaleTypeName = _scaleTypeNameService.GetName(ScaleSettings.Scale);
            if (!addedDeclarations.Contains(scaledItemName))
                addedDeclarations.Add(new Decl(scaledItemName, scaleTypeName, instance,
                    LocalAccessTypes.Local, ModifierTypes.NONE));
        }

        private string GetScaleParamsInitValue(ScaleSettings scaleSettings, ErrorCollection errors)
        {
            //Модифицируем значения с учетом значений из объекта
            var scale = scaleSettings.Scale;
            var scaledParams = scaleSettings.ScaleParams;

            // Every parameter of the scale type is included, using the item's own setting with the
            // same RefName when there is one and otherwise the type's default.
            var typeParams = POUTypeService.GetParameters(scale);
            var allScaleParams = new List<ItemInstance>();
            foreach (var scaleParam in typeParams)
            {
                var paramValue = scaledParams.FirstOrDefault(p => p.RefName == scaleParam.RefName);
                allScaleParams.Add(paramValue ?? scaleParam);
            }

            // With item Id 42 and no parameter writing a value, the result is " := (SourceId :=
            // 42)". Each further entry is the parameter name followed directly by whatever
            // WriteInitialValue wrote.
            var initList = new List<string>
            {
                $"SourceId := {scaleSettings.ScaledItem.Id}"
            };

            foreach (var param in allScaleParams)
            {
                AddParamInit(param, initList, errors);
            }

            var initString = CompileHelper.AggregateStatementList(initList, ", ");
            return " := (" + initString + ")";
        }

        private void AddParamInit(ItemInstance param, List<string> initList, ErrorCollection errors)
        {
            var strPar = new StringBuilder();

            _paramInitValueService.WriteInitialValue(param, strPar, errors, true);

            // A parameter with nothing written is omitted, so the init list keeps only the values
            // actually produced.
            if (strPar.Length == 0)
            {
                return;
            }

            var paramName = GetParamName(param);
            var strpar2 = paramName + strPar;
            initList.Add(strpar2);
        }

        protected override string GetParamName(ItemInstance param)
        {
            return _paramNameService.GetName(param);
        }

        private string GetScaleCall(ScaleSettings scaleSettings, string inputParams)
        {
            var sb = new StringBuilder();

            var scaledItemName = _scaleNameService.GetName(scaleSettings.ScaledItem);
            var inputName = _inputNameService.GetName(scaleSettings.Input);
            var inputDecl = $"Value := {inputName}";
            var args = inputParams != "" ? ", " + inputParams : "";
            sb.AppendLine(scaledItemName + "(" + inputDecl + args + ");");

            return sb.ToString();
        }

        private ScaleSettings GetScaleSetteings()
        {
            var scale = GetScale(ItemInstance);
            // Because && binds tighter than ||, this returns null when there is no scale or when
            // it is neither the AI nor the DI scale type.
            if (scale == null || !scale.ItemType.Is(SchemeTypes.ScaleAIType) &&
                !scale.ItemType.Is(SchemeTypes.ScaleDIType))
            {
                return null;
            }

            var input = GetScaleInput(ItemInstance);
            if (input == null)
            {
                return null;
            }

            var scaleSettings = ItemInstance.FindChildByRefNameRising("ScaleSettings");
            // A missing ScaleSettings child gives an empty list, so the type's defaults fill the
            // init list and no parameters are wired.
            var scaleParams = scaleSettings?.Childs.ToList() ?? new List<ItemInstance>();

            return new ScaleSettings
            {
                ScaledItem = ItemInstance,
                Input = input,
                Scale = scale,
                ScaleParams = scaleParams
            };
        }

        /// <summary>
        /// A null item gives null; otherwise the result is the ScaleType reported by the item's
        /// ScaleTypeService.
        /// </summary>
        public static ItemInstance GetScale(ItemInstance item)
        {
            return item?.GetService<ScaleTypeService>().ScaleType;
        }
    }
}

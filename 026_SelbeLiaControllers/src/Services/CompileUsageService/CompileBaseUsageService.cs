/*
 * Generates the call statement for one function-block usage and its wiring. GenerateCode walks the
 * block's parameters. For each one, AddInputParams follows the single backward data link to build
 * a named argument, and AddOutputParams follows every forward link to build an assignment after
 * the call. Type conversions come from CompilePOUHlp.ConvertType, whose extra statements are
 * gathered separately and emitted before the call. Subclasses change the output by overriding the
 * name, assignment and call-statement hooks, and choose what AddPouDeclaration declares by setting
 * _declarationAdder in their constructors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Common;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Services.DeclarationServices;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    [ServiceRegisterType(typeof(CompileBaseUsageService))]
    public class CompileBaseUsageService : ItemService
    {
        /// <summary>
        /// Used by AddPouDeclaration. The base constructor sets a NoDeclarationAdder and each
        /// subclass constructor replaces it, so the most derived constructor's choice is the one
        /// kept.
        /// </summary>
        protected IDeclarationAdder _declarationAdder;
        /// <summary>
        /// Gives the type name of a parameter and of the item at the far end of a link; these two
        /// names are passed to ConvertType as the source and target types.
        /// </summary>
        private INameService _parameterTypeNameService;

        public CompileBaseUsageService()
        {
            _declarationAdder = new NoDeclarationAdder();
            _parameterTypeNameService = new StTypeNameService();
        }

        /// <summary>
        /// Output order is fixed: conversion statements, then the call, then output assignments,
        /// then a trailing line break. Example with inputs A and B and output Y linked to G:
        /// conversion lines, then TypeName(A := ..., B := ...); then G:=...; with each part ending
        /// in CR LF.
        /// </summary>
        public virtual string GenerateCode(ControllerConfiguration config, ErrorCollection errors,
            DeclCollection addedDeclarations)
        {
            var inParamsList = new List<string>();
            var outParamsList = new List<string>();
            var paramsAddText = new List<string>();

            foreach (var par in POUTypeService.GetParameters(ItemInstance))
            {
                AddInputParams(par, ref inParamsList, ref paramsAddText, config, errors, addedDeclarations);
                AddOutputParams(par, ref outParamsList, ref paramsAddText, config, errors, addedDeclarations);
            }

            // Inputs are joined with a comma because they form one argument list; each output
            // assignment already ends with ;\r\n, so no separator is added between them.
            var inParams = CompileHelper.AggregateStatementList(inParamsList, ", ");
            var outParams = CompileHelper.AggregateStatementList(outParamsList, "");
            var paramsAdd = CompileHelper.AggregateStatementList(paramsAddText, "");
            var strRes = new StringBuilder();
            strRes.Append(paramsAdd);
            strRes.Append(GetCallStatement(inParams));
            strRes.Append(outParams);

            return strRes.AppendLine().ToString();
        }

        /// <summary>
        /// Delegates to whichever adder the concrete subclass installed, declaring ItemInstance.
        /// </summary>
        public void AddPouDeclaration(DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context)
        {
            _declarationAdder.AddDeclaration(ItemInstance, addedDeclarations, errors, context);
        }

        protected void AddInputParams(ItemInstance parameter, ref List<string> paramList, ref List<string> addTextList,
            ControllerConfiguration config, ErrorCollection errors, DeclCollection addedDeclarations)
        {
            // Backward links are the sources that feed this input, and an input may have at most
            // one.
            var links = AdapterUtils.FollowDataLinks(config, parameter, LinkDirection.Backward, AdapterUtils.FollowDataLinksChecks.CheckAll).ToList();

            // Two or more sources are ambiguous, so an error naming the parameter is recorded and
            // the parameter gets no argument.
            if (links.Count > 1)
            {
                var errorText = string.Format(global::Controllers.Properties.Resources.ControllerConfigurationService_GenerateProgramCode__0__имеет_большего_одного_отношения_чтения_, parameter.DisplayName);
                CompileError.AddError(ItemInstance, errors, errorText);
                return;
            }

            var paramReadInfo = links.FirstOrDefault();

            // An unlinked input is left out of the call.
            if (paramReadInfo == null)
                return;

            // A failed link that crosses into another task is not wired here. When the source pin
            // belongs to a different controller, AddOtherPin is asked to handle it; in either case
            // no argument is produced.
            if (paramReadInfo.Error != null && paramReadInfo.HasLinkToAnotherTask())
            {
                var otherPin = paramReadInfo.VarItem;
                if (!AdapterUtils.CheckSameController(parameter, otherPin))
                {
                    AdapterUtils.AddOtherPin(otherPin, parameter, config, errors);
                }
                return;
            }

            paramList.Add(GetInparam(parameter, paramReadInfo, addedDeclarations, ref addTextList));
        }

        protected void AddOutputParams(ItemInstance parameter, ref List<string> paramList, ref List<string> addTextList, ControllerConfiguration config,
            ErrorCollection errors, DeclCollection addedDeclarations)
        {
            // Unlike inputs, an output may feed any number of targets, and each target yields its
            // own assignment.
            var links = AdapterUtils.FollowDataLinks(config, parameter, LinkDirection.Forward, AdapterUtils.FollowDataLinksChecks.CheckAll).ToList();

            foreach (var paramWriteInfo in links)
            {
                if (paramWriteInfo.Error != null && paramWriteInfo.HasLinkToAnotherTask())
                    continue;
                paramList.Add(GetOutparam(parameter, paramWriteInfo, addedDeclarations, ref addTextList));
            }
        }

        /// <summary>
        /// Builds the named argument for one input. The linked global is converted from its own
        /// type to the parameter's type, and any helper statements ConvertType produces go to
        /// addedTextList. An empty global name yields an empty string, which AddInputParams still
        /// adds to the list.
        /// </summary>
        protected string GetInparam(ItemInstance par, AdapterUtils.DataLink paramReadInfo, DeclCollection addedDeclarations, ref List<string> addedTextList)
        {
            var varName = AdapterUtils.GetFullGlobalItemName(paramReadInfo);
            if (string.IsNullOrEmpty(varName))
                return "";

            var actualType = GetParameterType(par);
            var declaredType = GetParameterType(paramReadInfo.Item);

            var addText = "";
            var retVal = CompilePOUHlp.ConvertType(paramReadInfo.Item, par, declaredType, actualType, varName, ref addText, addedDeclarations);
            if (addText != "")
            {
                addedTextList.Add(addText);
            }

            return GetInparamAssignment(par, retVal);
        }

        /// <summary>
        /// Mirrors GetInparam in the other direction. The parameter's value, addressed by
        /// GetOutparamName, is converted from the parameter's type to the target's type and
        /// assigned to the global as a full statement.
        /// </summary>
        private string GetOutparam(ItemInstance par, AdapterUtils.DataLink paramWriteInfo, DeclCollection addedDeclarations, ref List<string> addedTextList)
        {
            var varName = AdapterUtils.GetFullGlobalItemName(paramWriteInfo);
            if (string.IsNullOrEmpty(varName))
                return "";

            var outparamName = GetOutparamName(par);
            var actualType = GetParameterType(par);
            var declaredType = GetParameterType(paramWriteInfo.Item);

            var addText = "";
            var retVal = CompilePOUHlp.ConvertType(paramWriteInfo.Item, par, actualType, declaredType, outparamName, ref addText, addedDeclarations);

            if (addText != "")
            {
                addedTextList.Add(addText);
            }
            return varName + ":=" + retVal + ";\r\n";
        }

        /// <summary>
        /// Addresses the output through its parent type or object declaration, giving
        /// TypeName.ParamName; the scale service overrides this to use its instance variable.
        /// </summary>
        protected virtual string GetOutparamName(ItemInstance par)
        {
            var pouInstance = CompileHelper.FindParentTypeOrObjectDeclaration(par);
            return CompilePOUHlp.GetTypeName(pouInstance) + "." + CompileHelper.GetParamName(par, false);
        }

        /// <summary>
        /// Has no semicolon because the result is one element of the call's comma-separated
        /// argument list.
        /// </summary>
        protected virtual string GetInparamAssignment(ItemInstance inparam, string convertedType)
        {
            return GetParamName(inparam) + " := " + convertedType;
        }

        protected virtual string GetParamName(ItemInstance param)
        {
            return CompileHelper.GetParamName(param, false);
        }

        /// <summary>
        /// args is the already joined argument list; when it is empty the call becomes TypeName();
        /// </summary>
        protected virtual string GetCallStatement(string args)
        {
            return CompilePOUHlp.GetTypeName(ItemInstance) + "(" + args + ");\r\n";
        }

        protected string GetParameterType(ItemInstance itemInstance)
        {
            return _parameterTypeNameService.GetName(itemInstance);
        }
    }
}

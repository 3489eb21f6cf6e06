/*
 * Generates code for an object instance, where inputs are written as separate assignments to the
 * object's fields before a call with no arguments. GenerateCode follows only input links, so
 * output parameters are not wired here. Conversion statements for the inputs are collected in
 * outParamsList and emitted first, then the field assignments, then the call.
 */
using System.Collections.Generic;
using System.Text;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Common;
using SelbeLia.Controllers.Services.DeclarationServices;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    public class CompileObjectUsageService : CompilePouUsageService
    {
        /// <summary>
        /// Names the object instance on the left of each field assignment, while
        /// _objectParamNameService names the field itself.
        /// </summary>
        private INameService _objectNameService;
        private INameService _objectParamNameService;

        public CompileObjectUsageService()
        {
            _declarationAdder = new ObjectDeclarationAdder();
            _objectNameService = new WithIdNameService();
            _objectParamNameService = new WithTypeIdUngrouppedNameService();
        }

        public override string GenerateCode(ControllerConfiguration config, ErrorCollection errors,
            DeclCollection addedDeclarations)
        {
            var inParamsList = new List<string>();
            var outParamsList = new List<string>();
            foreach (var parameter in  POUTypeService.GetParameters(ItemInstance))
            {
                // outParamsList is passed as the extra-text list, so it receives ConvertType's
                // helper statements rather than output assignments.
                AddInputParams(parameter, ref inParamsList, ref outParamsList, config, errors, addedDeclarations);
            }
            
            // Each input is already a complete statement, so no separator is needed.
            var inParams = CompileHelper.AggregateStatementList(inParamsList, "");
            var outParams = CompileHelper.AggregateStatementList(outParamsList, "");
            var strRes = new StringBuilder();
            strRes.Append(outParams);
            strRes.Append(inParams);
            // The call text ends in CR LF, AppendLine adds another, and the final AppendLine adds
            // one more.
            strRes.AppendLine(GetCallStatement(""));


            return strRes.AppendLine().ToString();
        }

        protected override string GetInparamAssignment(ItemInstance inparam, string convertedType)
        {
            // Produces a standalone statement ObjectName.FieldName := value; because values are
            // assigned before the call rather than passed as arguments.
            return _objectNameService.GetName(ItemInstance) + "." + _objectParamNameService.GetName(inparam) + " := " + convertedType + ";\r\n";
        }

        protected override string GetCallStatement(string args)
        {
            // args is ignored, so the call always has an empty argument list.
            return CompilePOUHlp.GetTypeName(ItemInstance) + "();\r\n";
        }
    }
}

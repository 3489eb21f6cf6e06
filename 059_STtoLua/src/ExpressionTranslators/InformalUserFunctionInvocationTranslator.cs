/*
 * Translates a positional call to a user function into Lua statements appended to the shared file
 * output, then returns the temporary holding the result. Formal parameters whose names match an
 * entry of StandartFunction.ENS are dropped first, and the remaining ones pair with the call's
 * expressions by index. Inputs are cast to their formal types. Outputs are received from pcall
 * into temporaries and assigned back on success, and a failed call loads a fallback result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using STtoLua.StatementTranslators;
using STtoLua.VarTranslators;
using TranslatorST.Auxiliary;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.Settings;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace STtoLua.ExpressionTranslators
{
    internal class InformalUserFunctionInvocationTranslator : IExpressionTranslator
    {
        private readonly         InformalUserFunctionInvocation InformalUserFunctionInvocation;
        private static FileStructure FileStructure=> GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public InformalUserFunctionInvocationTranslator(InformalUserFunctionInvocation informalUserFunctionInvocation)
        {
            InformalUserFunctionInvocation = informalUserFunctionInvocation;
        }

        public string Translate()
        {
           
            // The filter keeps parameters whose name, ignoring case, equals no name in ENS; the
            // call's expressions are paired only with these.
            List<IVar> inputParams = new List<IVar>();
            foreach (IVar parameter in InformalUserFunctionInvocation.Function.Params)
            {
                bool IsEN = StandartFunction.ENS.All(en => !string.Equals(en.Name, parameter.Name, StringComparison.OrdinalIgnoreCase));
                if(IsEN) inputParams.Add(parameter);
            }
            var outParams                             = new Dictionary<string,IVariable>();
            string            functionName            = InformalUserFunctionInvocation.Function.TranslatedName;
            StringBuilder     invocationParams        = new StringBuilder();
            // One-based and compared below with the index into the filtered list; a value of 0
            // gives -1 and selects the default value.
            int               paramIndexOnError       = InformalUserFunctionInvocation.Function.ParamValueOnError - 1;
            IExpression       expressionOnError       = null;
            IVar              varOnError              = null;

            for (int i = 0; i < inputParams.Count; i++)
            {
                IVar              funParam          = inputParams[i];
                // Indexed by position, so having fewer call expressions than filtered parameters
                // makes this indexing fail.
                IExpression       invocationParaeter = InformalUserFunctionInvocation.Parameters[i];

                switch (funParam.Access)
                {
                    case AccessEnum.Input:
                        // Wraps the argument in the conversion for the formal parameter's type.
                        invocationParams.Append(
                            ((IExpression)funParam)
                                .CheckOp().TypePrinter.CastExpression(invocationParaeter));
                        if (i == paramIndexOnError)
                        {
                            varOnError = funParam;
                            expressionOnError = invocationParaeter;
                        }
                        break;
                    case AccessEnum.Output:
                    case AccessEnum.InputOutput:
                        invocationParams.Append(invocationParaeter.ExpressionTranslator.Translate());
                        // The expression must be a variable or the cast throws; Dictionary.Add
                        // also throws if two parameters share a name.
                        outParams.Add(funParam.Name, (IVariable)invocationParaeter);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(funParam));
                }

                if (i != inputParams.Count - 1)
                    invocationParams.Append(",");
            }

            TempVarDeclaration tempVariableName = StatementManager.CurrentManager.GetTempVarDeclaration();

            string errorpcallTempVariabe = "__TempValueEnO";
            // Each output temporary is the result temporary's Name followed by the parameter name,
            // joined in the dictionary's enumeration order, which also sets the order of the pcall
            // receivers.
            string outTempVariable = outParams.Aggregate(string.Empty, (res, var) => res + (res == string.Empty ? string.Empty : ",")
                                                               + tempVariableName.Name + var.Key);
            // pcall takes the function and then its arguments; with no inputs the separating comma
            // is left out.
            string invocationContent =$"pcall({functionName}{(inputParams.Count==0?string.Empty:", "+invocationParams)})";



            // The declaration, output locals and call go straight into the file output, ahead of
            // the statement that uses the result; no EN guard is emitted here.
            FileStructure.AppendFormat(tempVariableName.Declaration);
            if (outTempVariable.Length > 0)
                FileStructure.AppendFormat("local {0}; ", outTempVariable);
            FileStructure.Append( 
                $"{errorpcallTempVariabe}, {tempVariableName.Result}{(outParams.Count == 0 ? string.Empty : ", "+outTempVariable)} = {invocationContent}; ");

            // cast returned value
            var adjustmentFunctionInvocation = new StringBuilder($"if {errorpcallTempVariabe} then ");
            // On success the raw result is converted to the invocation's ReturnedType.
            ExtandableStandartFunctionInvacationTranslator.GenerateAdjustmentFunction(InformalUserFunctionInvocation.Function,
                                                                                                   InformalUserFunctionInvocation.ReturnedType,
                                                                                                      tempVariableName.Result,
                                                                                                      tempVariableName.Result,
                                                                                                      ref adjustmentFunctionInvocation);



            // assign out variables (to inout variables also)
            foreach (var outVariable in outParams) 
                adjustmentFunctionInvocation.Append(
                    $"{VarInitAssig.Assign(outVariable.Value.VariableTranslator, tempVariableName.Name + outVariable.Key)}; ");

            
            // On failure the result is the chosen input cast to its formal type, or the invocation
            // type's default; outputs keep their previous values.
            adjustmentFunctionInvocation.AppendFormat(" else {0}={1}; end;", tempVariableName.Result,
                                                                    expressionOnError != null 
                                                                    ? ((IExpression) varOnError).CheckOp()
                                                                    .TypePrinter
                                                                    .CastExpression(expressionOnError) 
                                                                    : InformalUserFunctionInvocation.CheckOp()
                                                                    .DefaultValue.Translate());

            FileStructure.Append(adjustmentFunctionInvocation.ToString());

            // The returned name stands in for the call in the enclosing expression.
            return tempVariableName.Result;
        }
    }
}

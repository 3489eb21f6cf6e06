/*
 * Translates a call to a user function with named arguments into Lua statements appended to the
 * shared file output, then returns the name of a temporary that holds the call's result for the
 * enclosing expression. Arguments are matched to formal parameters by name and emitted in formal
 * order. Outputs are collected so their temporaries can receive pcall's extra return values and be
 * copied back afterwards. The emitted code runs pcall, guarded by EN when present. On success it
 * adjusts the result to the resolved return type, writes the outputs and sets ENO; on failure it
 * loads a fallback result and clears ENO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using STtoLua.StatementTranslators;
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.Settings;
using TranslatorST.Var;

namespace STtoLua.ExpressionTranslators
{
    internal class FormalUserFunctionInvocationTranslator : IExpressionTranslator
    {
        private readonly FormalUserFunctionInvocation FormalUserFunctionInvocation;

        /// <summary>
        /// Read on every access, so code goes to whichever generator is current when Translate
        /// runs.
        /// </summary>
        private static FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public FormalUserFunctionInvocationTranslator(FormalUserFunctionInvocation formalUserFunctionInvocation)
        {
            FormalUserFunctionInvocation = formalUserFunctionInvocation;
        }

        string IExpressionTranslator.Translate()
        {

            List<IParameter> outVariables             = new List<IParameter>();
            string functionName                       = FormalUserFunctionInvocation.Function.TranslatedName;
            StringBuilder invocationParams            = new StringBuilder();
            // ParamValueOnError is one-based; a value of 0 gives -1, which no loop index matches,
            // so the failure branch then uses the type's default value.
            int paramIndexOnError                     = FormalUserFunctionInvocation.Function.ParamValueOnError - 1;
            IParameter parameterOnError               = null;

            IType returnedType = FormalUserFunctionInvocation.Function.ReturnedType;
            // A generic elementary return type such as ANY_REAL is narrowed below, using the
            // actual argument bound to a parameter declared with that same type.
            bool isGenericType = (returnedType as ElementaryType)?.IsGenericType == true;
            // Every formal parameter appends exactly one argument, either the caller's or its
            // declared initial value, so positions in the Lua call line up with the function's
            // parameter order.
            for (int i = 0; i < FormalUserFunctionInvocation.Function.Params.Count; i++)
            {
                IVar funParam = FormalUserFunctionInvocation.Function.Params[i];
                IParameter invocationParaeter;
                switch (funParam.Access)
                {
                    case AccessEnum.Input:
                        // Find returns the first named argument whose VarName matches, or null
                        // when the caller omitted this parameter.
                        invocationParaeter = FormalUserFunctionInvocation.Parameters
                            .Find(par => par.VarName == funParam.Name);
                        invocationParams.Append(invocationParaeter == null
                            ? funParam.Init.ExpressionTranslator.Translate()
                            : invocationParaeter.ParameterTranslator.AsFuncArgument());
                        // Only an Input parameter can supply the failure value; if that argument
                        // was omitted, this stays null and the default is used.
                        if (i == paramIndexOnError) parameterOnError = invocationParaeter;
                        // Reference comparison: the formal parameter's type must be the same
                        // generic type object the function returns.
                        if (isGenericType && invocationParaeter != null && returnedType == ((IExpression)funParam).CheckOp())
                        {
                            IType invocationPareameterReturnedType = invocationParaeter.CheckExpressionType();
                            if (invocationPareameterReturnedType.IsDerivedFrom(returnedType))
                            {
                                // An integer argument does not narrow ANY_REAL: break leaves the
                                // switch early, the type stays generic, and a later argument may
                                // still narrow it.
                                if (returnedType == ElementaryType.ANY_REAL && invocationPareameterReturnedType.IsDerivedFrom(ElementaryType.ANY_INT))
                                    break;
                                // Clearing the flag means the first qualifying argument decides;
                                // for example, ANY_REAL with an argument of a type derived from it
                                // becomes that type.
                                returnedType = invocationPareameterReturnedType;
                                isGenericType = false;
                            }
                        }
                        break;
                    case AccessEnum.Output:
                        invocationParaeter = FormalUserFunctionInvocation.Parameters
                            .Find(par => par.VarName == funParam.Name);
                        invocationParams.Append(invocationParaeter == null
                            ? funParam.Init.ExpressionTranslator.Translate()
                            : invocationParaeter.ParameterTranslator.AsRefArgument());
                        // A null entry is still added so that each output keeps its slot among
                        // pcall's return values.
                        outVariables.Add(invocationParaeter);
                        break;
                    case AccessEnum.InputOutput:
                        invocationParaeter = FormalUserFunctionInvocation.Parameters
                            .Find(par => par.VarName == funParam.Name);
                        invocationParams.Append(invocationParaeter == null
                            ? funParam.Init.ExpressionTranslator.Translate()
                            : invocationParaeter.ParameterTranslator.AsRefArgument());
                        outVariables.Add(invocationParaeter);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(funParam));
                }

                if (i != FormalUserFunctionInvocation.Function.Params.Count - 1)
                    invocationParams.Append(",");
            }


            TempVarDeclaration tempVariableName = StatementManager.CurrentManager.GetTempVarDeclaration();
            // pcall returns a success flag first; this variable receives it and later supplies the
            // ENO value.
            var errorpcallTempVariabe                                            = "__TempValueEnO";

            // One receiving name per output, in pcall's return order; an omitted output gets the
            // TRASH placeholder so later values stay aligned.
            string outTempVariable = outVariables.Aggregate(string.Empty, (res, var)
                                                                 => res + (res == string.Empty ? string.Empty : ",")
                                                                 + (var == null ? "TRASH" : var.ParameterTranslator.GetTempVar));

            // The same list without placeholders, used only for the local declaration.
            string outTempVariableDeclare = outVariables.Aggregate(string.Empty, (res, var)
                                                                 => var == null
                                                                 ? res
                                                                 : res + (res == string.Empty ? string.Empty : ",") + var.ParameterTranslator.GetTempVar);

            if (FormalUserFunctionInvocation.EN != null)
            {
                StringBuilder enoContent = new StringBuilder();
                enoContent.AppendLine(tempVariableName.Declaration);

                if (outTempVariableDeclare.Length > 0)
                    enoContent.AppendLine($"local {outTempVariableDeclare}; ");
                // With EN false the call is skipped and the flag is set to false, so the failure
                // branch below supplies the result.
                enoContent.Append($"if {FormalUserFunctionInvocation.EN.ParameterTranslator.AsFuncArgument()} then ");
                var outpuParamsList = outVariables.Count == 0 ? string.Empty : $", {outTempVariable}";
                enoContent.Append($"{errorpcallTempVariabe}, {tempVariableName.Result} {outpuParamsList} = ");
                var invocationParamsList = FormalUserFunctionInvocation.Function.Params.Count == 0 ? string.Empty : $", {invocationParams}";
                enoContent.Append($"pcall( {functionName}{invocationParamsList})");
                enoContent.Append($" else {errorpcallTempVariabe} = false ");
                enoContent.AppendLine("end ");

                FileStructure.Append(enoContent.ToString());
            }
            else
            {
                StringBuilder invocationContent = new StringBuilder();
                invocationContent.AppendFormat(tempVariableName.Declaration);

                if (outTempVariableDeclare.Length > 0)
                    invocationContent.AppendLine($"local {outTempVariableDeclare}; ");

                // Without EN the call always runs; the flag is false only when the function raises
                // an error.
                invocationContent.AppendFormat("{0}, {1} {2} = ", errorpcallTempVariabe, tempVariableName.Result, outVariables.Count == 0 ? string.Empty : $", {outTempVariable}");
                invocationContent.AppendFormat("pcall( {0}{1}); ", functionName, FormalUserFunctionInvocation.Function.Params.Count == 0 ? string.Empty : $", {invocationParams}");

                FileStructure.Append(invocationContent.ToString());
            }

            
            // cast returned value
            var adjustmentFunctionInvocation = new StringBuilder($"if {errorpcallTempVariabe} then ");
            // On success the raw result is converted to returnedType, which may have been narrowed
            // above.
            ExtandableStandartFunctionInvacationTranslator.GenerateAdjustmentFunction(FormalUserFunctionInvocation.Function, returnedType, 
                tempVariableName.Result, tempVariableName.Result,
                ref adjustmentFunctionInvocation);

            // assign out variables (to inout variables also)
            foreach (IParameter outVar in outVariables.Where(outVar=>outVar!=null)) 
                adjustmentFunctionInvocation.Append(outVar.ParameterTranslator.AsOutputExpression() + "; ");

            if (FormalUserFunctionInvocation.ENO != null)
            {
                adjustmentFunctionInvocation.Append(
                    FormalUserFunctionInvocation.ENO.OutputVariable.VariableTranslator.AsTarget() + " = " +
                    errorpcallTempVariabe + "; ");
            }

            adjustmentFunctionInvocation.AppendFormat($" else ");
            // On failure the result becomes the argument chosen by ParamValueOnError, or the
            // default value of the invocation's type.
            adjustmentFunctionInvocation.AppendFormat("{0}={1}; ", tempVariableName.Result,
                parameterOnError != null
                    ? parameterOnError.ParameterTranslator.AsFuncArgument()
                    : FormalUserFunctionInvocation.CheckOp().DefaultValue.Translate());
            if (FormalUserFunctionInvocation.ENO != null)
                adjustmentFunctionInvocation.Append(FormalUserFunctionInvocation.ENO.OutputVariable.VariableTranslator
                                                                                .Assign(Value.FALSE) + "; ");
            adjustmentFunctionInvocation.AppendLine("end; ");

            FileStructure.Append(adjustmentFunctionInvocation.ToString());

            // Callers embed this name in the enclosing expression; it holds a value because all
            // the code above was appended first.
            return tempVariableName.Result;
        }
    }
}

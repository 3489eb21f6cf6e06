/*
 * Translates three kinds of function calls into JavaScript that runs before the expression that
 * uses their value. Each Translate writes declarations and a pcall of the translated function with
 * its arguments into FileStructure. It then reads the returned array: element 0 goes into the
 * shared __TempValueEnO flag, element 1 into a temp result variable, and later elements into temp
 * copies of output parameters. A trailing if on that flag either applies
 * GenerateAdjustmentFunction and copies outputs and ENO back, or stores a fallback value.
 * Translate returns only the name of the result variable, which the caller puts where the call
 * stood.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using STtoJS.StatementTranslators;
using STtoJS.VarTranslators;
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using static TranslatorST.FunctionBlocks.ExtendableStandartFunction;
using static TranslatorST.Settings;
using TranslatorST.Variables;

namespace STtoJS.ExpressionTranslators
{
    /// <summary>
    /// Handles calls whose arguments all share one Function.ParameterType and are matched to it by
    /// position. Invocation supplies the function, the arguments, an optional EN input and an
    /// optional ENO output.
    /// </summary>
    public class ExtandableStandartFunctionInvacationTranslator: IExpressionTranslator
    {
        readonly Invocation Invocation;
        public ExtandableStandartFunctionInvacationTranslator(Invocation invocation)
        {
            this.Invocation = invocation;
        }

        /// <summary>
        /// Builds the argument list, emits the call block (guarded by EN when present), then the
        /// flag check. Example for a call with arguments a and b and no EN: it declares the result
        /// and array temps and writes "arr = pcall(F,a,b);". It copies arr[0] to the flag and
        /// arr[1] to the result, then emits "if (flag) { adjustment } else { result = fallback; }".
        /// </summary>
        public string Translate()
        {
            string func = this.Invocation.Function.TranslatedName;
            StringBuilder invPar = new StringBuilder();

            for (int i = 0; i < this.Invocation.Parameters.Count; i++)
            {
                // Every argument is cast with the single shared parameter type, whatever its
                // position.
                invPar.Append(Invocation.Function.ParameterType.TypePrinter.CastExpression(this.Invocation.Parameters[i]));
                if (i != this.Invocation.Parameters.Count - 1)
                    invPar.Append(",");
            }

            // Two temp names are drawn. The first gets a "Result" suffix and holds the value; the
            // second is used unchanged for the array returned by pcall.
            var tempVar = StatementManager.CurrentManager.GetTempVar();
            var varResult1 = StatementManager.CurrentManager.GetTempVar();
            var varResult = tempVar + "Result"; // включая значение результата,
            // The flag name is fixed, so every translated call reuses the same variable; this
            // method reads it in the if block emitted right after setting it.
            var varFlag = "__TempValueEnO";
            if (Invocation.EN != null)
            {
                var resEN = new StringBuilder();
                resEN.AppendFormat("var {0}, {1}; \r\n", varResult, varResult1);
                resEN.AppendFormat("{0} = false; \r\n", varFlag);
                // если флаг EN установлен, то выполняем
                resEN.AppendFormat("if ({0}) {{ \r\n", Invocation.EN.ParameterTranslator.AsFuncArgument());
                // The comma before the arguments is added only when the function declares
                // parameters, so a parameterless call becomes pcall(F).
                resEN.AppendFormat(@"{0} = pcall({1}{2}); ", varResult1, func,
                    Invocation.Function.Params.Count == 0 ? string.Empty : "," + invPar);
                resEN.Append(Environment.NewLine);
                resEN.AppendFormat("{0} = {1}[0]; \r\n",varFlag, varResult1);
                resEN.AppendFormat("{0} = {1}[1]; \r\n", varResult, varResult1);
                resEN.Append("\r\n } \r\n");
                // The whole guarded block is appended to FileStructure before the flag check built
                // below.
                FileStructure.Append(resEN.ToString());
            }
            else
            {
                // Without EN the call is emitted unconditionally, so the flag comes straight from
                // the returned array.
                var resWithoutEN = new StringBuilder();
                resWithoutEN.AppendFormat("var {0}, {1}; \r\n", varResult, varResult1);
                resWithoutEN.AppendFormat(@"{0} = pcall({1}{2}); ", varResult1, func,
                    Invocation.Function.Params.Count == 0 ? string.Empty : "," + invPar);
                resWithoutEN.Append(Environment.NewLine);
                resWithoutEN.AppendFormat("{0} = {1}[0]; \r\n", varFlag, varResult1);
                resWithoutEN.AppendFormat("{0} = {1}[1]; \r\n", varResult, varResult1);
                FileStructure.Append(resWithoutEN.ToString());
            }
            // When EN is false, pcall never runs and the flag stays false, so the else branch
            // runs.
            var returnInvoke = new StringBuilder("if (" + varFlag + ") { " + Environment.NewLine);
            

            // Приведение типов
            GenerateAdjustmentFunction(Invocation.Function, Invocation.ReturnedType, varResult, varResult,
                ref returnInvoke);
            // ENO
            if (Invocation.ENO != null)
                returnInvoke.AppendFormat("{0} = {1}; ", Invocation.ENO.OutputVariable.VariableTranslator.AsTarget(), varFlag);
            // Если флаг EN установлен, то выполняем
            returnInvoke.Append(" \r\n } else { \r\n");
            // ParamValueOnError is 1-based; a value of 0 or less gives -1 and selects the default
            // value of the invocation's type. Example: ParamValueOnError 1 falls back to the first
            // argument, cast to the parameter type.
            int defaulParInd = Invocation.Function.ParamValueOnError - 1;
            returnInvoke.AppendFormat(defaulParInd >= 0
                ? "{0} = {1}; "
                : "{0} = {1}; ", varResult,
                defaulParInd >= 0
                    ? Invocation.Function.ParameterType.TypePrinter.CastExpression(
                        Invocation.Parameters[defaulParInd])
                    : Invocation.CheckOp().DefaultValue.Translate());
            if (Invocation.ENO != null)
            {
                returnInvoke.Append(Environment.NewLine);
                // On the failure branch ENO is assigned FALSE through the variable's own
                // translator, not copied from the flag.
                returnInvoke.Append(Invocation.ENO.OutputVariable.VariableTranslator.Assign(Value.FALSE));
            } 
            returnInvoke.Append("} \r\n ");
            FileStructure.Append(returnInvoke.ToString());
            // The caller receives a temp variable name rather than an expression; its value exists
            // only after the code appended above has run.
            return varResult;
        }
        /// <summary>
        /// Output buffer of the current code generator. All setup code for a call is written here,
        /// not into the returned string.
        /// </summary>
        protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;


        /// <summary>
        /// Standard functions, keyed by ST name, whose integral results are passed through
        /// ADJUST_TO_TYPE. MOD appears here but not in the REAL map.
        /// </summary>
        static readonly Dictionary<string, string> AdjustmentFunctionsInt = new Dictionary<string, string>()
        {
            {"ADD", "ADJUST_TO_TYPE"},
            {"SUB", "ADJUST_TO_TYPE"},
            {"MUL", "ADJUST_TO_TYPE"},
            {"EXPT", "ADJUST_TO_TYPE"},
            {"DIV", "ADJUST_TO_TYPE"},
            {"MOD", "ADJUST_TO_TYPE"},
            {"ABS", "ADJUST_TO_TYPE"},
        };

        /// <summary>
        /// Looked up by translated name, with the StandartFunctions. prefix removed, only when the
        /// ST name is not in AdjustmentFunctionsInt.
        /// </summary>
        static readonly Dictionary<string, string> AdjustmentFunctionsTranslatedInt = new Dictionary<string, string>()
        {
            {"REAL_TO_INT", "ADJUST_TO_TYPE"},
            {"MOVE", "ADJUST_TO_TYPE"},
        };

        /// <summary>
        /// REAL counterpart of AdjustmentFunctionsInt, mapping to ADJUST_TO_TYPE_REAL.
        /// </summary>
        static readonly Dictionary<string, string> AdjustmentFunctionsReal = new Dictionary<string, string>()
        {
            {"ADD", "ADJUST_TO_TYPE_REAL"},
            {"SUB", "ADJUST_TO_TYPE_REAL"},
            {"MUL", "ADJUST_TO_TYPE_REAL"},
            {"EXPT", "ADJUST_TO_TYPE_REAL"},
            {"DIV", "ADJUST_TO_TYPE_REAL"},
            {"ABS", "ADJUST_TO_TYPE_REAL"},
        };

        /// <summary>
        /// Fallback by translated name for REAL results; only MOVE is listed.
        /// </summary>
        static readonly Dictionary<string, string> AdjustmentFunctionsTranslatedReal = new Dictionary<string, string>()
        {
            {"MOVE", "ADJUST_TO_TYPE_REAL"},
        };
        /// <summary>
        /// Either appends a call that fits parameter to returnType and returns true, or appends
        /// nothing and returns false. Only integral or real return types qualify, with the function
        /// looked up by ST name first and then by translated name. Example: ADD returning a signed
        /// integral type with SizeOf s and result R appends " R =
        /// StandartFunctions.ADJUST_TO_TYPE(R, s, 1); ". Real types omit the sign argument.
        /// </summary>
        internal static bool GenerateAdjustmentFunction(TranslatorST.FunctionBlocks.IFunction function,
            TranslatorST.IType returnType, string parameter, string result, ref StringBuilder invoсation)
        {
            bool res = false;
            // An empty result name makes the method append only the bare call expression, with no
            // assignment or semicolon.
            bool catchResult = result.Length > 0;
            string adjustmentFunction = "";
            if (returnType.IsIntegral || returnType.IsReal)
            {
                // Проверем что-нибудь в Int (если Int)
                Dictionary<string, string> adjFunc = returnType.IsIntegral ? AdjustmentFunctionsInt : AdjustmentFunctionsReal;
                if (adjFunc.ContainsKey(function.Name))
                {
                    adjustmentFunction = adjFunc[function.Name];

                }
                else
                {
                    Dictionary<string, string> adjFuncTr = returnType.IsIntegral ? AdjustmentFunctionsTranslatedInt : AdjustmentFunctionsTranslatedReal; 
                    string translStr = function.TranslatedName;
                    // Replace removes the prefix wherever it occurs in the name, not only at the
                    // start.
                    translStr = translStr.Replace("StandartFunctions.", ""); // отрезаем префик
                    if (adjFuncTr.ContainsKey(translStr))
                        adjustmentFunction = adjFuncTr[translStr];
                }
            }
           
            if (adjustmentFunction != "")
            {
                // The dictionaries hold bare names, so the prefix is restored here.
                adjustmentFunction = "StandartFunctions." + adjustmentFunction;
                if (catchResult)
                {
                    invoсation.AppendFormat(" {0} = ", result);
                }
                if(returnType.IsIntegral)
                    invoсation.AppendFormat("{0}({1}, {2}, {3})", adjustmentFunction, parameter, returnType.SizeOf, (returnType.IsSigned ? 1 : 0)); // давем размер
                else
                    invoсation.AppendFormat("{0}({1}, {2})", adjustmentFunction, parameter, returnType.SizeOf); // давем размер
                if (catchResult)
                    invoсation.Append("; ");
                res = true;
            }
            return res;
        }
    }
    /// <summary>
    /// Translates calls to user functions whose arguments are matched to declared parameters by
    /// name. The declared parameter order fixes both the argument order and the positions of
    /// outputs in the returned array.
    /// </summary>
    internal class FormalUserFunctionInvocationTranslator : IExpressionTranslator
    {
        readonly FormalUserFunctionInvocation FormalUserFunctionInvocation;
        static FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public FormalUserFunctionInvocationTranslator(FormalUserFunctionInvocation formalUserFunctionInvocation)
        {
            this.FormalUserFunctionInvocation = formalUserFunctionInvocation;
        }

        /// <summary>
        /// Builds the argument list while inferring a concrete return type, emits the pcall block,
        /// then emits the flag check that copies outputs back. Example: parameters (IN a, OUT b,
        /// IN_OUT c) produce the arguments a, b's initial value and c as a reference. The code then
        /// reads arr[2] into b's temp and arr[3] into c's temp.
        /// </summary>
        string IExpressionTranslator.Translate()
        {
            List<TranslatorST.FunctionBlocks.IParameter> outParameters = new List<TranslatorST.FunctionBlocks.IParameter>();
            string funcName = FormalUserFunctionInvocation.Function.TranslatedName;

            var invPar = new StringBuilder();
            // Index of the input whose argument becomes the result when the flag is false; a
            // ParamValueOnError of 0 or less matches no index.
            int returnAdjustIndex = FormalUserFunctionInvocation.Function.ParamValueOnError - 1;
            TranslatorST.FunctionBlocks.IParameter paramForReturnTypeAdjustment = null;
            IType returnedType = FormalUserFunctionInvocation.Function.ReturnedType;
            // A generic elementary return type, such as ANY_REAL, may be narrowed below using the
            // type of a matching argument.
            bool genericType = returnedType is ElementaryType && ((ElementaryType)returnedType).IsGenericType;
            for (int i = 0; i < FormalUserFunctionInvocation.Function.Params.Count; i++)
            {
                var funParam = FormalUserFunctionInvocation.Function.Params[i];
                switch (funParam.Access)
                {
                    case TranslatorST.Var.AccessEnum.Input:
                        var invParam =
                            FormalUserFunctionInvocation.Parameters.Find(par => par.VarName == funParam.Name);
                        // An input with no supplied argument passes its declared initial value.
                        invPar.Append(invParam == null
                            ? funParam.Init.ExpressionTranslator.Translate()
                            : invParam.ParameterTranslator.AsFuncArgument());
                        if (i == returnAdjustIndex)
                            paramForReturnTypeAdjustment = invParam;
                        // Narrowing applies only to inputs declared with the same generic type as
                        // the return value, and at most once, since genericType is cleared on
                        // success.
                        if (genericType && invParam != null && returnedType == ((IExpression)funParam).CheckOp())
                        {
                            var paramRetType = invParam.CheckExpressionType();
                            // For ANY_REAL, integer-derived arguments are skipped, which leaves
                            // the type generic so a later argument can still narrow it.
                            if (paramRetType.IsDerivedFrom(returnedType) && (returnedType != ElementaryType.ANY_REAL || !paramRetType.IsDerivedFrom(ElementaryType.ANY_INT)))// выводим только в тип, более производный (или равный) от того, в который мы вывели ранее
                            {
                                returnedType = paramRetType;
                                genericType = false;
                            }
                        }
                        break;
                    case TranslatorST.Var.AccessEnum.InputOutput:
                        var invParam1 =
                            FormalUserFunctionInvocation.Parameters.Find(par => par.VarName == funParam.Name);
                        invPar.Append(invParam1 == null
                            ? funParam.Init.ExpressionTranslator.Translate()
                            : invParam1.ParameterTranslator.AsRefArgument());
                        // Added even when null so that each entry keeps its slot in the returned
                        // array; null entries are later read into TRASH.
                        outParameters.Add(invParam1);
                        break;
                    case TranslatorST.Var.AccessEnum.Output:
                        var invParam2 =
                            FormalUserFunctionInvocation.Parameters.Find(par => par.VarName == funParam.Name);
                        // Outputs always pass their declared initial value; the caller's variable
                        // is written only after the call.
                        invPar.Append(funParam.Init.ExpressionTranslator.Translate());
                        outParameters.Add(invParam2);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("funParam");
                }
                if (i != FormalUserFunctionInvocation.Function.Params.Count - 1)
                    invPar.Append(",");
            }

            var tempVar = StatementManager.CurrentManager.GetTempVar();
            // Unlike the extendable case, the array temp carries a "ResultArray" suffix.
            var varResult1 = StatementManager.CurrentManager.GetTempVar() + "ResultArray";
            var varResult = tempVar + "Result"; // включая значение результата,
            var varFlag = "__TempValueEnO";
            // Declaration list: the result name followed by the GetTempVar name of each output
            // parameter bound to an argument.
            var outParamsRes = outParameters.Aggregate(varResult, (res, var) => var != null ? res + (res == string.Empty ? string.Empty : ",") + var.ParameterTranslator.GetTempVar : res);
            // The same list with TRASH for unbound outputs. Only its length is used, to tell
            // whether any InputOutput or Output parameter exists.
            var outParamsDef = outParameters.Aggregate(string.Empty, (res, var) => res + (res == string.Empty ? string.Empty : ",") + ((var != null) ? var.ParameterTranslator.GetTempVar : "TRASH"));
            if (FormalUserFunctionInvocation.EN != null)
            {
                FileStructure.AppendFormat("var {0}; \r\n", outParamsRes);
                FileStructure.AppendFormat("{0} = false; \r\n", varFlag);
                FileStructure.AppendFormat("if ({0}) {{ \r\n", FormalUserFunctionInvocation.EN.ParameterTranslator.AsFuncArgument());
                FileStructure.AppendFormat("{0} = pcall( {1}{2}); \r\n", varResult1, funcName,
                    FormalUserFunctionInvocation.Function.Params.Count == 0 ? string.Empty : ", " + invPar);
                FileStructure.Append(Environment.NewLine);
                FileStructure.AppendFormat("{0} = {1}[0]; \r\n", varFlag, varResult1);
                FileStructure.AppendFormat("{0} = {1}[1]; \r\n", varResult, varResult1);
                // Array slots from 2 onward follow outParameters order, one slot per InputOutput
                // or Output parameter.
                int res = 2;
                foreach (var outPar in outParameters)
                {
                    FileStructure.AppendFormat("{0} = {1}[{2}];" + Environment.NewLine, outPar?.ParameterTranslator.GetTempVar ?? "TRASH", varResult1, res++);
                }
                FileStructure.Append(Environment.NewLine);
                FileStructure.Append("\r\n } \r\n");
            }
            else
            {
                if (outParamsDef.Length > 0)
                    FileStructure.AppendFormat("var {0}; \r\n", outParamsRes);
                FileStructure.AppendFormat("{0} = pcall( {1}{2}); \r\n", varResult1, funcName,
                    FormalUserFunctionInvocation.Function.Params.Count == 0 ? string.Empty : ", " + invPar);
                FileStructure.Append(Environment.NewLine);
                FileStructure.AppendFormat("{0} = {1}[0]; \r\n", varFlag, varResult1);
                FileStructure.AppendFormat("{0} = {1}[1]; \r\n", varResult, varResult1);
                int res = 2;
                foreach (var outPar in outParameters)
                {
                    FileStructure.AppendFormat("{0} = {1}[{2}];" + Environment.NewLine, outPar?.ParameterTranslator.GetTempVar ?? "TRASH", varResult1, res++);
                }
                FileStructure.Append(Environment.NewLine);
            }
            var returnInvoke = new StringBuilder("if (" + varFlag + ") { " + Environment.NewLine);
            
            // Приведение типов
            ExtandableStandartFunctionInvacationTranslator.GenerateAdjustmentFunction(FormalUserFunctionInvocation.Function, returnedType, varResult, varResult, ref returnInvoke);
            // присваивание out переменнных
            foreach (var outVar in outParameters.Where(outVar => outVar != null))
            {
                // Each bound output copies its temp back into the caller's variable through
                // AsOutputExpression; unbound ones are skipped.
                returnInvoke.Append(outVar.ParameterTranslator.AsOutputExpression() + "; ");
            } 
            // ENO
            if (FormalUserFunctionInvocation.ENO != null)
                returnInvoke.AppendFormat("{0} = {1}; ", FormalUserFunctionInvocation.ENO.OutputVariable.VariableTranslator.AsTarget(), varFlag);
            // Если флаг EN установлен, то выполняем
            returnInvoke.Append(Environment.NewLine +
@"} else { " + Environment.NewLine);
            // The fallback argument is cast to its parameter type through AsFuncArgument; without
            // one, the default of the invocation's type is used.
            returnInvoke.AppendFormat("{0}={1}; ", varResult, paramForReturnTypeAdjustment != null ? paramForReturnTypeAdjustment.ParameterTranslator.AsFuncArgument() : FormalUserFunctionInvocation.CheckOp().DefaultValue.Translate());
            if (FormalUserFunctionInvocation.ENO != null)
            {
                returnInvoke.Append(FormalUserFunctionInvocation.ENO.OutputVariable.VariableTranslator.Assign(Value.FALSE) + "; ");
            }
            returnInvoke.Append("\r\n } \r\n");
            FileStructure.Append(returnInvoke.ToString());
            return varResult;
        }
    }

    /// <summary>
    /// Translates positional calls to user functions: the n-th argument goes to the n-th declared
    /// parameter once EN and ENO are removed.
    /// </summary>
    internal class InformalUserFunctionInvocationTranslator : IExpressionTranslator
    {
        readonly InformalUserFunctionInvocation InformalUserFunctionInvocation;
        static FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public InformalUserFunctionInvocationTranslator(InformalUserFunctionInvocation informalUserFunctionInvocation)
        {
            this.InformalUserFunctionInvocation = informalUserFunctionInvocation;
        }


        /// <summary>
        /// Filters the parameters, builds the arguments while collecting the variables bound to
        /// outputs, and emits the declarations, the pcall and the array reads, then the flag check.
        /// Example: declared (EN, x IN, y OUT) becomes (x, y). With arguments (5, v), y's temp is
        /// tempVar followed by y, read from arr[2] and assigned to v when the flag is true.
        /// </summary>
        public string Translate()
        {
            var outParameters = new List<TranslatorST.Var.IVar>();
            foreach (TranslatorST.Var.IVar parameter in InformalUserFunctionInvocation.Function.Params)
            {
                // EN and ENO are matched by name, ignoring case, against StandartFunction.ENS.
                if (!TranslatorST.FunctionBlocks.StandartFunction.ENS.Any(en => string.Compare(en.Name, parameter.Name, true) == 0))
                    outParameters.Add(parameter); // исключили входные переменные EN и ENO
            }
            var catchResult = new Dictionary<string, IVariable>();
            string funcName = InformalUserFunctionInvocation.Function.TranslatedName;

            var invPar = new StringBuilder();
            int returnAdjustIndex = InformalUserFunctionInvocation.Function.ParamValueOnError - 1;
            IExpression paramForReturnTypeAdjustment = null;
            TranslatorST.Var.IVar varParamForReturnTypeAdjustment = null;
            for (int i = 0; i < outParameters.Count; i++)
            {
                TranslatorST.Var.IVar funParam = outParameters[i];
                // Argument i is paired with parameter i, so the argument list needs at least as
                // many entries as outParameters.
                var par = InformalUserFunctionInvocation.Parameters[i];
                     // с именованным параметром найти не удастся! Это косяк!
                switch (funParam.Access)
                {
                    case TranslatorST.Var.AccessEnum.Input:
                        invPar.Append(((IExpression)funParam).CheckOp().TypePrinter.CastExpression(par));
                        if (i == returnAdjustIndex)
                        {
                            varParamForReturnTypeAdjustment = funParam;
                            paramForReturnTypeAdjustment = par;
                        }
                        break;
                    case TranslatorST.Var.AccessEnum.InputOutput:
                    case TranslatorST.Var.AccessEnum.Output:
                        invPar.Append(par.ExpressionTranslator.Translate());
                        // The argument must be an IVariable to receive the output, or the cast
                        // throws. Two parameters with the same name would make Add throw.
                        catchResult.Add(funParam.Name, (IVariable)par);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("funParam");
                }
                if (i != outParameters.Count - 1)
                    invPar.Append(",");
            }
            // переменная-результат может иметь другое имя
            // нельзя исключать переменную, равную результату, из catchResult
            var tempVar = StatementManager.CurrentManager.GetTempVar();
            var varResult1 = StatementManager.CurrentManager.GetTempVar() + "ResultArray";
            var varResult = tempVar + "Result"; // включая значение результата,
            var varFlag = "__TempValueEnO";
            // Output temp names are tempVar plus the parameter name, comma-joined for the
            // declaration.
            var outParamsDef = catchResult.Aggregate(string.Empty, (res, var) => res + (res == string.Empty ? string.Empty : ",") + tempVar + var.Key);
            string funStr = string.Format("{0} = pcall({1}{2}); ", varResult1, funcName,
                outParameters.Count == 0 ? string.Empty : ", " + invPar) + Environment.NewLine;
            // The array, the result and all output temps are declared in one var statement.
            FileStructure.AppendFormat("var {0}, {1}{2}; \r\n", varResult1, varResult, outParamsDef.Length > 0 ? ", " + outParamsDef : "");
            FileStructure.Append(funStr); // выполнение
            FileStructure.AppendFormat("{0} = {1}[0]; \r\n", varFlag, varResult1);
            FileStructure.AppendFormat("{0} = {1}[1]; \r\n", varResult, varResult1);

            int resIndex = 2;
            // Slots from 2 onward are assigned in catchResult enumeration order.
            foreach (var outPar in catchResult)
            {
                FileStructure.AppendFormat("{0}{1} = {2}[{3}];" + Environment.NewLine, tempVar, outPar.Key, varResult1, resIndex++);
            }

            var returnInvoke = new StringBuilder("if (" + varFlag + ") { " + Environment.NewLine + " ");
            ExtandableStandartFunctionInvacationTranslator.GenerateAdjustmentFunction(InformalUserFunctionInvocation.Function, InformalUserFunctionInvocation.ReturnedType, varResult, varResult, ref returnInvoke);
            foreach (var outVar in catchResult)
            {
                // Assignment goes through VarInitAssig, so each caller variable receives its temp
                // only inside the success branch.
                returnInvoke.Append(VarInitAssig.Assign(outVar.Value.VariableTranslator, tempVar + outVar.Key) + "; ");
            }
            // Closes the success branch and writes the fallback: the chosen input argument cast to
            // its declared type, or the default of the invocation's type.
            returnInvoke.AppendFormat(" \r\n }} else {{ \r\n {0}={1}; \r\n}} \r\n", varResult, paramForReturnTypeAdjustment != null ? ((IExpression)varParamForReturnTypeAdjustment).CheckOp().TypePrinter.CastExpression(paramForReturnTypeAdjustment) : InformalUserFunctionInvocation.CheckOp().DefaultValue.Translate());
            FileStructure.Append(returnInvoke.ToString());
            return varResult;
        }
    }
}

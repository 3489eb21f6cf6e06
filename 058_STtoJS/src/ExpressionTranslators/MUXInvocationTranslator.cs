/*
 * Translates a multiplexer call into JavaScript statements plus a plain variable name that serves
 * as the expression. Translate builds the argument list with KG first and emits declarations and a
 * pcall into the current code generator's FileStructure. It then copies the success flag and
 * result out of the returned array and emits a branch that either publishes the flag to ENO or
 * puts a fallback into the result. The name it returns is the result variable that holds the
 * outcome after those statements.
 */
using System.Linq;
using System.Text;
using TranslatorST.Auxiliary;
using TranslatorST.Expression;
using static TranslatorST.FunctionBlocks.MUX;
using TranslatorST.Scanner.Lexeme;
using static TranslatorST.Settings;
using TranslatorST.Var;
using STtoJS.StatementTranslators;


namespace STtoJS.ExpressionTranslators
{
    public class MUXInvocationTranslator : IExpressionTranslator
    {
        #region Constructor

        private readonly MUXInvocation muxInvocation;
        public MUXInvocationTranslator(MUXInvocation muxInvocation)
        {
            this.muxInvocation = muxInvocation;
        }

        #endregion

        string IExpressionTranslator.Translate()
        {
            string func = muxInvocation.Function.TranslatedName;
            StringBuilder parameters = new StringBuilder();
            // KG always comes first in the argument list, e.g. KG k with parameters a and b yields
            // k,a,b.
            parameters.Append(muxInvocation.KG.ExpressionTranslator.Translate() + ",");
            foreach (IExpression p in muxInvocation.Parameters)
            {
                parameters.Append(p.ExpressionTranslator.Translate());
                if (p != muxInvocation.Parameters.Last()) 
                    parameters.Append(",");
            }
                
            // Both temporaries come from the statement manager. The first is the base for the
            // result and flag names, e.g. t gives tResult and tEnO, and the second only names the
            // returned array.
            string resultres = StatementManager.CurrentManager.GetTempVar();
            string resultresArrName = StatementManager.CurrentManager.GetTempVar() + "ResultArray";
            string resulttemp = resultres + "Result";
            // Each multiplexer call gets its own success flag, so a later call never reads an
            // earlier one.
            string ENOtemp = resultres + "EnO";

            FileStructure.Append(string.Format("var {0} = false; \r\n", ENOtemp));
            FileStructure.Append(string.Format("var {0}; \r\n", resulttemp));
            FileStructure.Append(string.Format("var {0}; \r\n", resultresArrName));
            // With an EN input the call is wrapped in an if on its value. When EN is false the
            // flag keeps the false it was declared with, so the else branch below supplies the
            // fallback result.
            if (muxInvocation.EN != null)
            {
                FileStructure.AppendFormat("if({0}) {{ \r\n",
                    muxInvocation.EN.ParameterTranslator.AsFuncArgument());
                FileStructure.AppendFormat("{0} = pcall({1}{2}); \r\n", resultresArrName, func,
                    parameters.Length == 0 ? string.Empty : ", " + parameters);
                FileStructure.Append(System.Environment.NewLine);
                // Element 0 of the pcall array is taken as the success flag and element 1 as the
                // value.
                FileStructure.AppendFormat("{0} = {1}[0]; \r\n", ENOtemp, resultresArrName);
                FileStructure.AppendFormat("{0} = {1}[1]; \r\n", resulttemp, resultresArrName);
                FileStructure.Append("\r\n } \r\n");
            }
            else
            {
                FileStructure.AppendFormat("{0} = pcall({1}{2}); \r\n", resultresArrName, func,
                    parameters.Length == 0 ? string.Empty : ", " + parameters);
                FileStructure.Append(System.Environment.NewLine);
                FileStructure.AppendFormat("{0} = {1}[0]; \r\n", ENOtemp, resultresArrName);
                FileStructure.AppendFormat("{0} = {1}[1]; \r\n", resulttemp, resultresArrName);
            }
            StringBuilder condAssignment = new StringBuilder("if (" + ENOtemp + ") { \r\n");
            if (muxInvocation.ENO != null)
            {
                condAssignment.AppendFormat("{0} = {1}; ",
                    muxInvocation.ENO.OutputVariable.VariableTranslator.AsTarget(),
                    ENOtemp);
            }
            condAssignment.Append("\r\n} else { \r\n");

            // ParamValueOnError is one-based, so 2 selects Parameters[1]. A value of zero or less
            // gives an index below 0, and the operand type's default value is used instead.
            int ind = muxInvocation.Function.ParamValueOnError - 1;

            condAssignment.AppendFormat("{0} = {1}; ",
                resulttemp,
                ind >= 0
                    ? muxInvocation.Parameters[ind].ExpressionTranslator.Translate()
                    : muxInvocation.CheckOp().DefaultValue.Translate());

            if (muxInvocation.ENO != null)
                condAssignment.Append(muxInvocation.ENO.OutputVariable.VariableTranslator.Assign(Value.FALSE) + "; ");
            
            condAssignment.Append("\r\n } \r\n");

            FileStructure.Append(condAssignment.ToString());
            return resulttemp;
        }

        /// <summary>
        /// This is resolved on each access, so output goes to whichever code generator the settings
        /// hold at that moment.
        /// </summary>
        protected FileStructure FileStructure
        {
            get
            {
                return GetTranslationSettings.CurrentCodeGenerator.FileStructure;
            }
        }
    }
}

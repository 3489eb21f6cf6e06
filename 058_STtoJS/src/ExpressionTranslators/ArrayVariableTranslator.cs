/*
 * Turns an ST array element access into JavaScript indexing text that can be read, written or used
 * as a target. Translate and AsTarget share AsString and differ only in how the base variable is
 * rendered: its value form or its target form. Assign casts the right-hand side through the type
 * printer of the element's checked type and passes the result to the shared simple-assignment
 * helper.
 */
using System;
using System.Linq;
using System.Text;
using TranslatorST.Var;
using StatementTranslator = STtoJS.StatementTranslators.AssigmentTranslator;
using TranslatorST.Scanner;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Variables;


namespace STtoJS.ExpressionTranslators
{
    public class ArrayVariableTranslator : IVariableTranslator
    {
        private readonly TranslatorST.Variables.ArrayVariable _arrayVariable;

        public ArrayVariableTranslator(ArrayVariable arrayVariable)
        {
            _arrayVariable = arrayVariable;
        }

        public string Translate()
        {
            return AsString(_arrayVariable, () => _arrayVariable.Variable.VariableTranslator.Translate());
        }

        public string Assign(IExpression expression)
        {
            return StatementTranslator.SimpleAssign(_arrayVariable, _arrayVariable.CheckOp().TypePrinter.CastExpression(expression));
        }

        /// <summary>
        /// The delegate is called once, before any index is added, so the base text always comes
        /// first.
        /// </summary>
        private static string AsString(ArrayVariable arrayVariable, Func<string> asExprOrTarget)
        {
            var sb = new StringBuilder(asExprOrTarget());
            // Each dimension shifts by its declared lower bound. For ARRAY[1..5], a[i] becomes
            // a[i+1-(1)], and for ARRAY[0..5] it becomes a[i+1-(0)], so the JavaScript arrays are
            // expected to keep a leading slot when the lower bound is 0.
            for (int i = 0; i < arrayVariable.IntExpList.Count; i++)
            {
                sb.Append("[");
                sb.Append(arrayVariable.IntExpList[i].ExpressionTranslator.Translate() + "+1-("
                          + ((ArrayType)((IExpression)arrayVariable.Variable).CheckOp()).subranges[i].BeginCnst + ")");
                sb.Append("]");
            }
            return sb.ToString();
        }

        public string AsTarget()
        {
            return AsString(_arrayVariable, () => _arrayVariable.Variable.VariableTranslator.AsTarget());
        }
    }
}

/*
 * Translates an operator applied to a list of operands, such as a OR b OR c. A bound function
 * invocation takes over when present. Otherwise non-BOOL operands, and XOR on any type, become one
 * call to an n-ary standard function, while BOOL AND and OR become an inline JavaScript chain.
 */
using System.Linq;
using STtoJS.ExpressionTranslators;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;
using static TranslatorST.Settings;

namespace STtoJS.ExpressionTranslators
{
    public class MultiOperatorTranslator : IExpressionTranslator
    {
        /// <summary>
        /// The names of the n-ary standard functions are resolved through the function printer when
        /// the type or the instance is initialised.
        /// </summary>
        readonly static string BitOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("OR_PARAMS_LWORD");
        readonly string BitAND = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("AND_PARAMS_LWORD");
        public readonly string BitXOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("XOR_PARAMS_LWORD");
        public readonly string BoolXOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("XOR_PARAMS_BOOL");

        readonly MultiOperator MultiOperator;
        public MultiOperatorTranslator(MultiOperator multiOperator)
        {
            this.MultiOperator = multiOperator;
        }
        string IExpressionTranslator.Translate()
        {
            if (MultiOperator.FuncInvocation != null) return MultiOperator.FuncInvocation.ExpressionTranslator.Translate();
            var isBool = MultiOperator.CheckOp().IsDerivedFrom(ElementaryType.BOOL);
            // Example: WORD operands a, b and c joined by OR give the OR_PARAMS_LWORD function
            // applied to a,b,c; XOR on BOOL operands picks BoolXOR.
            if (!isBool || MultiOperator.Op == FixedLexeme.Xor)   // Функция, только если разрядность больше 1 || Xor с BOOLом, иначе &&
            {
                string op;
                if (MultiOperator.Op == FixedLexeme.Or)
                    op = BitOR;
                else if (MultiOperator.Op == FixedLexeme.And || MultiOperator.Op == FixedLexeme.Ampersand)
                    op = BitAND;
                else if (MultiOperator.Op == FixedLexeme.Xor)
                    op = isBool ? BoolXOR : BitXOR;
                else
                    op = MultiOperator.Op.ToString();

                return op + "(" + MultiOperator.ExpressionList.Aggregate("", (res, next) => res +
                      next.ExpressionTranslator.Translate() + (next != MultiOperator.ExpressionList.Last() ? "," : "")) +
                      ")";
            }
            
            {
                string op;
                if (MultiOperator.Op == FixedLexeme.Or)
                    op = " || ";
                else if (MultiOperator.Op == FixedLexeme.And || MultiOperator.Op == FixedLexeme.Ampersand)
                    op = " && ";
                else
                    op = MultiOperator.Op.ToString();
                // Example: BOOL a AND b yields "( a  &&  b )". The separator is left out after the
                // operand that compares equal to Last().
                return "(" + MultiOperator.ExpressionList.Aggregate("", (res, next) => res + " " +
                    next.ExpressionTranslator.Translate() + " " + (next != MultiOperator.ExpressionList.Last() ? op : "")) +
                    ")";
            }
        }
    }
}

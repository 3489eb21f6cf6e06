/*
 * Translates an operator applied to a list of operands, such as chained OR, AND, & or XOR. A
 * resolved function invocation takes precedence. Otherwise boolean OR and AND become Lua infix
 * and/or, while bitwise operations and every XOR become calls to translated standard functions
 * that take all operands at once.
 */
using System.Linq;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;
using static TranslatorST.Settings;

namespace STtoLua.ExpressionTranslators
{
    public class MultiOperatorTranslator: IExpressionTranslator
    {
        private readonly MultiOperator MultiOperator;
        /// <summary>
        /// Names of the standard functions used for the call form, looked up through the function
        /// printer.
        /// </summary>
        private static readonly string BitOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("OR_PARAMS_LWORD");
        private readonly string BitAND = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("AND_PARAMS_LWORD");
        public readonly string BitXOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("XOR_PARAMS_LWORD");
        public readonly string BoolXOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("XOR_PARAMS_BOOL");
        public readonly string BoolAggrXOR = GetTranslationSettings.FunctionPrinter.TranslateStandartFunction("XOR_AGGR_PARAMS_BOOL");

        public MultiOperatorTranslator(MultiOperator multiOperator)
        {
            MultiOperator = multiOperator;
        }

        string IExpressionTranslator.Translate()
        {
            if (MultiOperator.FuncInvocation != null)
                return MultiOperator.FuncInvocation.ExpressionTranslator.Translate();
            // The operator's result type decides the form: a BOOL-derived type gives logical
            // operators, and any other type gives bitwise calls.
            var boolOp = MultiOperator.CheckOp().IsDerivedFrom(ElementaryType.BOOL);

            if (!boolOp || MultiOperator.Op == FixedLexeme.Xor)
            {
                string operation;
                if (MultiOperator.Op == FixedLexeme.Or)
                {
                   operation = BitOR;
                }
                else if (MultiOperator.Op == FixedLexeme.And || MultiOperator.Op == FixedLexeme.Ampersand)
                {
                    operation = BitAND;
                }
                else if (MultiOperator.Op == FixedLexeme.Xor)
                {
                    // Boolean XOR of more than two operands uses the aggregate variant: a XOR b
                    // XOR c maps to the function translated from XOR_AGGR_PARAMS_BOOL, and a XOR b
                    // to the one from XOR_PARAMS_BOOL.
                    bool moreTwoArgs = MultiOperator.ExpressionList.Count > 2;
                    string logOperation = moreTwoArgs
                        ? BoolAggrXOR
                        : BoolXOR;

                    operation = boolOp ? logOperation : BitXOR;
                }
                else
                {
                    // Any other operator uses its lexeme text as the function name.
                    operation = MultiOperator.Op.ToString();
                }

                // Operands are cast to the operator's type and comma-separated inside one call.
                return operation + "("
                     + MultiOperator.ExpressionList.Aggregate("",
                    (res, next) => res
                    + MultiOperator.CheckOp().TypePrinter.CastExpression(next)
                    + (next != MultiOperator.ExpressionList.Last() ? ",": ""))
                     +")";

            }
            else
            {
                string op=string.Empty;
                if (MultiOperator.Op == FixedLexeme.Or)
                {
                    op = "or";
                }
                else if (MultiOperator.Op == FixedLexeme.And || MultiOperator.Op == FixedLexeme.Ampersand)
                {
                    op = "and";
                }
                else
                {
                    op = MultiOperator.Op.ToString();
                }
                
                // Operands are translated without casts and joined by the keyword; for example, a,
                // b and c with OR give ( a or b or c ).
                return "("
                     + MultiOperator.ExpressionList.Aggregate("",
                    (res, next) => res
                    + " "
                    + next.ExpressionTranslator.Translate()
                    + " "
                    + (next != MultiOperator.ExpressionList.Last() ? op : ""))
                     + ")";
            }
        }
    }
}

/*
 * Turns an expression tree into JavaScript text by recursing from its root. Expression leaves
 * translate themselves, and operator nodes join their two translated children, with MOD rewritten
 * as % and power operators as Math.pow calls.
 */
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;


namespace STtoJS.ExpressionTranslators
{
    public class PolizListExpressionTranslator : IExpressionTranslator
    {
        private readonly ExpressionPolizList ExpressionPolizList;
        public PolizListExpressionTranslator(ExpressionPolizList expressionPolizList)
        {
            ExpressionPolizList = expressionPolizList;
        }

        protected static string Translate(ExpressionPolizList.Node node)
        {
            if (node.obj is IExpression)
            {
                return (node.obj as IExpression).ExpressionTranslator.Translate();
            }
            else if (node.obj is FixedLexeme)
            {
                FixedLexeme fixedLexeme = (FixedLexeme)node.obj;
                string oper = fixedLexeme.ToString();
                // Both children are translated before the operator is inspected, so every operator
                // node is treated as binary and must have two children.
                string first = Translate(node.children[0]);
                string second = Translate(node.children[1]);
                if (fixedLexeme == FixedLexeme.Mod)
                    oper = "%";
                if (fixedLexeme == FixedLexeme.Power || fixedLexeme == FixedLexeme.Caret)
                    return "Math.pow(" + first + "," + second + ")";

                return first + oper + second;
            }
            else
                throw new TranslateTimeError(node, "Node");
            

        }
        string IExpressionTranslator.Translate()
        {
            return Translate(ExpressionPolizList.ExpressionRoot);
        }


    }
}

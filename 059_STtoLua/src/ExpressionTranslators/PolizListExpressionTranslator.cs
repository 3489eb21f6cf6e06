using TranslatorST;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;

namespace STtoLua.ExpressionTranslators
{
    /// <summary>
    /// Translates a binary expression tree, left and right operands around a lexeme.
    /// </summary>
    public class PolizListExpressionTranslator: IExpressionTranslator
    {
        private readonly ExpressionPolizList ExpressionPolizList;

        public PolizListExpressionTranslator(ExpressionPolizList expressionPolizList)
        {
            ExpressionPolizList = expressionPolizList;
        }
        protected static string Translate(ExpressionPolizList.Node node)
        {
            IExpression expressionNode=node.obj as IExpression;
            if (expressionNode != null)
                return expressionNode.ExpressionTranslator.Translate();
            FixedLexeme token = node.obj as FixedLexeme;
            if (token != null)
            {
                string op = token.ToString();
                // Every operator node is taken as binary with exactly two children.
                string left = Translate(node.children[0]);
                string right = Translate(node.children[1]);
                // MOD is written with Lua's % operator.
                if (token == FixedLexeme.Mod) op = "%";
                // Power is emitted as a math.pow call rather than an infix operator.
                if (token == FixedLexeme.Power) return "math.pow("+left+ ","+ right + ")";
                // The check has turned ** into ^, which in Lua groups from the right and binds
                // tighter than a unary minus, so its left operand is bracketed to keep the tree's
                // grouping (X ** 3.0 ** 2.0, -X ** 2.0). Bracketed source parts keep their brackets.
                if (token == FixedLexeme.Caret) return "(" + left + ")" + op + right;
                return left + op + right;
            }
            throw new TranslateTimeError(node, "Node");
        }

        string IExpressionTranslator.Translate()
        {
            return Translate(ExpressionPolizList.ExpressionRoot);
        }
    }
}

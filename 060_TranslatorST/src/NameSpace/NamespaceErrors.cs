using System;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.NameSpace
{
    /// <summary>
    /// enum значений (без их определения) - можно только проинстанциировать
    /// тип из enum'ов, проверяя простые случаи (через CheckOp())
    /// </summary>
    [Serializable]
    internal class InformalEnumeratedType : PouAsType
    {
        /// <summary>
        /// Taken from the top of the left-side context stack at construction, so the type follows
        /// the expression being assigned at that moment.
        /// </summary>
        private readonly IExpression _leftSideExpression;

        public InformalEnumeratedType(Parser.BaseParser.ParserStateClass parserState) :
            base(null)
        {
            _leftSideExpression = parserState.LeftSideExpressionContextStack.Peek();
        }

        public override IType CreateType()
        {
            return _leftSideExpression.CheckOp();
        }

        public override string ToString()
        {
            return _leftSideExpression.ToString();
        }
    }
}

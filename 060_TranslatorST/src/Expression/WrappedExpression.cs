using System;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Обертка над выражением.
    /// </summary>
    [Serializable]
    public class WrappedExpression : IExpression, IExpressionTranslator
    {
        /// <summary>
        ///     Выражение.
        /// </summary>
        public IExpression Expression { get; set; }

        /// <summary>
        ///     Транслятор выражения.
        /// </summary>
        public IExpressionTranslator ExpressionTranslator => this;

        /// <summary>
        ///     Проверка выражения.
        /// </summary>
        /// <returns>Проверка выражения на корректность.</returns>
        public IType CheckOp()
        {
            return Expression.CheckOp();
        }

        /// <summary>
        ///     Трансляция выражения.
        /// </summary>
        /// <returns>Трансляция значения в выражение.</returns>
        string IExpressionTranslator.Translate()
        {
            // The parentheses keep the grouping from the source in the translated code.
            return "(" + Expression.ExpressionTranslator.Translate() + ")";
        }

        /// <summary>
        ///     Содержимое выражения в виде строки.
        /// </summary>
        /// <returns>Выражение в виде строки.</returns>
        public override string ToString()
        {
            return $"({Expression})";
        }
    }
}

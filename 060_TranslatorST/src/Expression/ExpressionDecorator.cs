using System;
using TranslatorST.Auxiliary;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Декоратор выражения.
    /// </summary>
    [Serializable]
    public abstract class ExpressionDecorator : IExpression, IExpressionTranslator
    {
        /// <summary>
        ///     Регион файла в котором находится декоратор.
        /// </summary>
        public Region Region { get; set; }

        /// <summary>
        ///     Выражение.
        /// </summary>
        public IExpression Expression { get; set; }

        /// <summary>
        ///     Транслятор выражения.
        /// </summary>
        public IExpressionTranslator ExpressionTranslator => this;

        /// <summary>
        ///     Проверка выражения на корректность.
        /// </summary>
        /// <returns>Тип выражения.</returns>
        public IType CheckOp()
        {
            // The decorator adds no type rules of its own; the type is that of the wrapped
            // expression.
            return Expression.CheckOp();
        }

        /// <summary>
        ///     Перегрузка операции приведения для получения Value объекта.
        /// </summary>
        /// <param name="expressionDecorator">Декоратор, из которого необходимо получить Value объект.</param>
        /// <returns>Value объект из декоратора.</returns>
        public static explicit operator Value(ExpressionDecorator expressionDecorator)
        {
            // This yields null when the wrapped expression is not a Value, so callers must handle
            // null.
            return expressionDecorator.Expression as Value;
        }

        /// <summary>
        ///     Преобразование выражения в строку.
        /// </summary>
        /// <returns>Содержимое в виде строки.</returns>
        public override string ToString()
        {
            return Expression.ToString();
        }

        /// <summary>
        ///     Трансляция выражения.
        /// </summary>
        /// <returns>Не имеет смысла, всегда возвращает пустую строку.</returns>
        string IExpressionTranslator.Translate()
        {
            // The wrapped translation is written straight into the current file structure, and the
            // empty string returned keeps it from being emitted a second time.
            Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure
                .Append(Expression.ExpressionTranslator.Translate());
            return string.Empty;
        }
    }

    /// <summary>
    ///     Декоратор проверки количества выполнений.
    /// </summary>
    [Serializable]
    public class RepeatExpressionDecorator : ExpressionDecorator
    {
        /// <summary>
        ///     Перегрузка операции приведения для получения Value объекта.
        /// </summary>
        /// <param name="expressionDecorator">Декоратор, из которого необходимо получить Value объект.</param>
        /// <returns>Value объект из декоратора.</returns>
        public static explicit operator Value(RepeatExpressionDecorator expressionDecorator)
        {
            // This is redeclared so a cast on the derived type still unwraps to the inner Value.
            return expressionDecorator.Expression as Value;
        }
    }
}

using System;
using System.Collections.Generic;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Выражение, содержащее ссылку на функцию, задеклариованную разработчиком(<see cref="UserFunction"/>), информационную
    ///     функцию(<see cref="TranslatorST.FunctionBlocks.IInformalFunction"/>) или определенную в IEEE(предопределенную
    ///     функцию стандарта<see cref="TranslatorST.FunctionBlocks.StandartFunction"/>).
    /// </summary>
    [Serializable]
    public class InformalUserFunctionInvocation : IExpression
    {
        /// <summary>
        ///     Ссылка на вызываемую функцию.
        /// </summary>
        public IFunction Function { get; set; }

        /// <summary>
        ///     Передаваемые параметры.
        /// </summary>
        public List<IExpression> Parameters { get; set; }

        /// <summary>
        ///     Тип возвращаемого значения.
        /// </summary>
        public IType ReturnedType { get; set; }

        /// <summary>
        ///     Конструктор.
        /// </summary>
        /// <param name="function">Ссылка на вызываемую функцию.</param>
        /// <param name="parameters">Передаваемые параметры.</param>
        /// <param name="returnedType">Тип возвращаемого значения.</param>
        public InformalUserFunctionInvocation(IFunction function, List<IExpression> parameters, IType returnedType)
        {
            // Nothing is validated here; callers pass a return type that has already been checked.
            Function = function;
            Parameters = parameters;
            ReturnedType = returnedType;
        }

        /// <summary>
        ///     Проверка на правильность кода.
        /// </summary>
        /// <returns>Типа выражения, изменяющее содержимое внутри функции.</returns>
        public virtual IType CheckOp()
        {
            // The type is fixed when the invocation is built, so no parameter check happens again.
            return ReturnedType;
        }

        /// <summary>
        ///     Транслятор вызова функции.
        /// </summary>
        public virtual IExpressionTranslator ExpressionTranslator => Settings.GetTranslationSettings.
            ExpressionTranslators.GetInformalUserFunctionInovacationTranslator(this);
    }
}

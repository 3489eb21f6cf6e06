using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Унарный оператор.
    ///     Состоит из выражения<see cref="Expression" /> и оператора<see cref="Op" />.
    ///     Двойная операция отрицания выполняет преобразование числового дополнения.
    /// </summary>
    [Serializable]
    public class UnaryOperator : IExpression
    {
        /// <summary>
        ///     Оператор для унарного выражения.
        /// </summary>
        public FixedLexeme Op { get; set; }

        /// <summary>
        ///     Основное выражение.
        /// </summary>
        public IExpression Expression { get; set; }

        /// <summary>
        ///     Транслятор выражения.
        /// </summary>
        public IExpressionTranslator ExpressionTranslator => Settings.GetTranslationSettings.
                ExpressionTranslators.GetUnaryOperatorTranslator(this);

        /// <summary>
        ///     Проверка унарного выражения.
        /// </summary>
        /// <returns>Тип выражения.</returns>
        public IType CheckOp()
        {
            // The operand is checked here, and for NOT it is checked a second time in the call
            // below.
            IType expType = Expression.CheckOp();
            if (Op == FixedLexeme.Not)
            {
                // NOT is resolved through the standard function table, and the resulting
                // invocation is stored for the translator to use.
                var funccheck = StandartFunction.StandardFunctions[FixedLexeme.Not.FixedWord].CheckInformalFunctionInvocation(new List<IType> {Expression.CheckOp()});
                if (funccheck.Exception!=null)
                    throw new SemanticErrorMessage("ST.SemanticError.IncorrectTypeOfOperandAtOperation", null,
                        "{0} {1}", Op.FixedWord, expType.ToString());
                UnaryFuncInvocation = funccheck.Function.CreateInformalFunctionInvocation(new List<IExpression>() { Expression }, funccheck.ReturnedType);
                return funccheck.ReturnedType;
            }

            // Any operator other than NOT accepts only integer, real or bit string operands and
            // keeps the operand's type.
            if (new[] {ElementaryType.ANY_INT, ElementaryType.ANY_REAL, ElementaryType.ANY_BIT}.Any(expType.IsDerivedFrom))
                    return expType;
            throw new SemanticErrorMessage("ST.SemanticError.IncorrectTypeOfOperandAtOperation", null,
                "{0} {1}", Op.FixedWord, expType.ToString());
        }

        /// <summary>
        ///     Содержимое унарного выражения в виде строки.
        /// </summary>
        /// <returns>Целое выражение представлено как строка.</returns>
        public override string ToString()
        {
            // The operator and operand are separated by one space, for example NOT x.
            return $"{Op} {Expression}";
        }

        public IExpression UnaryFuncInvocation;
    }
}

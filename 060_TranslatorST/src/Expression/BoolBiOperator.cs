/*
 * Type-checks a two-operand comparison or logical operator and yields BOOL when the operand types
 * suit the operator, otherwise throwing a SemanticErrorMessage. CheckOp checks both operands first
 * and then tries the rules in a fixed order. The EQ/NE rules come first, then a rejection of
 * operands whose type is assignable from ANY_DERIVED, then the OR/AND/XOR rules, and last the
 * ordering rules for GT, GE, LE and LT. Ordering comparisons also increment the static counters
 * AnyInts and AnyDoubles, which every instance shares. ToString joins operand and operator text
 * without spaces.
 */
using System;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Двухарный оператор сравнения.
    ///     Состоит из первого выражения<see cref="FirstExpression" />, оператора<see cref="Op" /> и
    ///     второго выражения<see cref="SecondExpression" />.
    /// </summary>
    [Serializable]
    public class BoolBiOperator : IExpression
    {
        /// <summary>
        ///     Количество целочисленных выражений.
        /// </summary>
        public static int AnyInts = 0;

        /// <summary>
        ///     Количество вещественных выражений.
        /// </summary>
        public static int AnyDoubles = 0;

        /// <summary>
        ///     Первоначальное выражение.
        /// </summary>
        public IExpression FirstExpression { get; set; }

        /// <summary>
        ///     Второе выражение.
        /// </summary>
        public IExpression SecondExpression { get; set; }

        /// <summary>
        ///     Лексема, описывающая двухарный оператор.
        /// </summary>
        public FixedLexeme Op { get; set; }

        /// <summary>
        ///     Транслятор двухарного оператора.
        /// </summary>
        public IExpressionTranslator ExpressionTranslator => Settings.GetTranslationSettings.
                ExpressionTranslators.GetBoolBiOperatorTranslators(this);

        /// <summary>
        ///     Проверка корректности использования двухарного оператора.
        /// </summary>
        /// <returns>Тип выражения в зависимости от возвращаемого значения. Если использование некорректно - исключение.</returns>
        public IType CheckOp()
        {
            #region Проверка расхождения типов из-за Ошибки.

            // Both operands are checked before any operator rule, so an error inside either
            // operand surfaces first. The two resulting types drive every rule below.
            var firstType = FirstExpression.CheckOp();
            var secondType = SecondExpression.CheckOp();
            // One error object is built up front. It is thrown from the ANY_DERIVED check and
            // again at the end when no rule matches.
            var sem = new SemanticErrorMessage(firstType, secondType, Op);
            // EQ and NE accept mutually assignable types, any two numerics, or an integer paired
            // with BOOL in either order. Any other pair falls through to the later checks instead
            // of failing here.
            if (Op == FixedLexeme.EQ || Op == FixedLexeme.NE)
            {
                if (firstType.IsAssignableFrom(secondType) || secondType.IsAssignableFrom(firstType))
                    return ElementaryType.BOOL;
                if (firstType.IsDerivedFrom(ElementaryType.ANY_NUM) &&
                    secondType.IsDerivedFrom(ElementaryType.ANY_NUM))
                    return ElementaryType.BOOL;
                if (firstType.IsDerivedFrom(ElementaryType.ANY_INT) && secondType.IsDerivedFrom(ElementaryType.BOOL) ||
                    secondType.IsDerivedFrom(ElementaryType.ANY_INT) && firstType.IsDerivedFrom(ElementaryType.BOOL))
                    return ElementaryType.BOOL;
            }

            // Reached by any operator whose earlier rules did not return. If either type is
            // assignable from ANY_DERIVED, the expression is rejected outright.
            if (firstType.IsAssignableFrom(ElementaryType.ANY_DERIVED) ||
                secondType.IsAssignableFrom(ElementaryType.ANY_DERIVED))
            {
                throw sem;
            }

            #endregion

            // For OR, AND and XOR, mutually assignable types pass directly. An integer mixed with
            // BOOL is allowed only when the integer side is a literal that AsBool can turn into a
            // boolean.
            if (Op == FixedLexeme.Or || Op == FixedLexeme.And || Op == FixedLexeme.Xor)
            {
                #region Проверка бинарных операторов OR, AND, XOR.

                if (firstType.IsAssignableFrom(secondType) || secondType.IsAssignableFrom(firstType))
                    return ElementaryType.BOOL;

                // Example: 1 OR flag passes, because AsValue yields the literal 1 and AsBool turns
                // it into TRUE. By contrast, 2 OR flag, or a variable x OR flag, throws. AsBool
                // retypes the literal in place.
                if (firstType.IsDerivedFrom(ElementaryType.ANY_INT) && secondType.IsDerivedFrom(ElementaryType.BOOL))
                {
                    // получить значение аргумента
                    Value value = FirstExpression.AsValue();
                    if (value == null)
                        throw new SemanticErrorMessage(firstType, secondType, Op);
                    // попробовать свести значение к типу bool
                    value = value.AsBool();
                    if (value == null)
                        throw new SemanticErrorMessage(firstType, secondType, Op);

                    return ElementaryType.BOOL;
                }

                // Mirror of the previous case, with the integer as the second operand.
                if (secondType.IsDerivedFrom(ElementaryType.ANY_INT) && firstType.IsDerivedFrom(ElementaryType.BOOL))
                {
                    // получить значение аргумента
                    Value value = SecondExpression.AsValue();
                    if (value == null)
                        throw new SemanticErrorMessage(firstType, secondType, Op);
                    // попробовать свести значение к типу bool
                    value = value.AsBool();
                    if (value == null)
                        throw new SemanticErrorMessage(firstType, secondType, Op);

                    return ElementaryType.BOOL;
                }

                #endregion
            }

            // Ordering operators. The counters below only count; acceptance is decided by the
            // rules that follow them.
            if (
                new[] {FixedLexeme.GT, FixedLexeme.GE, FixedLexeme.LE, FixedLexeme.LT}.Contains(this.Op))
            {
                #region Проверка остальных бинарных операторов (GT, GE, LE, LT).
                // Two reals increment AnyDoubles and two integers increment AnyInts. A mixed
                // integer/real pair increments neither, but is still accepted by the numeric rule
                // just below.
                if (firstType.IsDerivedFrom(ElementaryType.ANY_REAL) && secondType.IsDerivedFrom(ElementaryType.ANY_REAL))
                {
                    AnyDoubles++;
                }
                else if (firstType.IsDerivedFrom(ElementaryType.ANY_INT) &&
                    secondType.IsDerivedFrom(ElementaryType.ANY_INT))
                {
                    AnyInts++;
                }
                // по значению
                if (firstType.IsDerivedFrom(ElementaryType.ANY_NUM) && secondType.IsDerivedFrom(ElementaryType.ANY_NUM))
                    return ElementaryType.BOOL;

                // TIME with TIME, date with date, and date with TIME in either order are all
                // comparable.
                if (firstType.IsDerivedFrom(ElementaryType.TIME) && secondType.IsDerivedFrom(ElementaryType.TIME))
                    return ElementaryType.BOOL;

                if (firstType.IsDerivedFrom(ElementaryType.ANY_DATE) && secondType.IsDerivedFrom(ElementaryType.ANY_DATE))
                    return ElementaryType.BOOL;

                if (firstType.IsDerivedFrom(ElementaryType.ANY_DATE) && secondType.IsDerivedFrom(ElementaryType.TIME) ||
                    secondType.IsDerivedFrom(ElementaryType.ANY_DATE) && firstType.IsDerivedFrom(ElementaryType.TIME))
                        return ElementaryType.BOOL;

                // Bit-string types other than BOOL compare with numerics in either order and with
                // each other. BOOL is excluded from ordering in all three of these rules.
                if (firstType.IsDerivedFrom(ElementaryType.ANY_NUM) && secondType.IsDerivedFrom(ElementaryType.ANY_BIT) &&
                    !secondType.IsDerivedFrom(ElementaryType.BOOL))
                    return ElementaryType.BOOL;

                if (secondType.IsDerivedFrom(ElementaryType.ANY_NUM) && firstType.IsDerivedFrom(ElementaryType.ANY_BIT) &&
                    !firstType.IsDerivedFrom(ElementaryType.BOOL))
                    return ElementaryType.BOOL;

                if (firstType.IsDerivedFrom(ElementaryType.ANY_BIT) && !firstType.IsDerivedFrom(ElementaryType.BOOL) &&
                    secondType.IsDerivedFrom(ElementaryType.ANY_BIT) && !secondType.IsDerivedFrom(ElementaryType.BOOL))
                    return ElementaryType.BOOL;

                #endregion
            }

            // No rule matched this operator and these operand types.
            throw sem;
        }

        public override string ToString()
        {
            // Example: operands a and b with GT print as the two texts and the operator glued
            // together, with no spaces.
            return $"{FirstExpression}{Op}{SecondExpression}";
        }
    }
}

/*
 * Type-checks a chain of operands joined by one operator, in which BOOL, bit-string and integer
 * operands may be mixed. CheckOp walks the operands left to right, keeping a running type seeded
 * from the first operand. Integer literals that follow a BOOL or bit-string running type are
 * converted and written back into ExpressionList. The result is cached, so the list rewrite
 * happens only on the first successful check and later calls return the stored type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Мультиоператор.
    ///     Состоит из множества выражений<see cref="ExpressionList" /> и оператора<see cref="Op" />.
    /// </summary>
    [Serializable]
    public class MultiOperator : IExpression
    {
        /// <summary>
        /// Null until CheckOp completes. If a check throws, nothing is cached and the next call
        /// starts over.
        /// </summary>
        private IType CheckedType;
        /// <summary>
        ///     Множество выражений для мультиоператора.
        /// </summary>
        public List<IExpression> ExpressionList { get; set; }

        /// <summary>
        ///     Оператор для мультивыражения.
        /// </summary>
        public FixedLexeme Op { get; set; }

        public IExpressionTranslator ExpressionTranslator
            => Settings.GetTranslationSettings.ExpressionTranslators.GetMultiOperatorTranslator(this);

        /// <summary>
        ///     Проверка мультиоператора.
        /// </summary>
        /// <returns>Тип мультиоператора в зависимости он написанного кода.</returns>
        public IType CheckOp()
        {
            if (CheckedType != null)
                return CheckedType;
            // An empty list fails here with an index exception. A single operand skips the loop
            // and goes straight to the final mapping.
            IType firstType = ExpressionList[0].CheckOp();
            for (int i = 1; i < ExpressionList.Count; i++)
            {
                var expression = ExpressionList[i];
                var nextType = expression.CheckOp();
                var sem = new SemanticErrorMessage(firstType, nextType, Op);
                Value value = expression.AsValue();
                // With a BOOL running type, an integer operand must be a literal 0 or 1; it
                // replaces the original entry as a BOOL value. BOOL and bit-string operands pass,
                // and any other type throws.
                if (ElementaryType.BOOL.IsAssignableFrom(firstType))
                {
                    if (nextType.IsDerivedFrom(ElementaryType.ANY_INT))
                    {
                        if (value == null)
                            throw sem;
                        value = value.AsBool();
                        if (value == null)
                            throw sem;
                        ExpressionList[i] = value;
                    }
                    else if (!ElementaryType.BOOL.IsAssignableFrom(nextType) && !ElementaryType.ANY_BIT.IsAssignableFrom(nextType))
                        throw sem;
                }
                else if (ElementaryType.ANY_BIT.IsAssignableFrom(firstType))
                {
                    // With a bit-string running type, an integer literal is retyped as ANY_BIT and
                    // swapped into the list. An integer operand that is not a literal stays as it
                    // is, with no error.
                    if (nextType.IsDerivedFrom(ElementaryType.ANY_INT))
                    {
                        value =  value?.AsAnyBit();
                        if (value!=null)
                            ExpressionList[i] = value;
                    }
                    else if (!ElementaryType.BOOL.IsAssignableFrom(nextType) && !ElementaryType.ANY_BIT.IsAssignableFrom(nextType))
                        throw sem;
                }
                else if (firstType.IsDerivedFrom(ElementaryType.ANY_INT))
                {
                    // With an integer running type, the next operand sets the new running type to
                    // BOOL, ANY_BIT or ANY_INT. Any other type throws.
                    if (nextType.IsDerivedFrom(ElementaryType.BOOL))
                        firstType = ElementaryType.BOOL;
                    else if (nextType.IsDerivedFrom(ElementaryType.ANY_BIT))
                        firstType = ElementaryType.ANY_BIT;
                    else if (nextType.IsDerivedFrom(ElementaryType.ANY_INT))
                    {
                        firstType = ElementaryType.ANY_INT;
                    }
                    else throw sem;
                }
                else throw sem;
            }
            // A chain that ends with an integer running type is reported as ANY_BIT. For example,
            // 3 AND 5 yields ANY_BIT, not an integer type.
            if (firstType.IsDerivedFrom(ElementaryType.ANY_INT)) firstType = ElementaryType.ANY_BIT;
            CheckedType = firstType;
            return CheckedType;
        }

        /// <summary>
        ///     Мультиоператор в виде строки.
        /// </summary>
        /// <returns>Строка ST кода.</returns>
        public override string ToString()
        {
            // Operands are joined with the operator padded by single spaces, for example "a AND b
            // AND c".
            return ExpressionList.Aggregate("", (res, exp) => res == "" ? exp.ToString() : res + " " + Op + " " + exp);
        }

        public IExpression FuncInvocation;
    }
}

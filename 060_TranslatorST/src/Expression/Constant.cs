using System;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Константа, используемая в IEC программе.
    /// </summary>
    [Serializable]
    public class Constant : IExpression
    {
        /// <summary>
        ///     Выражение константы.
        /// </summary>
        public IExpression Expression;

        /// <summary>
        /// When set, CheckOp requires the constant's type to be assignable to this type.
        /// </summary>
        public IType ExpectedType;

        private Value _value;
        /// <summary>
        /// Parser state is not serialized, so after deserialization this field is null.
        /// </summary>
        [NonSerialized] public BaseParser.ParserStateClass ParserState;

        /// <summary>
        ///     Транслятор константы.
        /// </summary>
        public IExpressionTranslator ExpressionTranslator => Value.ExpressionTranslator;

        /// <summary>
        ///     Проверка корректности использования константой.
        /// </summary>
        /// <returns>Тип константы.</returns>
        public IType CheckOp()
        {
            // Reading Value may resolve a variable and raise a non-constant error before the type
            // check.
            var value = Value.CheckOp();
            if (ExpectedType != null && !ExpectedType.IsAssignableFrom(value))
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.ExpectedExpressionOfType",
                    Expression?.ToString() ?? Value.ToString(), ExpectedType.ToString());
            return value;
        }

        public Constant()
        {
        }

        /// <summary>
        /// A value given here is used as is, so Expression is never consulted, though ToString
        /// still reads it.
        /// </summary>
        public Constant(IType type, object value)
        {
            _value = new Value(type, value);
        }

        public Value Value
        {
            get
            {
                // The resolved value is cached, so the declaration and CONSTANT check run only on
                // the first read.
                if (_value != null)
                    return _value;
                if (Expression is IVar)
                {
                    var var = (IVar) Expression;
                    var.CheckDeclare();
                    // Only variables declared CONSTANT may stand in a constant expression; their
                    // initial value becomes the constant.
                    if (var.Retain != RetainEnum.CONSTANT)
                        throw new SemanticErrorMessage(null, null, "ST.SemanticError.VarIsNotConst", var.ToString());
                    _value = var.Init;
                }
                else
                {
                    // Any other expression must be a Value or a decorator, since the explicit cast
                    // throws for other types. A decorator is cast through its own type, so its
                    // conversion operator unwraps the Value it holds.
                    _value = Expression is ExpressionDecorator decorator ? (Value) decorator : (Value) Expression;
                }
                return _value;
            }
        }

        public override string ToString()
        {
            return Expression.ToString();
        }
    }
}

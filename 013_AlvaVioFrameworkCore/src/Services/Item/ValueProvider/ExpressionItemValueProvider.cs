using System;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item;

namespace AlvaVio.Framework.Core.Services.Item.ValueProvider
{
    /// <summary>
    /// Значение выражения над элементом (параметр it - ItemInstance), разобранного System.Linq.Dynamic.Core
    /// </summary>
    public class ExpressionItemValueProvider : ItemValueProvider
    {
        private readonly Type _valueType;
        private Delegate _compiled;

        /// <param name="expression">текст выражения</param>
        /// <param name="valueType">тип значения</param>
        /// <param name="compileNow">разобрать выражение сразу, а не при первом вычислении</param>
        public ExpressionItemValueProvider(string expression, Type valueType, bool compileNow)
        {
            Expression = expression;
            _valueType = valueType;
            if (compileNow)
                Compile();
        }

        public string Expression { get; private set; }

        private Delegate Compile()
        {
            if (_compiled == null)
            {
                var it = global::System.Linq.Expressions.Expression.Parameter(typeof(ItemInstance), "it");
                _compiled = DynamicExpressionParser.ParseLambda(new[] { it }, _valueType, Expression).Compile();
            }
            return _compiled;
        }

        public override object GetValue(ItemInstance item)
        {
            return Compile().DynamicInvoke(item);
        }

        public override string ToString()
        {
            return Expression;
        }
    }
}

/*
 * Turns lambdas such as () => Name or x => x.Name into property-name strings and raises
 * PropertyChanged with them, so callers avoid string literals. Each Raise overload does nothing
 * when the handler is null.
 */
namespace Melnovio.MVVM {
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    public static class PropertyChangedHelper {
        public static string GetPropertyName<T>(Expression<Func<T>> expression) {
            if (expression == null)
                throw new ArgumentNullException("expression");

            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression != null)
                return memberExpression.Member.Name;

            // A value-typed property read through Func<object> is wrapped in a Convert node. For
            // example, () => Count with an int Count gives Convert(Count), and this step unwraps
            // it to "Count".
            var unaryExpression = expression.Body as UnaryExpression;
            if (unaryExpression != null) {
                memberExpression = unaryExpression.Operand as MemberExpression;
                if (memberExpression != null)
                    return memberExpression.Member.Name;
            }

            // Method calls, constants and other expression shapes are rejected here.
            throw new NotSupportedException("Unknown expression!");
        }

        /// <summary>
        /// Only a direct member access is accepted; unlike the single-type overload, a Convert
        /// wrapper is not unwrapped and throws.
        /// </summary>
        public static string GetPropertyName<T1, T2>(Expression<Func<T1, T2>> expression) {
            if (expression == null)
                throw new ArgumentNullException("expression");

            var lambdaExpression = expression as LambdaExpression;
            if (lambdaExpression != null) {
                var memberExpression = lambdaExpression.Body as MemberExpression;
                if (memberExpression != null)
                    return memberExpression.Member.Name;
            }

            throw new NotSupportedException("Unknown expression!");
        }

        /// <summary>
        /// Only the last member name is used, so x =&gt; x.Address.City raises "City".
        /// </summary>
        public static void Raise<T1, T2>(this PropertyChangedEventHandler handler, T1 sender, Expression<Func<T1, T2>> expression)
            where T1 : class, INotifyPropertyChanged {
            if (handler != null) {
                var propertyName = PropertyChangedHelper.GetPropertyName(expression);
                handler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static void Raise<T>(this PropertyChangedEventHandler handler, object sender, Expression<Func<T>> expression) {
            if (handler != null) {
                var propertyName = PropertyChangedHelper.GetPropertyName<T>(expression);
                handler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The name is passed through unchecked; an empty or null name conventionally means all
        /// properties changed.
        /// </summary>
        public static void Raise(this PropertyChangedEventHandler handler, object sender, string propertyName) {
            if (handler != null) {
                handler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

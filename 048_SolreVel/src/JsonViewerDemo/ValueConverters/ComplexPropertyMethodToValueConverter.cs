/*
 * A one-way WPF converter invokes the public parameterless method named by the converter parameter
 * on the bound value. It treats the result as a sequence of JTokens and returns the children of
 * the first token.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Data;

namespace JsonViewerDemo.ValueConverters
{
    // MethodName should have 0 params and will be invoked
    internal class ComplexPropertyMethodToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var methodName = parameter as string;
            // Null is returned when there is no value or when the parameter is not a string.
            if (value == null || methodName == null) return null;
            var method = value.GetType().GetMethod(methodName, new Type[0]);
            if (method == null) return null;
            // First throws on an empty result, and the cast throws if the method returns anything
            // other than a JToken sequence.
            return ((IEnumerable<JToken>)method.Invoke(value, new object[0]))
                .First()
                .Children();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " can only be used for one way conversion.");
        }
    }
}

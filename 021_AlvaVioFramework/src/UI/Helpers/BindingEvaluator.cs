using System.Windows;
using System.Windows.Data;

namespace AlvaVio.Framework.UI.Helpers
{
    /// <summary>
    /// Вычисление значения привязки вне визуального дерева: привязка ставится на временный элемент
    /// с контекстом данных dataContext и сразу снимается
    /// </summary>
    public class BindingEvaluator : FrameworkElement
    {
        private static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(BindingEvaluator));

        public static object Calc(BindingBase binding, object dataContext = null)
        {
            var evaluator = new BindingEvaluator { DataContext = dataContext };
            BindingOperations.SetBinding(evaluator, ValueProperty, binding);
            var value = evaluator.GetValue(ValueProperty);
            BindingOperations.ClearBinding(evaluator, ValueProperty);
            return value;
        }
    }
}

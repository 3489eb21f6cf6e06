using AlvaVio.Library;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Конвертер, позволяющий объединять строки.
    /// </summary>
    public class ConcatStringsConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Конверт значения.
        /// </summary>
        /// <param name="values">Массив значений.</param>
        /// <param name="targetType">Тип, в который осуществляется привидение.</param>
        /// <param name="parameter">Параметр привидения.</param>
        /// <param name="culture">Региональные параметры.</param>
        /// <returns>Сконвертированное значение.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // String.Concat turns null items into empty strings, so {"a", null, 5} gives "a5". Any
            // exception is logged, and DoNothing leaves the target value unchanged.
            try
            {
                return String.Concat(values);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Обратное конвертирование.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="targetTypes">Тип, в который осуществляется привидение.</param>
        /// <param name="parameter">Параметр привидения.</param>
        /// <param name="culture">Региональные параметры.</param>
        /// <returns>Сконвертированное значение.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; the empty array gives no values back to the
            // sources.
            return new object[0];
        }

        #endregion
    }
}

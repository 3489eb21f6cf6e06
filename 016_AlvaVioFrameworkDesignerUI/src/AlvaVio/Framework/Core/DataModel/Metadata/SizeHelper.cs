using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.DataModel.Metadata
{
	/// <summary>
	/// Чтение размеров и координат элемента
	/// </summary>
	public static class SizeHelper
	{
		/// <summary>
		/// Значение свойства, приведенное к T; незаданный размер (NaN, бесконечность) дает
		/// default(T) для целых типов, вместо исключения при приведении.
		/// </summary>
		public static T GetPropValue<T>(ItemInstance item, string propertyName)
		{
			var value = item.GetPropertyValue<object>(propertyName);
			if (value is double d && (double.IsNaN(d) || double.IsInfinity(d)) && typeof(T) != typeof(double) && typeof(T) != typeof(object))
			{
				return default(T);
			}
			return ConversionUtils.Convert<T>(value);
		}
	}
}

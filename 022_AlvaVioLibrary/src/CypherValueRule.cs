using System;
using System.Globalization;
using System.Windows.Controls;

namespace AlvaVio.Library
{
	/// <summary>
	/// Класс-валидатор для текстового поля ввода, 
	/// которое должно содержать число
	/// </summary>
	public class CypherValueRule : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			double val;

			// Parses with the thread's current culture, not the cultureInfo argument, so the
			// decimal separator follows regional settings.
			if (!Double.TryParse(value.ToString(), out val))
			{
				return new ValidationResult(false, "Введите число");
			}

			return ValidationResult.ValidResult;
		}
	}
}

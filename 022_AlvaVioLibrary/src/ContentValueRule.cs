/*
 * A WPF validation rule that accepts a value only when every character of its string form is in
 * the Valid set.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
  
namespace AlvaVio.Library
{
    public class ContentValueRule : ValidationRule
    {
        public ContentValueRule()
        {
            Valid = "0123456789.,";
        }

        public string Valid { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Only single characters are checked, not their order, so "1.,2" passes and an empty
            // string passes; a null value throws on ToString.
            char[] list = value.ToString().ToCharArray();
            foreach (char item in list)
            {
                if (!Valid.Contains(item.ToString()))
                {
                    return new ValidationResult(false, "Введите корректное значение. Допустимые знаки: " + Valid);
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}

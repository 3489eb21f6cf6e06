using System;
using System.Linq;
using System.Text;

namespace AlvaVio.Library
{
    public static class StringUtils
    {
        /// <summary>
        ///     Возвращает строку с нуль-терминатором на конце.
        /// </summary>
        /// <param name="s">Исходная строка</param>
        /// <returns>
        ///     Строка до нуль-терминатора.
        /// Если нуль-терменатор не встречен, тогда возвращается строка полностью
        /// Если исходная строка была null, тогда возвращается пустая строка ("", а не null)
        /// </returns>
        public static string GetZeroTerminated(string s)
        {
            if (s == null) return "";
            var index = s.IndexOf('\0');
            return (index < 0) ? s : s.Substring(0, index);
        }


        /// <summary>
        /// Создает из переданного _name уникальное имя
        /// </summary>
        /// <param name="name">Базовое исходное имя</param>
        /// <param name="existsNames">Проверяемый список существующих имен возвращаемых функцией</param>
        /// <param name="suffixDelim">Разделитель для уникального номера, если в строке нет цифр, то создается нуомер с 1</param>
        /// <param name="excludeObj">Исключаемый объект, для игнорирования при проверке уникальности имени</param>
        /// <param name="allowSameName">если true то для уникального имени пробуем вернуть исходное имя if (!existsNames.Contains(name)) return name</param>
        /// <returns></returns>
        public static string CreateUniqueName(this string name, ILookup<string, object> existsNames, string suffixDelim = "", object excludeObj = null, bool allowSameName = false)
        { 
            if (allowSameName)
                if (!existsNames.Contains(name))
                    return name;

            bool noEmptySuffix = false;
            long number = 0;
            string baseString = name;
            int pos = baseString.Length - 1;
       
            
            if (!string.IsNullOrEmpty(suffixDelim))
            {
                int posSuff;
                posSuff = baseString.LastIndexOf(suffixDelim);
                // If the text after the last delimiter parses as a number, numbering continues
                // from it; otherwise the delimiter is appended and counting starts at 1.
                if (long.TryParse(baseString.Substring(posSuff + suffixDelim.Length),
                    out number))
                    pos = posSuff;
                else
                {
                    number = 1;
                    baseString += suffixDelim;
                    pos++;
                }
                noEmptySuffix = true;
            }
            else
                for (long cnt = 1; (pos >= 0) && Char.IsDigit(baseString[pos]) && cnt < Int64.MaxValue / 10; cnt *= 10, pos--)
                {
                    noEmptySuffix = true;
                    number += (long)Char.GetNumericValue(baseString[pos]) * cnt;
                }

            // The original digit count is kept so that leading zeros survive, for example
            // "File009" is followed by "File010".
            int numberLength = baseString.Length - (pos + 1);
            baseString = baseString.Substring(0, pos + 1);
            // A name without a numeric suffix is first tried bare, and later candidates get a
            // space before the number, as in "Name 1".
            bool addSpace = !noEmptySuffix;

            var uniqueString = string.Empty;

            while (true)
            {
                if (noEmptySuffix)
                {
                    string incStr = number.ToString();
                    while (incStr.Length < numberLength)
                        incStr = '0' + incStr;
                    if (addSpace)
                        uniqueString = baseString + ' ' + incStr;
                    else
                        uniqueString = baseString + incStr;
                }
                else
                    uniqueString = baseString;

                // An ILookup returns an empty sequence for a missing key, so no existence check is
                // needed.
                object[] testObject = existsNames[uniqueString].ToArray();
                if (testObject.Length == 0)
                    break;
                if (excludeObj != null && testObject[0] == excludeObj && testObject.Length == 1)
                    break;
                ++number;
                noEmptySuffix = true;
            }
            return uniqueString;
        }


    public static bool IsASCII(this string s)
    {
        if (s == null) return true;
        return (Encoding.UTF8.GetByteCount(s) == s.Length);
    }
}
}

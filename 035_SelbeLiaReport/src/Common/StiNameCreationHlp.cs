/*
 * Builds a name for a new report item that does not collide with existing components, data
 * sources, their columns, variables, business objects, or the word "Time" in any casing.
 * CorrectName can first remove spaces, capitalizing the letter after each one, and pass the name
 * through StiNameValidator. It then tries increasing numeric suffixes until IsExistName reports a
 * free candidate. Finally it adds an underscore prefix if StiNameCreation.IsValidName rejects the
 * result.
 */
using System;
using System.Linq;
using System.Text;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common
{
    public static class StiNameCreationHlp
    {
        /// <summary>
        /// addOne decides whether the bare baseName is ever tried. Example: with "Text" and "Text2"
        /// taken and addOne false, the loop checks "Text", then "Text2", then "Text3", and returns
        /// "Text3". With addOne true it starts at "Text1".
        /// </summary>
        public static string CorrectName(StiReport report, string baseName, bool addOne, bool removeIncorrectSymbols)
        {
            // Заменяется пробел с большой буквой на следующее
            baseName = RemoveSpacesFromName(baseName, removeIncorrectSymbols);

            // Collected once, before the loop, so every candidate is checked against the same
            // component list.
            StiComponentsCollection components = report.GetComponents();

            int i = 1;
            string nameForCheck;
            string newName;

            // The loop ends only when a free candidate is found; the counter has no upper bound.
            while (true)
            {
                nameForCheck = baseName + i;

                string checked_ = addOne || i != 1 ? nameForCheck : baseName;
                if (!IsExistName(report, components, checked_))
                    break;

                i++;
            }

            // With addOne false, breaking at i == 1 means the bare baseName was free; in every
            // other case nameForCheck holds the free suffixed candidate.
            newName = addOne == false && i == 1
                    ? baseName
                    : nameForCheck;

            // Falls back to an underscore prefix when StiNameCreation.IsValidName rejects the
            // chosen name.
            if (!StiNameCreation.IsValidName(report, newName))
                return "_" + newName;

            return newName;
        }

        /// <summary>
        /// Проверяет название компоненты на уникальность
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="components">Список существующих компонент</param>
        private static bool IsExistName(StiReport report, StiComponentsCollection components, string name)
        {
            #region Проверка на дубликат в компонентах

            // Names are compared with ==, which is ordinal and case-sensitive, unlike the "Time"
            // check further down.
            foreach (StiComponent comp in components.OfType<StiComponent>())
            {
                if (name == comp.Name)
                {
                    return true;
                }
            }

            #endregion

            #region Проверка на дубликат в источниках данных и колонках

            foreach (StiDataSource ds in report.Dictionary.DataSources.OfType<StiDataSource>())
            {
                if (name == ds.Name)
                {
                    return true;
                }

                // A column name counts as taken across all data sources, not only within its own
                // source.
                foreach (StiDataColumn dc in ds.Columns.OfType<StiDataColumn>())
                {
                    if (name == dc.Name)
                    {
                        return true;
                    }
                }
            }

            #endregion

            #region Проверка на дубликат в переменных

            foreach (StiVariable var in report.Dictionary.Variables.OfType<StiVariable>())
            {
                if (name == var.Name)
                {
                    return true;
                }
            }

            #endregion

            #region Проверка на дубликат в бизнесс-объектах

            foreach (StiBusinessObject bo in report.Dictionary.BusinessObjects.OfType<StiBusinessObject>())
            {
                if (name == bo.Name)
                {
                    return true;
                }
            }

            #endregion

            // Rejects "Time" in any casing. For baseName "Time" with addOne false, the loop checks
            // "Time", then "Time2", and returns "Time2" if that is free.
            if (string.Equals(name, "Time", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Убирает пробелы с имени, заменяя его на следующую букву
        /// </summary>
        private static string RemoveSpacesFromName(string baseName, bool removeIncorrectSymbols)
        {
            // When false, the name is returned unchanged and also skips StiNameValidator.
            if (!removeIncorrectSymbols)
            {
                return baseName;
            }

            StringBuilder result = new StringBuilder(baseName);

            // symbolIndex points into result, which shrinks with each removed space, while i walks
            // the original string. Example: "total sum" loses the space at index 5 and becomes
            // "totalSum". "a  b" becomes "aB", because the first removal leaves a space at that
            // index, which is not capitalized.
            int symbolIndex = 0;
            int length = baseName.Length;

            for (int i = 0; i < length; i++)
            {
                if (baseName[i] == ' ')
                {
                    result.Remove(symbolIndex, 1);

                    // The bounds check covers a trailing space, after which no character follows
                    // to capitalize.
                    if (symbolIndex < result.Length
                        && char.IsLetter(result[symbolIndex]))
                    {
                        result[symbolIndex] = char.ToUpper(result[symbolIndex]);
                    }
                }
                else
                {
                    symbolIndex++;
                }
            }

            baseName = result.ToString();

            // The space-free name is passed through StiNameValidator.CorrectName, and its result
            // is used as the base name.
            return StiNameValidator.CorrectName(baseName);
        }
    }
}

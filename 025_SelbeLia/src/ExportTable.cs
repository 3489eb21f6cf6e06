/*
 * Plain data classes describe one exported sheet: a name, an optional merged header text, column
 * headers with widths, and rows whose cells carry a value plus background, foreground and font
 * strings, with a delimiter for the .csv form. The DefaultValue attributes only tell designers and
 * serializers which value counts as the default; they assign nothing, so every property starts at
 * its type's default except Cell.Font, which the constructor sets.
 */
using System.ComponentModel;

namespace SelbeLia
{
    /// <summary>
    /// Adds no members of its own; it is a named list of strings.
    /// </summary>
    public class ShablonsCollection : System.Collections.Generic.List<string>
    {

    }

    public class ExportTable
    {
        /// <summary>
        /// Название листа в таблице Excel
        /// </summary>
        [System.ComponentModel.DefaultValue("Содержимое")]
        public string Name { get; set; }

        /// <summary>
        /// Объединенные столбцы
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string MainHeader { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public Header[] Headers { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public Row[] Rows { get; set; }

        /// <summary>
        /// Разделитель для .csv файлов.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public char Delimiter { get; set; }
    }

    public class Header
    {
        [System.ComponentModel.DefaultValue(null)]
        public string Value { get; set; }

        /// <summary>
        /// Ширина столбца
        /// </summary>
        [System.ComponentModel.DefaultValue(100)]
        public double Width { get; set; }
    }

    public class Row
    {
        [System.ComponentModel.DefaultValue(null)]
        public Cell[] Cells { get; set; }
    }
    /// <summary>
    /// Ячейка.
    /// </summary>
    public class Cell
    {
        /// <summary>
        /// Фон ячейки.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string Background { get; set; }
        /// <summary>
        /// Цвет шрифта.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string Foreground { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public string Value { get; set; }
        /// <summary>
        /// Параметры шрифта.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string Font { get; set; }
        public Cell()
        {
            // Assigns the empty string that the DefaultValue attribute on Font declares, so a new
            // cell already holds the declared default.
            this.Font = "";
        }
    }
}

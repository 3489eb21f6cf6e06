/*
 * Holds a size snapshot of one table: a fixed maximum given at construction, plus used size, row
 * count and rows to clear set later. SetNewTableInfo stores size and rows and derives the fill
 * fraction and the size of one row. These derived values stay as they are until the next call. The
 * ForDisplay properties format the hidden raw values with two decimals.
 */
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Archive.Common;

namespace SelbeLia.Archive.Events.Statistics
{
    /// <summary>
    /// Статистика по размеру таблицы
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class TableStatistic
    {
        private readonly double _maxSpaceUsed;

        private double _spaceUsedMB;
        private long _rows;
        private double _overhead;
        private double _oneRowSpace;

        /// <summary>
        /// Stays 0 until SetRowsToClearCount is called.
        /// </summary>
        private long _rowsToClear = 0;

        public TableStatistic(double maxSpaceUsed)
        {
            _maxSpaceUsed = maxSpaceUsed;
        }

        public void SetNewTableInfo(TableInfo tableInfo)
        {
            _spaceUsedMB = tableInfo.SpaceUsedMB;
            _rows = tableInfo.Rows;

            // Example: 50 MB used of a 100 MB maximum gives 0.5, which OverheadForDisplay shows as
            // 50.00; with 1000 rows the next line gives 0.05 MB per row.
            _overhead = SpaceUsedMB / _maxSpaceUsed;
            _oneRowSpace = SpaceUsedMB / Rows;
        }

        public void SetRowsToClearCount(long rowsToClear)
        {
            _rowsToClear = rowsToClear;
        }

        /// <summary>
        /// Максимальный размер выделения под таблицу (МБ)
        /// </summary>
        [DisplayName("Максимальный размер (МБ)")]
        public double MaxSpaceUsed => _maxSpaceUsed;

        /// <summary>
        /// Размер занимаемый таблицей (МБ)
        /// </summary>
        [Browsable(false)]
        public double SpaceUsedMB => _spaceUsedMB;

        [DisplayName("Размер (МБ)")]
        public string SpaceUsedMBForDisplay => SpaceUsedMB.ToString("f2");

        /// <summary>
        /// Количество строк в таблице
        /// </summary>
        [DisplayName("Количество записей")]
        public long Rows => _rows;

        /// <summary>
        /// Заполненность таблицы
        /// </summary>
        [Browsable(false)]
        public double Overhead => _overhead;

        [DisplayName("Заполненность, %")]
        public string OverheadForDisplay => (Overhead * 100).ToString("f2");

        /// <summary>
        /// Место занимаемое одной строкой
        /// </summary>
        [Browsable(false)]
        public double OneRowSpace => _oneRowSpace;

        /// <summary>
        /// Converts MB to bytes by multiplying by 1024 * 1024, so 0.05 MB per row shows as
        /// 52428.80.
        /// </summary>
        [DisplayName("Размер одной записи (байт)")]
        public string OneRowSpaceForDisplay => (OneRowSpace * 1024 * 1024).ToString("f2");

        /// <summary>
        /// Количество строк, которое нужно будет очистить
        /// </summary>
        [DisplayName("Количество записей, которые нужно удалить")]
        public long RowsToClear => _rowsToClear;

        public override string ToString()
        {
            return string.Empty;
        }
    }
}

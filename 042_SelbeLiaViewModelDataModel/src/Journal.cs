using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Журнал событий: элемент со стилями строк; стили переносятся в параметры RowStyle,
    /// SelectedRowStyle и HeaderRowStyle.
    /// </summary>
    public class Journal : Element
    {
        public Row RowStyle;

        public Row SelectedRowStyle;

        public Row HeaderRowStyle;

        public Filter[] Conditions;

        public Parameter[] TableColumns;

        public Parameter[] LegendColumns;

        public Journal(UID parent)
            : base(parent)
        {
        }

        public Journal()
        {
        }
    }

    /// <summary>
    /// Таблица данных; строится как журнал.
    /// </summary>
    public class DataTable : Journal
    {
        public DataTable(UID parent)
            : base(parent)
        {
        }

        public DataTable()
        {
        }
    }

    /// <summary>
    /// Стиль строки журнала: параметры строки (RowParameter).
    /// </summary>
    public class Row : BaseIDElement
    {
        public Parameter[] Parameters;

        public Row(UID parent)
            : base(parent)
        {
        }

        public Row()
        {
        }
    }

    /// <summary>
    /// Фильтр журнала: условие отбора записей.
    /// </summary>
    public class Filter
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public bool CanDisable;

        [XmlAttribute]
        public bool Enabled;

        public string Condition;
    }
}

/*
 * Builds the DataTable for a ScadaArchiveSource with one column per source column, typed from each
 * column's Type. When loadData is set, it fills the table with ten identical placeholder rows.
 * Each cell of a connect column holds that column's initial value, and each other cell holds the
 * default for its type.
 */
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Sources;
using Stimulsoft.Report.Dictionary;
using System;
using System.Data;
using Stimulsoft.Report.DataAdapterService;


namespace SelbeLia.Report.Common.Adapters
{
    public class ScadaArchiveAdapter : ScadaAdapterBase
    {
        public override Type GetDataSourceType()
        {
            return typeof(ScadaArchiveSource);
        }

        public override void ConnectDataSourceToData(StiDictionary dictionary, StiDataSource dataSource, bool loadData)
        {
            var dataTable = new DataTable();
            // The cast throws InvalidCastException if the source passed in is not a
            // ScadaSourceBase.
            var scadaSource = (ScadaSourceBase)dataSource;
            foreach (StiDataColumn column in scadaSource.Columns)
            {
                // A DataTable takes no Nullable<> column: a nullable column gets its underlying type.
                dataTable.Columns.Add(column.Name, Nullable.GetUnderlyingType(column.Type) ?? column.Type);
            }
            dataSource.DataTable = dataTable;

            // With loadData false the table keeps its schema but has zero rows.
            if (loadData)
                LoadData(dataSource.DataTable.Rows, scadaSource.Columns);
        }

        private static void LoadData(DataRowCollection rows, StiDataColumnsCollection columns)
        {
            // This makes ten rows, and every row is built the same way. So all ten carry identical
            // values; with three columns, for example, the table ends with 10 rows of 3 equal
            // cells.
            for (int i = 0; i < 10; i++)
            {
                var values = new object[columns.Count];
                for (int index = 0; index < columns.Count; index++)
                {
                    var column = columns[index];
                    // A ScadaConnectColumn supplies its InitialValue, read through ReportHlp. Any
                    // other column gets ReportHlp's default for its Type.
                    values[index] = column is ScadaConnectColumn ? ((ScadaConnectColumn)column).InitialValue : ReportHlp.GetDefaultValue(columns[index].Type);
                }
                rows.Add(values);
            }
        }
    }
}

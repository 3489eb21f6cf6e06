/*
 * Builds the DataTable for a ScadaVariableSource in the same way the archive adapter does, with
 * one column per source column and nullable types unwrapped. It differs only in loading: when
 * loadData is set, the table gets exactly one placeholder row, which suits a source that holds
 * current values rather than a history.
 */
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Sources;
using Stimulsoft.Report.Dictionary;
using System;
using System.Data;
using Stimulsoft.Report.DataAdapterService;


namespace SelbeLia.Report.Common.Adapters
{
	public class ScadaVariableAdapter : ScadaAdapterBase
	{
        public override Type GetDataSourceType()
		{
		    return typeof(ScadaVariableSource);
		}

        public override void ConnectDataSourceToData(StiDictionary dictionary, StiDataSource dataSource, bool loadData)
        {
            var dataTable = new DataTable();
            // The cast throws InvalidCastException if the source is not a ScadaSourceBase.
            var scadaSource = (ScadaSourceBase) dataSource;
            foreach (StiDataColumn column in scadaSource.Columns)
            {
                // A DataTable takes no Nullable<> column: a nullable column gets its underlying type.
                dataTable.Columns.Add(column.Name, Nullable.GetUnderlyingType(column.Type) ?? column.Type);
            }
            dataSource.DataTable = dataTable;

            if(loadData)
                LoadData(dataSource.DataTable.Rows, scadaSource.Columns);
		}

        private static void LoadData(DataRowCollection rows, StiDataColumnsCollection columns)
        {
            // A single values array becomes the table's only row. A connect column takes its
            // InitialValue, and every other column takes the default for its type.
            var values = new object[columns.Count];
            for (int index = 0; index < columns.Count; index++)
            {
                var column = columns[index];
                values[index] = column is ScadaConnectColumn ? ((ScadaConnectColumn)column).InitialValue : ReportHlp.GetDefaultValue(columns[index].Type);
            }
            rows.Add(values);
        }
    }
}

/*
 * Builds an empty DataTable whose columns mirror the Scada source's column list and attaches it to
 * that source. When data is requested, it fills the table with ten rows of per-type default values
 * from ReportHlp.
 */
using System;
using SelbeLia.Report.Common.Sources;
using Stimulsoft.Report.Dictionary;
using System.Data;

namespace SelbeLia.Report.Common.Adapters
{
	public class ScadaProjectAdapter : ScadaAdapterBase
	{
		public override string ServiceName
		{
			get { return "ScadaProjectDataAdapter"; }
		}

		public override void ConnectDataSourceToData(StiDictionary dictionary, StiDataSource dataSource, bool loadData)
		{
			DataTable table = new DataTable();
			// The cast throws InvalidCastException for any data source that is not a
			// ScadaSourceBase.
			ScadaSourceBase source = (ScadaSourceBase)dataSource;

			foreach (StiDataColumn column in source.Columns)
			{
				// A DataTable takes no Nullable<> column: a nullable column gets its underlying type.
				table.Columns.Add(column.Name, Nullable.GetUnderlyingType(column.Type) ?? column.Type);
			}

			dataSource.DataTable = table;

			if (loadData)
				LoadData(dataSource.DataTable, source);
		}

		private void LoadData(DataTable table, ScadaSourceBase source)
		{
			DataRowCollection rows = table.Rows;
			StiDataColumnsCollection columns = source.Columns;

			for (int j = 0; j < 10; j++)
			{
				// The values are in the same order as the table's columns, so each one lands in
				// its matching column.
				object[] value = new object[columns.Count];
				for (int i = 0; i < columns.Count; i++)
				{
					value[i] = ReportHlp.GetDefaultValue(columns[i].Type);
				}
				rows.Add(value);
			}
		}
	}
}

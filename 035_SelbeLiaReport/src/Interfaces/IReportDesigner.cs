/*
 * Operations a designer host offers the report code: refreshing the property grid, adding
 * variables or columns for items, and rebinding a column or parameter to an item.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using Stimulsoft.Report.Dictionary;


namespace SelbeLia.Report.Interfaces
{
    public interface IReportDesigner
    {
        void RefreshPropertyGrid();
        void AddVariables(ItemInstance[] items);
        void AddColumns(ItemInstance[] items, StiDataSource source);
        void Reconnect(ItemInstance item, StiDataColumn column);
        void Reconnect(ItemInstance item, StiDataParameter parameter);
    }
}

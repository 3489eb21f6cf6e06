/*
 * Contract for a report element bound to an item: it exposes the binding's identifiers, the
 * resolved item and full path, and lets the binding be set or cleared.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Report.Interfaces
{
    public interface IConnectedToScada
    {
        ItemInstance Item { get; }
        int ConnectionInternalID { get; }
        string ConnectionID { get; }
        string ConnectionName { get; }
        string ConnectionPath { get; }
        string ConnectionFullPath { get; }
        void Connect(ItemInstance item);
        void Disconnect();
    }
}

/*
 * Carries one item through a raw history read: HistoryReadRawCommand sends its id and
 * ContinuationPoint, then fills in StatusCode, a new ContinuationPoint and Values from the reply.
 */
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.RT.Services.ControllerManager;

namespace SelbeLia.Controllers.RT.Commands
{
    public class ArchiveItemData
    {
        public ItemSubscribtionEntry Entry;
        public byte[] ContinuationPoint = new byte[8];
        public uint StatusCode;
        public ArchiveValue[] Values;

        public ArchiveItemData(ItemSubscribtionEntry entry)
        {
            Entry = entry;
        }
    }
}

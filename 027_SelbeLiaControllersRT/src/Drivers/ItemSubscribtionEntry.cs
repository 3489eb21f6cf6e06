/*
 * Holds one item subscription: its item definition, data type, subscription id and hash, plus the
 * receivers of its values. ToString shows the definition with the id and hash.
 */
using System.Collections.Generic;
using SelbeLia.Controllers.Services.ConfigurationService;
using TranslatorST;

namespace SelbeLia.Controllers.RT.Drivers
{
    public class ItemSubscribtionEntry
    {
        public IType DataType;
        public SubscribeItemDef ItemDef;
        public int ItemSubscribtionId;
        public int Hash;
        public List<ISubscribeValueReceiver> Receivers = new List<ISubscribeValueReceiver>();
        public override string ToString()
        {
            return $"{ItemDef}:[ItemSubscribtionId={ItemSubscribtionId} Hash={Hash}]";
        }
    }
}

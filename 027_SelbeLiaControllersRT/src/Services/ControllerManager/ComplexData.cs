using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    /// <summary>
    /// One value of a subscribed item: read from the controller (with the subscription entry it
    /// came for) or queued to be written to it.
    /// </summary>
    public class ComplexData
    {
        public SubscribeItemDef ItemDef;
        public object Value;
        public bool IsBlocked;
        public bool NeedConvertValue;
        public ComplexDataWriteOp WriteOp = ComplexDataWriteOp.move;
        public ItemSubscribtionEntry SubscribtionEntry;

        public ComplexData(SubscribeItemDef itemDef, object value, bool isBlocked, bool needConvertValue)
        {
            ItemDef = itemDef;
            Value = value;
            IsBlocked = isBlocked;
            NeedConvertValue = needConvertValue;
        }

        public override string ToString()
        {
            return $"{ItemDef}={Value}{(IsBlocked ? "*" : "")}";
        }
    }
}

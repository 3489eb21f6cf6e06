/*
 * Contract for objects that get subscribed values for a session, each with its item definition and
 * a blocked flag, and expose a formatted value.
 */
using ConfigurationService = SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT.Drivers
{
    public interface ISubscribeValueReceiver
    {
        void OnValueReceived(ControllerSession session, ConfigurationService.SubscribeItemDef itemDef, object value, bool blocked);

        string FormattedValue { get; }
    }
}

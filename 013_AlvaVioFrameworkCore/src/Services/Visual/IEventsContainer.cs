/*
 * Gives access to a VirtualItemInstance through GetInstanceEvents.
 */
namespace AlvaVio.Framework.Core.Services.Visual
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    public interface IEventsContainer
    {
        VirtualItemInstance GetInstanceEvents();
    }
}

/*
 * Receiver contract for a QuickEvent, called with its typed source and typed argument.
 */
namespace AlvaVio.Library
{
    public interface IQuickEventHandler<SourceType, ArgType>
    {
        void OnQuickEvent(SourceType source, QuickEvent<SourceType, ArgType> qEvent, ArgType arg);
    }
}

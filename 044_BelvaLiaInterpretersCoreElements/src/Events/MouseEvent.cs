/*
 * Abstract, memberless base that groups the mouse event types under EventBase.
 */
namespace BelvaLia.Interpreters.Core.Elements.Events
{
    public abstract class MouseEvent : EventBase
    {
    }
}

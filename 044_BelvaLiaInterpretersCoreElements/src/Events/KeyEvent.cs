/*
 * Abstract base shared by the key down and key press events.
 */
namespace BelvaLia.Interpreters.Core.Elements.Events
{
    public abstract class KeyEvent : EventBase 
    {
    }
}

/*
 * Exposes an action's Priority, whose explicit values run from No at zero up to HighHigh at five.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public interface IPriorityAction
    {
        Priority Priority { get; }
    }

    public enum Priority
    {
        No = 0,
        Low = 1,
        Middle = 2,
        Normal = 3,
        High = 4,
        HighHigh = 5,
    }
}

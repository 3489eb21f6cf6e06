/*
 * Two-valued state, Set or UnSet; by default numbering Set is zero and UnSet is one.
 */
using BelvaLia.Interpreters.Core.Elements.Connection;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public enum ConditionState
    {
        Set,
        UnSet,
    }
}

/*
 * A condition that holds connections and a settable list of nested child conditions.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Themes
{
    public interface ICondition : IConnectionHolder
    {
        IList<ICondition> Conditions { get; set; }
    }
}

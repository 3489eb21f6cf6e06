/*
 * Exposes a settable list of complex parameters for the holder.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements
{
    public interface IParametersHolder
    {
        IList<ComplexParameter> Parameters { get; set; }
    }
}

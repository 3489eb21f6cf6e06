using System.ComponentModel.DataAnnotations;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Resources.Localization;

namespace SelbeLia.Types
{
    /// <summary>
    /// Тип фронта для P и Trig модификаторов.
    /// </summary>
    public enum EdgeTypes
    {
        /// <summary>
        /// NONE is 0, the default value when no edge is set.
        /// </summary>
        NONE,
        R_EDGE,
        F_EDGE
    }
}

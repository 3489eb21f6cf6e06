/*
 * Flag set marking which of width, height, X and Y are automatic; Default is zero, meaning none
 * are.
 */
using System;

namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    [Flags]
    public enum SizeBounds
    {
        Default,
        AutoWidth = 1 << 0,
        AutoHeight = 1 << 1,
        AutoCoordX = 1 << 2,
        AutoCoordY = 1 << 3,

        AutoCoord = AutoCoordX | AutoCoordY,
        AutoSize = AutoWidth | AutoHeight,
        /// <summary>
        /// Auto combines all four bits, so its value is 1 + 2 + 4 + 8 = 15.
        /// </summary>
        Auto=AutoSize|AutoCoord,
    }
}

/*
 * Declares DrawLine as an ISVGCommand with no members beyond an empty constructor.
 */
using BelvaLia.Interpreters.Core.Elements;

namespace BelvaLia.Interpreters.Core.Elements
{
    public class DrawLine : ISVGCommand
    {
        public DrawLine() { }
    }
}

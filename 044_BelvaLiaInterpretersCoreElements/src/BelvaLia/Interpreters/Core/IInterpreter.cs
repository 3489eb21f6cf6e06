/*
 * A named processor run over a RootNode tree; the long-operation argument is optional and defaults
 * to null.
 */
using BelvaLia.Interpreters.Core.Elements;
using AlvaVio.Framework.Core.Services.Project.LongOperations;

namespace BelvaLia.Interpreters.Core
{
    public interface IInterpreter
    {
        string Name { get; }
        void Process(RootNode root, ILongOperation longOperation = null);
    }
}

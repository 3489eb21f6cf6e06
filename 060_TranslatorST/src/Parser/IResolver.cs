/*
 * Looks up names outside the current unit. Resolve and FindGlobal also return the identifier of
 * the owning POU through an out parameter. The resolver also reports the current namespace path
 * and turns a ParserError into a CompileError.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Messages;
using TranslatorST.Errors;

namespace TranslatorST.Parser
{
    public interface IResolver
    {
        object Resolve(object namespaceID, string pou, bool isNamespace, out object pouID);
        object FindGlobal(string name, out object pouID);
        List<string> GetCurrentNameSpace();
        CompileError GetCompileError(ParserError error);
    }
}

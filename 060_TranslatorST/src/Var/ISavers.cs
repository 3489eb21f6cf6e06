/*
 * Factory for the translators that declare and store variables. It covers plain, located and edge
 * variables with a retain mode, function-block outputs, and parameter proxies.
 */
using TranslatorST.FunctionBlocks;
using TranslatorST.SFC;

namespace TranslatorST.Var
{
    public interface ISavers
    {
        IVarTranslator GetSaver(IVar var, RetainEnum retainEnum);
        IVarTranslator GetLocatedSaver(LocatedVar var, RetainEnum retainEnum);
        IVarTranslator GetEdgeSaver(IVar var, EdgeVar.EdgeEnum edgeEnum, RetainEnum retainEnum);
        IVarTranslator GetOutputVarSaver(VarOfFunctionBlock var);

        IVarTranslator GetParameterVarProxyTranslator(ParameterVarProxy parameterVarProxy);
    }
}

/*
 * Identifier kinds used by the code generator: the program, each variable section, types, the
 * project, the application instance and POU parameters. Each has a fixed numeric value.
 */
namespace TranslatorST.CodeGenerator
{
    public enum TranslatorIdentType
    {
        Program = 0,
        Var = 1,
        VarInput = 2,
        VarOutput = 3,
        VarInOut = 4,
        VarTemp = 5,
        VarExternal = 6,
        VarGlobal = 7,
        Type = 8,
        Project = 9,
        ApplicationInstance = 10,
        POUParameterNode = 11,
        POUParameter = 12
    }
}

/*
 * A function as a declaration: its name, translated name, return type, parameter list, printer and
 * ParamValueOnError value. The Check methods return invocation info for named-parameter calls and
 * for positional calls given as a list of types. The Create methods build the matching invocation
 * expression with the return type supplied by the caller.
 */
using System.Collections.Generic;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    public interface IFunction: IDeclaration
    {
        string Name { get; }
        IFucntionPrinter FunctionPrinter { get; }
        string TranslatedName { get; }
        DataType ReturnedType { get; }
        List<IVar> Params { get; }
        int ParamValueOnError { get; }
        IExpression CreateFormalFunctionInvocation(List<IParameter> assigments, List<IParameter> specialCase, IType returnType);
        IExpression CreateInformalFunctionInvocation(List<IExpression> parameters, IType returnType);
        FunctionInvocationInfo  CheckFormalFunctionInvocation(List<IParameter> parameters);
        FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes);
    }
}

/*
 * One parameter of an invocation: its bound variable and name, and its expression type. There are
 * two CheckOp forms that return an Exception instead of throwing one, and the first also reports a
 * weight. SetParameter binds it from candidate variables.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Expression;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    public interface IParameter
    {
        IVar Parameter { get; }
        string VarName { get; }
        IType CheckExpressionType();

        Exception CheckOp(List<IVar> parameters, string pouName, out int weight);
        Exception CheckOp(ParameterManager paramsManager, string pouName);
        IParameterTranslator ParameterTranslator { get; }
        void SetParameter(IEnumerable<IVar> @params);
    }
}

/*
 * Stands in for a formal function call until it is type-checked. CheckOp resolves the call against
 * the function, binds each parameter, and caches the concrete invocation. Later checks and the
 * translator both delegate to that cached invocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.StandartFunction;

namespace TranslatorST.Expression
{
    [Serializable]
    internal class FormalFunctionInvocationProxy : IExpression
    {
        private IExpression                         _formalFunctionInvocation;
        private readonly IFunction                  _function;
        private readonly List<IParameter>           _parameters;

        public FormalFunctionInvocationProxy(IFunction function, List<IParameter> parameters)
        {
            _function   = function;
            _parameters = parameters;
        }

        public IType CheckOp()
        {
            if (_formalFunctionInvocation != null)
                return _formalFunctionInvocation.CheckOp();

            // A failed resolution throws its own exception as is. On success, each parameter is
            // bound to the resolved function's parameters, and the parameters in SpecialCase are
            // passed separately from the rest when the invocation is created.
            var info = _function.CheckFormalFunctionInvocation(_parameters);

            if (info.Exception != null)
                throw info.Exception;

            foreach (var parameter in _parameters)
                parameter.SetParameter(info.Function.Params);

            _formalFunctionInvocation = info.Function.CreateFormalFunctionInvocation(_parameters.Except(info.SpecialCase).ToList(), info.SpecialCase, info.ReturnedType);

            return info.ReturnedType;
        }

        public IExpressionTranslator ExpressionTranslator
        {
            get
            {
                // Forces resolution first, so asking for the translator can throw the same errors
                // as CheckOp.
                if (_formalFunctionInvocation == null)
                    CheckOp();
                return _formalFunctionInvocation.ExpressionTranslator;
            }
        }

        public override string ToString()
        {
            // Prints the function followed by its comma-separated parameters in parentheses, for
            // example F(a,b).
            return _function + "(" + _parameters.Aggregate("", (res, paramAssigment) => res == "" ? paramAssigment.ToString() : res + "," + paramAssigment) + ")";
        }
    }
}

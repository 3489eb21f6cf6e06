/*
 * Defers resolving a call with positional arguments until type checking. CheckOp asks the function
 * to check the argument types and throws any error it reports. It then caches the invocation built
 * by the function that the check returns, which may differ from the one given to the constructor.
 * Later CheckOp calls and the ExpressionTranslator getter reuse that cache, and the getter runs
 * CheckOp itself if it has not run yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Expression
{
    [Serializable]
    internal class InformalFunctionInvocationProxy : IExpression
    {
        private IExpression _informalFunctionInvocation;
        private readonly IFunction _function;
        private readonly List<IExpression> _parameters;

        public InformalFunctionInvocationProxy(IFunction function, List<IExpression> parameters)
        {
            _function = function;
            _parameters = parameters;
        }

        public IType CheckOp()
        {
            if (_informalFunctionInvocation != null)
                return _informalFunctionInvocation.CheckOp();
            // Each argument is type-checked here, in order. The function's check then works from
            // this list of types.
            var checkInformalFunctionInvocation =
                _function.CheckInformalFunctionInvocation(_parameters.ConvertAll(p => p.CheckOp()));
            if (checkInformalFunctionInvocation.Exception != null)
                throw checkInformalFunctionInvocation.Exception;
            _informalFunctionInvocation = checkInformalFunctionInvocation.Function.
                CreateInformalFunctionInvocation(_parameters, checkInformalFunctionInvocation.ReturnedType);
            return checkInformalFunctionInvocation.ReturnedType;
        }

        public IExpressionTranslator ExpressionTranslator
        {
            get
            {
                if (_informalFunctionInvocation == null)
                    CheckOp();
                return _informalFunctionInvocation.ExpressionTranslator;
            }
        }

        public override string ToString()
        {
            // Prints the function text followed by the arguments joined by commas in parentheses.
            // For example, arguments a and b give "(a,b)" after the name, and no arguments give
            // "()".
            return $"{_function}(" + _parameters.Aggregate("", (res, expression) => res == "" ? expression.ToString() : res + "," + expression) + ")";
        }
    }
}

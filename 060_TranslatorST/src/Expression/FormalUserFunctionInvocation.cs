/*
 * Holds a user function together with its parameter list. CheckOp reports only the function's
 * declared return type and checks no parameters, and the translator is obtained from the
 * translation settings.
 */
using System;
using System.Collections.Generic;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Expression
{
    [Serializable]
    public class FormalUserFunctionInvocation : IExpression
    {
        /// <summary>
        /// EN and ENO are not set by the constructor; they stay null unless assigned afterwards.
        /// </summary>
        public InputParameter EN;
        public OutputParameter ENO;

        public IFunction Function
        {
            get;
            set;
        }

        public List<IParameter> Parameters
        {
            get;
            set;
        }

        public FormalUserFunctionInvocation(IFunction function, List<IParameter> parameters)
        {
            this.Function   = function;
            this.Parameters = parameters;
        }

        public virtual IType CheckOp()
        {
            return Function.ReturnedType;
        }

        public IExpressionTranslator ExpressionTranslator => Settings.GetTranslationSettings.ExpressionTranslators.GetFormalUserFunctionInvocationTranslator(this);
    }
}

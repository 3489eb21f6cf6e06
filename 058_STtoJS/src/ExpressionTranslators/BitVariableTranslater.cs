/*
 * Reads and writes single bits of an integer variable through JavaScript helpers. Reading emits
 * StandartFunctions.GetBit(base,n). Writing becomes an assignment to the whole base variable,
 * whose value is a SelfModification expression rendered as StandartFunctions.SetBit(base,n,value).
 * The base variable's own translator therefore decides how the store is written.
 */
using System;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace STtoJS.ExpressionTranslators
{
    public class BitVariableTranslater : IVariableTranslator
    {
        private readonly BitVariable BitVariable;

        public BitVariableTranslater(BitVariable bitVariable)
        {
            this.BitVariable = bitVariable;
        }

        public string Translate()
        {
            return GetValue();
        }

        public string Assign(IExpression expression)
        {
            // The bit write is sent through the base variable's Assign, so any casting or property
            // syntax used for that variable also applies here.
            return BitVariable.Variable.VariableTranslator.Assign(new SelfModification(BitVariable, expression));
        }

        public string AsTarget()
        {
            // A bit access has no target form, so callers that need one get NotSupportedException.
            throw new NotSupportedException();
        }

        private string GetValue()
        {
            return "StandartFunctions.GetBit(" + BitVariable.Variable.VariableTranslator.Translate() + "," + BitVariable.Nbit + ")";
        }

        /// <summary>
        /// An expression object built only for Assign. It reports the base variable's type and
        /// renders the read-modify-write call.
        /// </summary>
        private class SelfModification : IExpression, IExpressionTranslator
        {
            private readonly BitVariable BitVariable;
            private readonly IExpression Value;

            public SelfModification(BitVariable bitVariable, IExpression value)
            {
                this.BitVariable = bitVariable;
                this.Value = value;
            }

            #region IExpression Members

            public TranslatorST.Expression.IExpressionTranslator ExpressionTranslator { get { return this; } }

            public TranslatorST.IType CheckOp()
            {
                // Reporting the whole variable's type, not BOOL, lets the base translator cast the
                // SetBit result as a full value.
                return ((IExpression)BitVariable.Variable).CheckOp();
            }
            #endregion

            #region IExpressionTranslator Members

            string TranslatorST.Expression.IExpressionTranslator.Translate()
            {
                return "StandartFunctions.SetBit(" + BitVariable.Variable.VariableTranslator.Translate() + "," + BitVariable.Nbit + "," + Value.ExpressionTranslator.Translate() + ")";
            }
            #endregion
        }
    }
}

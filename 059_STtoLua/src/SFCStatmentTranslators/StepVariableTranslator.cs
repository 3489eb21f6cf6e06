/*
 * Translates reads and writes of a step's variables. The field T becomes a call to the step's GetT
 * method, and any other field becomes plain field access such as self.S1.X. Assignment reuses the
 * simple assignment translator, and AsTarget throws NotSupportedException.
 */
using TranslatorST.Expression;
using TranslatorST.SFC;
using TranslatorST.Variables;

namespace STtoLua.SFCStatmentTranslators
{
    public class StepVariableTranslator : IVariableTranslator
    {
        private StepVariable StepVariable { get; }

        public StepVariableTranslator(StepVariable stepVariable)
        {
            StepVariable = stepVariable;
        }

        public string Translate()
        {
            return StepTranslator.TranslateName(StepVariable.Step) + (StepVariable.Field == "T" ? ":GetT()" : "." + StepVariable.Field);
        }

        public string Assign(IExpression expression)
        {
            return STtoLua.StatementTranslators.AssigmentTranslator.SimpleAssign(Translate(), expression.ExpressionTranslator.Translate());
        }

        public string AsTarget()
        {
            throw new System.NotSupportedException();
        }
    }
}

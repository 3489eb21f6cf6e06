/*
 * Translates access to a field of a structure variable by appending the transliterated field name
 * to the translation of the containing variable.
 */
using STtoLua.StatementTranslators;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace STtoLua.ExpressionTranslators
{
    public class StructureVariableTlanslator: IVariableTranslator, IExpressionTranslator
    {
        private readonly StructureVariable _structureVariable;

        public StructureVariableTlanslator(StructureVariable structureVariable)
        {
            _structureVariable = structureVariable;
        }

        public string Translate()
        {
            return _structureVariable.Variable.VariableTranslator.Translate() + "." + Transliter.Translite(_structureVariable.Field);
        }

        public string Assign(IExpression expression)
        {
            // The value is cast to the field's type before assignment.
            return AssigmentTranslator.SimpleAssign(_structureVariable, _structureVariable.CheckOp().TypePrinter.CastExpression(expression));
        }

        public string AsTarget()
        {
            // Uses the container's target form, so nested fields chain into a path such as a.b.c.
            return _structureVariable.Variable.VariableTranslator.AsTarget() + "." + Transliter.Translite(_structureVariable.Field);

        }
    }
}

/*
 * Translates access to a field of a structure variable as dot notation on the translated parent
 * variable, with the field name transliterated, e.g. parent s and field x give s.x. The read,
 * write and target forms all follow this pattern.
 */
using TranslatorST.Expression;
using TranslatorST.Var;
using TranslatorST.Variables;
using STtoJS.StatementTranslators;
using AlvaVio.Library.LanguageService;


namespace STtoJS.ExpressionTranslators
{
    public class StructureVariableTlanslator : IVariableTranslator, IExpressionTranslator
    {
        private readonly StructureVariable _structureVariable;
        public StructureVariableTlanslator(StructureVariable structureVariable)
        {
            _structureVariable = structureVariable;
        }

        public string Translate()
        {
            
            return ((IExpressionTranslator)_structureVariable.Variable.VariableTranslator).Translate() + "." + Transliter.Translite(_structureVariable.Field);
        }

        public string Assign(IExpression expression)
        {
            // The right-hand side is first cast by the structure variable's own type printer, so
            // the stored value matches that variable's type.
            return AssigmentTranslator.SimpleAssign(_structureVariable, _structureVariable.CheckOp().TypePrinter.CastExpression(expression));
        }

        public string AsTarget()
        {
            return _structureVariable.Variable.VariableTranslator.AsTarget() + "." + Transliter.Translite(_structureVariable.Field);
        }

    }
}

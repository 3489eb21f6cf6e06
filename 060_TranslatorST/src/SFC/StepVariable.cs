/*
 * Represents a field access on a step, such as S1.X or S1.T. Its type and whether it can be
 * assigned depend on the field name, which is matched without regard to case. Translation goes
 * through the step variable translator from the translation settings.
 */
using System;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace TranslatorST.SFC
{
    [Serializable]
    public class StepVariable : IVariable
    {
        public readonly Step Step;
        public readonly string Field;

        public StepVariable(Step step, string field)
        {
            Step = step;
            Field = field;
        }

        public IExpressionTranslator ExpressionTranslator => VariableTranslator;
        public IType CheckOp()
        {
            // For example, field "x" becomes "X" and types as BOOL, and "t" types as TIME. Any
            // other name, such as "Y", raises IllegalFieldOfStep.
            switch (Field.ToUpper())
            {
                case "X": return DataTypes.ElementaryType.BOOL;
                case "T": return DataTypes.ElementaryType.TIME;
                case "SETACTIVATE": return DataTypes.ElementaryType.BOOL;
                case "SETDEACTIVATE": return DataTypes.ElementaryType.BOOL;
            }
            throw new SemanticErrorMessage(null, null, "ST.SemanticError.SFC.IllegalFieldOfStep", Field, Step.Name);
        }

        public Value Value
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public IVariableTranslator VariableTranslator => Settings.GetTranslationSettings.SFCStatementTranslators.GetStepVariableTranslator(this);
        public bool Updatable()
        {
            // Only SETACTIVATE and SETDEACTIVATE can be assigned; X and T are read-only.
            switch (Field.ToUpper())
            {
                case "SETACTIVATE": return true;
                case "SETDEACTIVATE": return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Step.ToString includes the region, giving text like "region : STEP S1.X".
            return $"{Step}.{Field}";
        }
    }
}

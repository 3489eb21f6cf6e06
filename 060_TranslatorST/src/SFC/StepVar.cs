/*
 * Stands in the variable scope for a step name, so name lookups find the step. It reports
 * StepType, is never updatable, and takes its name from the step. Most other members throw
 * NotSupportedException. Code that tries to read, declare or translate a step name as an ordinary
 * variable therefore fails there.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Var;

namespace TranslatorST.SFC
{
    [Serializable]
    public class StepVar : IVar
    {
        public Step Step;
        
        public IExpressionTranslator ExpressionTranslator => throw new NotSupportedException();

        public IType CheckOp()
        {
            return StepType.Instance;
        }

        public Value Value { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public Variables.IVariableTranslator VariableTranslator { get => throw new NotSupportedException(); }

        /// <summary>
        /// Always false, so a step name can't be the target of an assignment.
        /// </summary>
        public bool Updatable() => false;

        /// <summary>
        /// Does nothing, so checking an expression that only names a step does not fail here.
        /// </summary>
        public void CheckDeclare()
        {

        }

        public string Declare()
        {
            throw new NotSupportedException();
        }

        public object Tag { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Name => Step.Name;
        public IVarTranslator VarTranslator { get => throw new NotSupportedException(); }
        public AccessEnum Access { get => throw new NotSupportedException(); }

        public void SetAccess(AccessEnum access) => throw new NotSupportedException();
        public RetainEnum Retain { get => throw new NotSupportedException(); }
        public Value Init { get => throw new NotSupportedException(); }
        public void SetRetain(RetainEnum retainEnum) => throw new NotSupportedException();
        public IType Type => StepType.Instance;
        public bool IsOverritenValue => false;
        public string Metadata { get; set; }
    }
}

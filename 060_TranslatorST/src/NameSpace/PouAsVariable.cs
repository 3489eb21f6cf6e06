/*
 * Resolves a dotted name to a variable on first use and forwards the IExpression and IVariable
 * members, including value reads and writes, to it.
 */
using System;
using System.Linq;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Variables;
using TranslatorST.Var;
 
namespace TranslatorST.NameSpace
{
    [Serializable]
    class PouAsVariable : IVariable
    {
        private readonly PouName _pouName;
        private IVariable _variable;

        public PouAsVariable(PouName pouName)
        {
            _pouName = pouName;
        }

        private IVariable Variable => _variable ?? CreateVariable();

        private IVariable CreateVariable()
        {
            _pouName.GetPou<IVar>();
            // Unlike the other proxies, leftover names are allowed here.
            if (!(_pouName.POU is IVar))
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownVar", new[] { _pouName.ToString() });
            // Names left after the lookup become element accesses: for a.b.c where only a
            // resolves, the result is MultiElementVar(MultiElementVar(a, "b"), "c"); with none
            // left, the variable itself is used.
            return _variable = _pouName.RestNames.Aggregate((IVariable)_pouName.POU, (current, restName) => new MultiElementVar(current, restName));
        }

        IExpressionTranslator IExpression.ExpressionTranslator => Variable.ExpressionTranslator;

        IType IExpression.CheckOp() => Variable.CheckOp();

        Value IVariable.Value
        {
            get { return Variable.Value; }
            set { Variable.Value = value; }
        }

        IVariableTranslator IVariable.VariableTranslator => Variable.VariableTranslator;

        bool IVariable.Updatable() => Variable.Updatable();

        public override string ToString() => _pouName.ToString();
    }
}

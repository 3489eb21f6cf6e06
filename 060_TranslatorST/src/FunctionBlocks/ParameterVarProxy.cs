/*
 * A variable proxy whose target can be swapped after creation and which records whether it has
 * been type-checked. OutputParameter reads that flag to find which callee parameter an output
 * expression referenced.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class ParameterVarProxy : VarProxy
    {
        public override IVar Var => _var;
        private IVar _var;

        public void SetVar(IVar var)
        {
            _var = var;
        }

        public ParameterVarProxy(IVar var)
        {
            _var = var;
        }

        public override IExpressionTranslator ExpressionTranslator => VarTranslator;
        public override IVariableTranslator VariableTranslator => VarTranslator;
        /// <summary>
        /// A translator set through SetVarTranslator takes precedence over the one obtained from
        /// the translation settings.
        /// </summary>
        public override IVarTranslator VarTranslator => _varTranslator ?? Settings.GetTranslationSettings.Savers.GetParameterVarProxyTranslator(this);
        private IVarTranslator _varTranslator;

        public void SetVarTranslator(IVarTranslator varTranslator)
        {
            _varTranslator = varTranslator;
        }

        public bool IsChecked { get; private set; }

        public override IType CheckOp()
        {
            // The flag is set before delegating, so it stays true even if the base check throws.
            // Nothing here resets it.
            IsChecked = true;
            return base.CheckOp();
        }
    }
}

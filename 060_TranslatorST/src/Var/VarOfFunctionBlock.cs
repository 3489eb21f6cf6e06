/*
 * Represents a parameter reached through a function block instance: Var is the instance and
 * OutputVarName is the parameter name. CheckOp looks the name up among the block's output, then
 * in-out, then input parameters, stores the match in OutputVar and returns its type. The OutputVar
 * getter resolves on first use, so Init and IsOverritenValue come from the matched parameter.
 * Access, retain, metadata writing, CheckDeclare and Declare throw NotSupportedException.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    [Serializable]
    public class VarOfFunctionBlock : IFunctionBlockVar
    {
        private IVar _outputVar;
        public IVar Var { get; }
        protected readonly string OutputVarName;
        public IVar OutputVar
        {
            get
            {
                // Resolution is lazy and may throw the semantic error from CheckOp when the name
                // matches no parameter.
                if (_outputVar == null)
                    CheckOp();
                return _outputVar;
            }
            protected set { _outputVar = value; }
        }

        public VarOfFunctionBlock(IVar var, string name)
        {
            Var = var;
            OutputVarName = name;
        }

        IExpressionTranslator IExpression.ExpressionTranslator
        {
            get { return VarTranslator; }
        }

        /// <summary>
        /// Resolves on every call and overwrites OutputVar; when a name appears in several groups,
        /// the first in this order wins.
        /// </summary>
        public virtual IType CheckOp()
        {
            if (FunctionBlock.OutputParams.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.OutputParams[OutputVarName];
            }
            else if (FunctionBlock.InputOutputParams.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.InputOutputParams[OutputVarName];
            }
            else if (FunctionBlock.InputParams.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.InputParams[OutputVarName];
            }
            else
            {
                throw new SemanticErrorMessage(resourceName: "ST.SemanticError.IllegalOutputVarOfFBVariable", args: new[] {OutputVarName, Var.ToString()});
            }

            return OutputVar.CheckOp();
        }

        #region IVariable

        Value IVariable.Value
        {
            get { return VarTranslator.Value; }
            set { VarTranslator.Value = value; }
        }

        IVariableTranslator IVariable.VariableTranslator
        {
            get { return VarTranslator; }
        }

        bool IVariable.Updatable()
        {
            // Follows CheckOp's order: outputs are read-only, in-out and input parameters can be
            // assigned, and an unknown name gives false. For example, a name present in both
            // OutputParams and InputParams gives false.
            if (FunctionBlock.OutputParams.ContainsKey(OutputVarName))
                return false;
            if (FunctionBlock.InputOutputParams.ContainsKey(OutputVarName))
                return true;
            return FunctionBlock.InputParams.ContainsKey(OutputVarName);
        }

        #endregion

        #region IVar

        public string Name
        {
            get { return OutputVarName; }
        }

        /// <summary>
        /// The output-var saver is fetched from the settings on every access, and Value reads and
        /// writes go through it.
        /// </summary>
        public IVarTranslator VarTranslator {
            get { return Settings.GetTranslationSettings.Savers.GetOutputVarSaver(this); }
        }

        AccessEnum IVar.Access
        {
            get { throw new NotSupportedException(); }
        }

        void IVar.SetAccess(AccessEnum accessEnum)
        {
            throw new NotSupportedException();
        }

        RetainEnum IVar.Retain
        {
            get { throw new NotSupportedException(); }
        }

        Value IVar.Init
        {
            get { return OutputVar.Init; }
        }

        public FunctionBlock FunctionBlock
        {
            // A direct cast of the instance's type, so an instance that is not a function block
            // throws InvalidCastException rather than a semantic error.
            get { return (FunctionBlock) Var.CheckOp(); }
        }

        void IVar.SetRetain(RetainEnum retainEnum)
        {
            throw new NotSupportedException();
        }

        public IType Type
        {
            get { return CheckOp(); }
        }

		public bool IsOverritenValue
	    {
		    get { return OutputVar.IsOverritenValue; }
	    }

		public string Metadata
		{
			get { return null; }
			set { throw new NotSupportedException(); }
		}

		public void CheckDeclare()
        {
            throw new NotSupportedException();
        }

        public string Declare()
        {
            throw new NotSupportedException();
        }

        public object Tag { get; set; }

        #endregion

        /// <summary>
        /// With instance T1 and parameter Q this gives "T1 : Q"; without an instance it gives only
        /// the parameter name.
        /// </summary>
        public override string ToString()
        {
            if (Var == null)
                return OutputVarName;
            return Var + " : " + OutputVarName;
        }
    }
}

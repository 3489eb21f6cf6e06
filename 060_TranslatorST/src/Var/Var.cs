/*
 * Base variable model used by the parser. A variable is created through the static factories and
 * given access and retain settings. CheckDeclare then checks it once: it registers reads and
 * writes, or verifies an external against its global, and resolves the initial value. The type is
 * resolved lazily from the declaration's specification and cached. Value access, translation and
 * declaration text all go through the saver that the translation settings return for this variable
 * and its Retain, so changing Retain changes the saver used.
 */
using System;
using System.Collections.Generic;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;
using Type = System.Type;

namespace TranslatorST.Var
{
    [Serializable]
    public class Var : IFunctionBlockVar
    {
        /// <summary>
        /// Not serialized; it is set by the factories that take a parser state, and SetAccess and
        /// the access checks use it.
        /// </summary>
        [NonSerialized] protected BaseParser.ParserStateClass ParserState;

        protected readonly ISpecInit SpecInit;

        private bool _isAlreadyChecked;
        private IType _checkOp;
	    private string _metadata;
	    private Value _init;

		public AccessEnum Access { get; protected internal set; }
        /// <summary>
        /// Global access: the name is added to the current namespace and, if
        /// present, to the global namespace; Add throws on a duplicate name.
        /// </summary>
        public virtual void SetAccess(AccessEnum access)
        {
            Access = access;
	        if (Access == AccessEnum.Global) {
				ParserState.CurrentNamespace.GlobalVars.Add(Name, this);
				BaseParser.ParserStateClass.GlobalNamespace?.GlobalVars.Add(Name, this);
			}
        }

        public Value Init
        {
            get { return _init; }
	        private set { _init = value; }
        }

        public RetainEnum Retain { get; protected set; }

        public void SetRetain(RetainEnum retainEnum)
        {
            Retain = retainEnum;
        }

        public string Name { get; protected internal set; }

        public IType Type
        {
            get { return CheckOp(); }
        }

		public bool IsOverritenValue { get; protected set; }

		public string Metadata {
			get
            { return _metadata; }
            set
            { _metadata = value; }
        }

        /// <summary>
        /// Leaves ParserState unset; the other factories attach the parser state.
        /// </summary>
        internal static Var CreateVar(string name, ISpecInit specInit)
        {
            return new Var(name, specInit);
        }

        internal static Var CreateVar(string name, ISpecInit specInit, BaseParser.ParserStateClass parserState)
        {
            return new Var(name, specInit) {ParserState = parserState};
        }

        internal static Var CreateLocatedVar(string name, ISpecInit specInit, DirectVariable location,
            BaseParser.ParserStateClass parserState)
        {
            return new LocatedVar(name, specInit, location) {ParserState = parserState};
        }

        internal static EdgeVar CreateEdgeVar(string name, FixedLexeme edgeLexeme, BaseParser.ParserStateClass parserState)
        {
            // The lexeme's FixedWord is parsed case-sensitively as an EdgeEnum name, so it must be
            // exactly F_EDGE or R_EDGE, or Enum.Parse throws ArgumentException.
            return new EdgeVar(name, (EdgeVar.EdgeEnum) Enum.Parse(typeof(EdgeVar.EdgeEnum), edgeLexeme.FixedWord), parserState);
        }

        internal Var(string name, ISpecInit specInit)
        {
            Access = AccessEnum.Local;
            Retain = RetainEnum.NONE;

            SpecInit = specInit;
            Name = name;
		}

        /// <summary>
        /// TryGetTypeAndInit yields the type as Key and any explicit initial value as Value. An
        /// explicit value is checked by the type and sets IsOverritenValue; otherwise the type's
        /// default is used.
        /// </summary>
        private void CheckInit()
        {
			var promInit = SpecInit.TryGetTypeAndInit();
	        if(promInit.Value != null)
	        {
		        Init = promInit.Key.CheckValue(promInit.Value);
			    IsOverritenValue = true;
		    }
	        else {
				Init = promInit.Key.DefaultValue;
			}
		}

		protected virtual void CheckAccses()
        {
            switch (Access)
            {
                case AccessEnum.Global:
                {
	                return;
                }
                case AccessEnum.External:
                {
                    // An external is checked against the global of the same name, found through
                    // PouAsGlobalVar. A constant global requires a constant external, and the
                    // types must compare equal; otherwise a SemanticErrorMessage is thrown.
                    IVar var = new PouAsGlobalVar(new PouName(new List<string> {Name}, ParserState));

                    if (var.Retain == RetainEnum.CONSTANT)
                        if (Retain != RetainEnum.CONSTANT)
                            throw new SemanticErrorMessage("ST.Common.Declarations.ExternalVar", resourceName: "ST.SemanticError.GlobalVarIsConstant", args: new[] {Name});

                    if (!Equals(var.Type, Type))
                        throw new SemanticErrorMessage("ST.Common.Declarations.ExternalVar", resourceName: "ST.SemanticError.GlobalVarHasTheDiferentType", args: new[] {Name, var.Type.Name, Type.Name});

	                return;
                }
                // Every other access kind is registered as read and, unless constant, as written;
                // globals and externals register nothing here.
                default:
                {
                    ParserState.AddCurReadVar(Name, this);
                    if (Retain != RetainEnum.CONSTANT)
                        ParserState.AddCurWriteVar(Name, this);
	                return;
                }
            }
        }

        public virtual void CheckDeclare()
        {
			// The flag is set only after both steps succeed, so a check that threw runs again on
			// the next call. Access is checked before the initial value.
			if (_isAlreadyChecked)
				return;
            CheckAccses();            

            CheckInit();
			
            _isAlreadyChecked = true;
        }

        public string Declare() {
            if (Access == AccessEnum.Global || Access == AccessEnum.Local) {
                return VarTranslator.DeclareProperty();
            }
            throw new NotSupportedException();
        }

	    public object Tag { get; set; }

		public virtual IType CheckOp()
		{
			// Resolves the type once and caches it; Type and the function-block cast reuse the
			// cached value.
			return _checkOp ?? (_checkOp = SpecInit.TryGetTypeAndInit().Key);
		}

		#region IVariable

		public Value Value {
			get {
				return VarTranslator.Value;
			}
			set {
				VarTranslator.Value = value;
			}
		}

		/// <summary>
		/// Only constants are not updatable.
		/// </summary>
		public bool Updatable()
        {
            return Retain != RetainEnum.CONSTANT;
        }

        #endregion

        #region IVar

        public virtual IVarTranslator VarTranslator {
            get { return Settings.GetTranslationSettings.Savers.GetSaver(this, Retain); }
        }

        IExpressionTranslator IExpression.ExpressionTranslator {
            get { return VarTranslator; }
        }

        IVariableTranslator IVariable.VariableTranslator {
            get { return VarTranslator; }
        }

        FunctionBlock IFunctionBlockVar.FunctionBlock
        {
            get
            {
                // CheckOp runs first so that _checkOp is filled before the cast. A type that is
                // not a function block throws a SemanticErrorMessage naming the variable.
                if (CheckOp().Is<FunctionBlock>())
                {
                    return _checkOp.As<FunctionBlock>();
                }
                throw new SemanticErrorMessage(resourceName: "ST.SemanticError.VariableIsNotFunctionBlockVar", args: new[] { Name });
            }
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}

/*
 * Models an ST program as a function block that is also a variable, so that other code can refer
 * to the program by name. The constructor registers the program in the current namespace by name,
 * or records a semantic error when that name is taken, and then creates a retained Var with the
 * same name. The variable-facing interfaces send their translators to that Var and report the
 * program itself as the type. ProgramFactory picks ObjectProgram, whose Var is local, or
 * DefaultProgram, whose Var is global.
 */
using System.Text;
using TranslatorST.Expression;
using TranslatorST.Statement;
using TranslatorST.Var;
using TranslatorST.Variables;
using TranslatorST.DataTypes.Specification;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.FunctionBlocks
{
    [System.Serializable]
    public abstract class Program : FunctionBlock, IFunctionBlockVar, IVar
    {
        /// <summary>
        /// Companion variable carrying the program's access, retain flag and translators; SetName
        /// keeps its name in step with the program's.
        /// </summary>
        public Var.Var Var;

        protected Program(string name, Statement.Statement functionBlockBody, ParserStateClass parserState)
        {
            Name = name;
            FunctionBlockBody = functionBlockBody;
            ParserState = parserState;

            // On a duplicate name the first registered program stays in the dictionary, and this
            // one only records the error, though it still gets its own Var below.
            if (ParserState.CurrentNamespace.DefinitePrograms.ContainsKey(Name))
            {
                SemanticErrorMessage =
                    new Errors.SemanticErrorMessage(null, null, "ST.SemanticError.ProgramAlreadyDefined", Name);
            }
            else
            {
                ParserState.CurrentNamespace.DefinitePrograms.Add(Name, this);
            }

            Var = TranslatorST.Var.Var.CreateVar(Name, this, parserState);

            // Set to Global here as the base case; subclass constructors run after this and may
            // change it.
            Var.Access = AccessEnum.Global;
            Var.SetRetain(RetainEnum.RETAIN);
        }

        /// <summary>
        /// The companion variable is checked before the function block itself.
        /// </summary>
        public override void CheckDeclare()
        {
            Var.CheckDeclare();
            base.CheckDeclare();
        }

        protected override void SetVisibility()
        {
            ParserState.SetVisibility(Visibility.Program);
        }

        public override void SetName(string name)
        {
            base.SetName(name);
            Var.Name = name;
        }

        protected override string DisplayFull
        {
            get
            {
                var sb = new StringBuilder();
                // The header is followed by one line per parameter giving access, name, type and
                // initial value, and then the end keyword.
                sb.Append(FixedLexeme.Program + " " + Name);
                foreach (var value in Params)
                {
                    sb.AppendLine(value.Access + " " + value.Name + ":" + value.Type + ":=" + value.Init);
                }
                sb.AppendLine(FixedLexeme.EndProgram.ToString());
                return sb.ToString();
            }
        }

        #region IExpression

        IExpressionTranslator IExpression.ExpressionTranslator
        {
            get { return Var.VarTranslator; }
        }

        IType IExpression.CheckOp()
        {
            return this;
        }

        #endregion

        #region IVariable

        Value IVariable.Value
        {
            // A program has no value of its own, so both reading and writing throw.
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        IVariableTranslator IVariable.VariableTranslator
        {
            get { return Var.VarTranslator; }
        }

        bool IVariable.Updatable()
        {
            return false;
        }

        #endregion

        #region IVar

        IVarTranslator IVar.VarTranslator
        {
            get { return Var.VarTranslator; }
        }

        AccessEnum IVar.Access
        {
            get { return Var.Access; }
        }

        /// <summary>
        /// Access can be changed only through the Var field, not through this interface.
        /// </summary>
        void IVar.SetAccess(AccessEnum access)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Always reports RETAIN, matching the flag the constructor sets on the Var.
        /// </summary>
        RetainEnum IVar.Retain
        {
            get { return RetainEnum.RETAIN; }
        }

        Value IVar.Init
        {
            // The initial value is the program's own default value.
            get { return DefaultValue; }
        }

        void IVar.SetRetain(RetainEnum retainEnum)
        {
            throw new System.NotSupportedException();
        }

        IType IVar.Type
        {
            get { return this; }
        }

        bool IVar.IsOverritenValue
        {
            get { return false; }
        }

        public string Metadata { get; set; }

        public FunctionBlock FunctionBlock
        {
            get { return this; }
        }

        #endregion
    }

    public class ObjectProgram : Program
    {
        public ObjectProgram(string name, Statement.Statement functionBlockBody, ParserStateClass parserState) : base(
            name, functionBlockBody, parserState)
        {
            // Runs after the base constructor, replacing its Global access with Local.
            Var.Access = AccessEnum.Local;
        }
    }
    public class DefaultProgram : Program
    {
        public DefaultProgram(string name, Statement.Statement functionBlockBody, ParserStateClass parserState) : base(
            name, functionBlockBody, parserState)
        {
            Var.Access = AccessEnum.Global;
        }
    }
 
    public class ProgramFactory
    {
        /// <summary>
        /// Returns an ObjectProgram when isLocal is true and a DefaultProgram otherwise; both
        /// register themselves in the namespace while being built.
        /// </summary>
        public static Program CreateProgram(string name, Statement.Statement functionBlockBody, ParserStateClass parserState, bool isLocal = false)
        {
            if (isLocal)
            {
                return new ObjectProgram(name, functionBlockBody, parserState);
            }
            return  new DefaultProgram(name, functionBlockBody, parserState);
        }
    }
   
}

/*
 * Represents a variable declared with an edge qualifier, F_EDGE or R_EDGE. It is always of type
 * BOOL, always an input, starts as FALSE, and cannot be declared on its own. Its value and
 * translation come from the edge saver that the translation settings return for this variable, its
 * edge kind and its retain setting. Read registration and the updatable check go to the parser
 * state it was created with.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    [Serializable]
    public class EdgeVar : IVar
    {
        public enum EdgeEnum
        {
            /// <summary>
            /// отрицательный фронт
            /// </summary>
            F_EDGE,
            /// <summary>
            /// положительный фронт
            /// </summary>
            R_EDGE
        }

        public readonly EdgeEnum edgeEnum;
        /// <summary>
        /// Excluded from serialization, so a deserialized instance holds null here.
        /// </summary>
        [NonSerialized] readonly BaseParser.ParserStateClass _parserState;

        public EdgeVar(string name, EdgeEnum edgeEnum, BaseParser.ParserStateClass parserState)
        {
            Name = name;
            this.edgeEnum = edgeEnum;
            _parserState = parserState;
            Retain = RetainEnum.NONE;
        }

        public string Name { get; }

        public IType Type
        {
            get { return ElementaryType.BOOL; }
        }

        public bool IsOverritenValue {
            get { return false; }
        }
        public string Metadata { get; set; }
        public IType CheckOp()
        {
            return Type;
        }

        AccessEnum IVar.Access
        {
            get { return AccessEnum.Input; }
        }

        /// <summary>
        /// Only Input is accepted, matching the fixed Access above; any other value throws
        /// NotSupportedException.
        /// </summary>
        public void SetAccess(AccessEnum accessEnum)
        {
            if (accessEnum != AccessEnum.Input)
                throw new NotSupportedException();
        }

        public RetainEnum Retain { get; private set; }

        /// <summary>
        /// The stored retain is passed to GetEdgeSaver, so it changes which saver VarTranslator
        /// returns.
        /// </summary>
        public void SetRetain(RetainEnum retainEnum)
        {
            Retain = retainEnum;
        }

        Value IVar.Init
        {
            get { return Value.FALSE; }
        }

        public Value Value
        {
            get { return VarTranslator.Value; }
            set { VarTranslator.Value = value; }
        }

        bool IVariable.Updatable()
        {
            return _parserState.UpdateableVar(Name);
        }

        IVariableTranslator IVariable.VariableTranslator
        {
            get { return VarTranslator; }
        }

        /// <summary>
        /// The saver is looked up again on every access rather than cached, so it always reflects
        /// the current Retain.
        /// </summary>
        public IVarTranslator VarTranslator
        {
            get { return Settings.GetTranslationSettings.Savers.GetEdgeSaver(this, edgeEnum, Retain); }
        }

        IExpressionTranslator IExpression.ExpressionTranslator
        {
            get { return VarTranslator; }
        }

        IType IExpression.CheckOp()
        {
            return Type;
        }

        /// <summary>
        /// Registers the name only as read in the parser state; an edge input is never registered
        /// for writing.
        /// </summary>
        public void CheckDeclare()
        {
            _parserState.AddCurReadVar(Name, this);
        }

	    public string Declare()
	    {
            throw new NotSupportedException();
	    }

	    public object Tag { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

/*
 * Wraps a declared variable together with the source Region of its declaration and forwards
 * properties and calls to the inner variable. It also serves as the variable's own translator, so
 * translation goes through the wrapper, and declaration text is both returned and appended to the
 * current code generator's file structure. Semantic errors thrown while checking the declaration
 * are recorded in the parser state against the region instead of propagating, so checking can go
 * on.
 */
using System;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Variables;
using TranslatorST.Parser;
using TranslatorST.Errors;

namespace TranslatorST.Var
{
    [Serializable]
    public class VarDeclarationDecorator : IVar, IDeclarationDecorator, IVarTranslator
    {
        [NonSerialized] readonly BaseParser.ParserStateClass _parserState;

        public VarDeclarationDecorator(IVar var, Region region, BaseParser.ParserStateClass parserState)
        {
            Region = region;
            Var = var;
            _parserState = parserState;
        }

        public Region Region { get; }
        public IVar Var { get; }

        IExpressionTranslator IExpression.ExpressionTranslator {
            get { return this; }
        }

        public IType CheckOp()
        {
            return Var.CheckOp();
        }

        public Value Value {
            get { return Var.Value; }
            set { Var.Value = value; }
        }

        IVariableTranslator IVariable.VariableTranslator
        {
            get { return this; }
        }

        bool IVariable.Updatable()
        {
            return Var.Updatable();
        }

        /// <summary>
        /// A SemanticErrorMessage becomes a SemanticError holding the message, this region and the
        /// variable's text; other exceptions still propagate.
        /// </summary>
        public void CheckDeclare()
        {
            try
            {
                Var.CheckDeclare();
            }
            catch (SemanticErrorMessage exception)
            {
                _parserState.AddError(new SemanticError
                {
                    ErrorMessage = exception.Message,
                    Region = Region,
                    STCode = Var.ToString()
                });
            }
        }

        /// <summary>
        /// Runs the given declaration producer, appends its text to FileStructure and returns the
        /// same text. Each call appends again, so declaring twice writes the text twice.
        /// </summary>
        static string DeclareAtLine(Func<string> func)
        {
            var declare = func();
            Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append(declare);
            return declare;
        }

        /// <summary>
        /// Calls the inner translator's DeclareProperty directly, so the output does not depend on
        /// the inner variable's own Declare or its access check.
        /// </summary>
        public string Declare()
        {
            return DeclareAtLine(Var.VarTranslator.DeclareProperty);
        }

        public object Tag
        {
            get { return Var.Tag; }
            set { Var.Tag = value; }
        }

        public string Name
        {
            get { return Var.Name; }
        }

        /// <summary>
        /// Returning this routes all translation through the wrapper, which forwards to the inner
        /// translator and adds the file-structure append for declarations.
        /// </summary>
        IVarTranslator IVar.VarTranslator
        {
            get { return this; }
        }

        public AccessEnum Access
        {
            get { return Var.Access; }
        }

        void IVar.SetAccess(AccessEnum access)
        {
            Var.SetAccess(access);
        }

        RetainEnum IVar.Retain
        {
            get { return Var.Retain; }
        }

        public Value Init
        {
            get { return Var.Init; }
        }

        void IVar.SetRetain(RetainEnum retainEnum)
        {
            Var.SetRetain(retainEnum);
        }

        public IType Type
        {
            get { return Var.Type; }
        }

        public bool IsOverritenValue {
            get { return Var.IsOverritenValue; }
        }

        /// <summary>
        /// Translate, AsTarget, Assign, AsFuncParam and Name forward unchanged; only the
        /// declaration methods append to the file structure.
        /// </summary>
        string IExpressionTranslator.Translate()
        {
            return Var.VarTranslator.Translate();
        }
        
        string IVariableTranslator.AsTarget()
        {
            return Var.VarTranslator.AsTarget();
        }

        string IVariableTranslator.Assign(IExpression expression)
        {
            return Var.VarTranslator.Assign(expression);
        }

        public string DeclareProperty()
        {
            return DeclareAtLine(Var.VarTranslator.DeclareProperty);
        }

        string IVarPrinter.DeclareField()
        {
            return DeclareAtLine(Var.VarTranslator.DeclareField);
        }

        string IVarPrinter.AsFuncParam()
        {
            return Var.VarTranslator.AsFuncParam();
        }

        string IVarPrinter.Name()
        {
            return Var.VarTranslator.Name();
        }

        public string Metadata {
            get { return Var.Metadata; }
            set { Var.Metadata = value; }
        }
        public override string ToString()
        {
            return Var.ToString();
        }
    }
}

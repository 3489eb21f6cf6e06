/*
 * Wraps a FunctionBlock so it can be checked and emitted as a declaration, and exposes the block's
 * parameter sections. CheckDeclare records semantic failures as parser errors instead of letting
 * them escape. Declare has the block's printer write the type as a side effect and returns an
 * empty string. StartDeclarationLine and EndDeclarationLine are inherited and give the source
 * position used for errors and printing. Every parameter property forwards to the wrapped block,
 * so the block must be set through Declaration before any of them is read.
 */
using System;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Auxiliary
{
    [Serializable]
    public class FBDeclarationDecorator : DeclarationDecorator, IFunctionBlock
    {
        FunctionBlock FunctionBlock
        {
            get;
            set;
        }
        public override IDeclaration Declaration
        {
            get
            {
                return FunctionBlock;
            }
            set
            {
                // The cast throws InvalidCastException when the value is not a FunctionBlock.
                // Because of this, the getter always returns a FunctionBlock or null.
                FunctionBlock = (FunctionBlock)value;
            }
        }
        public override void CheckDeclare()
        {
            try
            {
                FunctionBlock.CheckDeclare();
            }
            catch (Errors.SemanticErrorMessage e)
            {
                // The error is stored on ParserState with the start position and the block name.
                // Checking of other declarations can then continue.
                ParserState.AddError(new Errors.SemanticError { ErrorMessage = e.Message, Region = StartDeclarationLine, STCode = FunctionBlock.Name });
            }
        }

        public override string Declare()
        {
            // ExternalFB blocks are skipped, so nothing is printed for them. The printer receives
            // only the start and end line numbers, not the columns.
            if (!(FunctionBlock is ExternalFB))
            FunctionBlock.FunctionBlockPrinter.DeclareType(FunctionBlock, StartDeclarationLine.Line, EndDeclarationLine.Line);
            return string.Empty;
        }

        public override string Name
        {
            get { return FunctionBlock.Name; }
        }
        public Auxiliary.IgnoreKeyCaseDictionary<Var.IVar> InputParams
        {
            get
            {
                return FunctionBlock.InputParams;
            }
        }
        public Auxiliary.IgnoreKeyCaseDictionary<Var.IVar> OutputParams
        {
            get
            {
                return FunctionBlock.OutputParams;
            }
        }
        public Auxiliary.IgnoreKeyCaseDictionary<Var.IVar> InputOutputParams
        {
            get
            {
                return FunctionBlock.InputOutputParams;
            }
        }
        public Auxiliary.IgnoreKeyCaseDictionary<Var.IVar> TempVars
        {
            get
            {
                return FunctionBlock.TempVars;
            }
        }
        public Auxiliary.IgnoreKeyCaseDictionary<Var.IVar> IncomplLocatedVars
        {
            get { return FunctionBlock.IncomplLocatedVars; }
        }
        public Auxiliary.IgnoreKeyCaseDictionary<Var.IVar> ExternalVars
        {
            get { return FunctionBlock.ExternalVars; }
        }

        public System.Collections.Generic.List<Var.IVar> Params
        {
            get { return FunctionBlock.Params; }
        }
    }     
}

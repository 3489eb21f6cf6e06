/*
 * Registers a function block known only by name in the current namespace, with no declaration
 * checks and with the standard function block printer.
 */
using System;
using TranslatorST.Errors;
using static TranslatorST.Parser.BaseParser;

namespace TranslatorST.FunctionBlocks
{
    public class ExternalFB : FunctionBlock
    {
        public ExternalFB(){}

        public ExternalFB(String name, ParserStateClass parserState)
        {
            Name = name;
            ParserState = parserState;

            // On a duplicate name the block is not registered. The error is stored in
            // SemanticErrorMessage rather than thrown here.
            if (ParserState.CurrentNamespace.DefiniteFunctionBlocks.ContainsKey(Name))
            {
                SemanticErrorMessage = new SemanticErrorMessage(null, null, "ST.SemanticError.FunctionBlockTypeAlreadyDefined",
                    Name);
            }
            else
            {
                ParserState.CurrentNamespace.DefiniteFunctionBlocks.Add(Name, this);
            }
        }

        /// <summary>
        /// Nothing to check: this type holds no body or variables of its own.
        /// </summary>
        public override void CheckDeclare()
        {
        }

        public override IStaticFunctionBlockPrinter FunctionBlockPrinter 
        {
            get { return Settings.GetTranslationSettings.StandardFunctionBlockPrinter; }
        }
    }
}

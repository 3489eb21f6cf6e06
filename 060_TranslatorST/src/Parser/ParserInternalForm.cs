/*
 * Serializable container for a parse result: the declarations found, plus case-insensitive
 * dictionaries of global variables and of defined function blocks, functions, programs and data
 * types, keyed by name.
 */
namespace TranslatorST.Parser
{
    using System;
    using System.Collections.Generic;

    using TranslatorST.Auxiliary;
    using TranslatorST.FunctionBlocks;

    /// <summary>
    /// Внутреннее представление результата разбора
    /// </summary>
    [Serializable]
    public class ParserInternalForm
    {
        public List<IDeclarationDecorator> Declarations { get; set; }

        public IgnoreKeyCaseDictionary<TranslatorST.Var.Var> GlobalVars { get; set; }

        public IgnoreKeyCaseDictionary<FunctionBlock> DefiniteFunctionBlocks { get; set; }

        public IgnoreKeyCaseDictionary<Function> DefiniteFunctions { get; set; }

        public IgnoreKeyCaseDictionary<TranslatorST.FunctionBlocks.Program> DefinitePrograms { get; set; }

        public IgnoreKeyCaseDictionary<TranslatorST.DataTypes.DataType> DefiniteTypes { get; set; }

        public bool IsNotReusable { get; set; }

        public override string ToString()
        {
            // With exactly one declaration the form is shown by that declaration's name; a null,
            // empty or multi-declaration form falls back to the default type name.
            if (Declarations != null && Declarations.Count == 1)
            {
                return Declarations[0].Name;
            }

            return base.ToString();
        }
    }
}

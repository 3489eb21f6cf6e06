/*
 * Gathers the pluggable parts of one translation target. These are the type printers, savers,
 * several function-block printers, a function printer, the statement, SFC and expression
 * translator factories, a way to create a code generator, and the current generator. DebugMode is
 * the only settable member. Tree nodes reach their translators through these factories, so a
 * different implementation gives different generated text from the same checked tree.
 */
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.SFC;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace TranslatorST
{
    public interface ITranslationSettings
    {
        ITypePrinters TypePrinters { get; }
        ISavers Savers { get;}
        IStaticFunctionBlockPrinter FunctionBlockPrinter { get; }
        IStaticFunctionBlockPrinter AlarmBlockPrinter { get; }
        IStaticFunctionBlockPrinter ScaleBlockPrinter { get; }
        IStaticFunctionBlockPrinter ClassBlockPrinter { get; }
        IStaticFunctionBlockPrinter StandardFunctionBlockPrinter { get; }
        IStaticFunctionPrinter FunctionPrinter { get; }
        CodeGenerator.CodeGenerator CreateCodeGenerator();
        IStatementTranslators StatementTranslators { get;}
        ISFCStatementTranslators SFCStatementTranslators { get;}
        IExpressionTranslators ExpressionTranslators { get;}
        CodeGenerator.CodeGenerator CurrentCodeGenerator { get;}
        bool DebugMode { get; set; }
    }
}

/*
 * Declares a function-block printer with a public constructor that adds nothing and keeps all base
 * behaviour.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;

namespace STtoLua.FunctionBlocks
{
    public class AlarmPrinter : FunctionBlockPrinter
    {
        public AlarmPrinter()
        {
        }
    }
}

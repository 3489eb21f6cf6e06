/*
 * Converts elementary IEC values, types and casts into Lua source text. Literals are formatted
 * with en-US culture, so the decimal separator is a dot. Real-typed values are forced to show a
 * point or an exponent, durations become millisecond counts, dates become FILETIME.NewTimeFromST
 * calls, and strings are quoted. Casts between elementary types are wrapped in a StandardFunctions
 * conversion call, chosen from a lookup table keyed by the target type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.StandartFunction;

namespace STtoLua.LuaTypePrinters
{
    public class ElementaryTypePrinter : IElementaryTypePrinter
    {
        private delegate string WriteDoubleDlgt(double d);
        /// <summary>
        /// The culture is fixed so that output does not depend on the machine's regional settings,
        /// which could otherwise print 1,5 instead of 1.5.
        /// </summary>
        private static readonly CultureInfo Ci = new CultureInfo("en-us");
        private static WriteDoubleDlgt WriteDouble { get; }

        static ElementaryTypePrinter()
        {
            WriteDouble = WithoutDouble;
        }

        /// <summary>
        /// Maps a cast target to a Lua conversion function. Unsigned integer types reuse the
        /// bit-string converter of the same width (USINT uses TO_BYTE), and both REAL and LREAL map
        /// to TO_LREAL.
        /// </summary>
        private readonly Dictionary<ElementaryType, string> TypesConvertations = new Dictionary<ElementaryType, string>()
        {
            {ElementaryType.BYTE, "TO_BYTE"}, {ElementaryType.WORD, "TO_WORD"}, {ElementaryType.DWORD, "TO_DWORD"}, {ElementaryType.LWORD, "TO_LWORD"}, {ElementaryType.USINT, "TO_BYTE"}, {ElementaryType.UINT, "TO_WORD"}, {ElementaryType.UDINT, "TO_DWORD"}, {ElementaryType.ULINT, "TO_LWORD"}, {ElementaryType.SINT, "TO_SINT"}, {ElementaryType.INT, "TO_INT"}, {ElementaryType.DINT, "TO_DINT"}, {ElementaryType.LINT, "TO_LINT"}, {ElementaryType.REAL, "TO_LREAL"}, {ElementaryType.LREAL, "TO_LREAL"}

        };

        public string TranslatedType(ElementaryType elementaryType)
        {
            return "TYPES.Elementary." + elementaryType.Name;
        }

        private static string PrintDT(DateTime dt)
        {
            return "{year=" + dt.Year + ", mon=" + dt.Month + ", day=" + dt.Day + ", hour=" + dt.Hour + ", min=" + dt.Minute + ", sec=" + dt.Second + ", msec=" + dt.Millisecond + "}";
        }

        private static string WithoutDouble(double d)
        {
            return d.ToString(Ci);
        }

        private static string WriteDoubleValue(object obj)
        {
            var d = Convert.ToDouble(obj);
            var result = d.ToString(Ci);
            // Appends ".0" when the text has no point and no exponent, so the Lua output reads as
            // a real: 3 becomes 3.0, while 2.5 and 1E+20 stay as they are.
            if (!new[] {".", "E", "e"}.Any(result.Contains))
            {
                result += ".0";
            }
            return result;
        }

        public string TranslateValue(ElementaryType elementaryType, object obj)
        {
            // Checked before the switch so that a real-typed value held as an integer object is
            // still printed as a real.
            if (elementaryType.IsReal)
            {
                return WriteDoubleValue(obj);
            }

            switch (obj)
            {
                case TimeSpan span:
                    // Durations are written as total milliseconds, so 1.5 seconds becomes 1500.
                    return WriteDouble(span.TotalMilliseconds);

                case DateTime time:
                    return "FILETIME.NewTimeFromST(" + PrintDT(LuaSettings.TranslateDateTime(time)) + ")";

                case string _:
                    return "\"" + ((string)obj).Replace("\r", "\\r").Replace("\n", "\\n") + "\"";

                case double d:
                    return WriteDouble(d);

                default:
                    // Value objects keep their own text. Other objects are lowercased, so a
                    // boolean True prints as the Lua literal true.
                    return obj is Value ? obj.ToString() : obj.ToString().ToLower();
            }
        }

        public string DeclareType(ElementaryType elementaryType)
        {
            return String.Empty;
        }

        public string CastExpression(ElementaryType elementaryType, IExpression expression)
        {
            // A BOOL cast of a typed constant is folded at translation time through AsBool. A
            // constant that cannot become a bool throws InvalidOperationException.
            if (elementaryType == ElementaryType.BOOL && expression is Value value && value.Type != null)
            {
                var v = ((Value)expression).AsBool();
                if (v == null)
                    throw new InvalidOperationException();
                return v.ExpressionTranslator.Translate();
            }

            string expr = expression.ExpressionTranslator.Translate();
            IType type = expression.CheckOp();

            // A conversion call is emitted only when the source type is elementary and does not
            // already derive from the target. It is also skipped when a non-integral source goes
            // to a real target. In every other case the expression text is returned unchanged.
            if (type is ElementaryType && (!type.IsDerivedFrom(elementaryType)) &&
                (!(!type.IsIntegral && elementaryType.IsReal)))
            {
                if (TypesConvertations.TryGetValue(elementaryType, out string function))
                {
                    return "StandardFunctions." + function + "(" + expr + ")";
                }
                else if (elementaryType.IsReal)
                {
                    // Reached only for real targets missing from the lookup table. A double
                    // literal with a size of at most 4 bytes is passed through the MOVE adjustment
                    // generator, and the generated text replaces the expression only when
                    // generation succeeds.
                    if (expression is Value exprVal && exprVal.Obj is double && elementaryType.SizeOf <= 4) //SizeOf(REAL)
                    {
                        StandardFunctions.TryGetValue("MOVE", out IFunction moveFunction);
                        if (moveFunction != null)
                        {
                            StringBuilder callArgsList = new StringBuilder();
                            if (ExpressionTranslators.
                                ExtandableStandartFunctionInvacationTranslator.
                                GenerateAdjustmentFunction(
                                moveFunction,
                                elementaryType,
                                expr,
                                string.Empty,
                                ref callArgsList))
                            {
                                expr = callArgsList.ToString();
                            };
                        };
                    }
                }
            }
            return expr;
        }
    }
}

/*
 * Turns ST elementary types, literals and casts into JavaScript text. Type names print unchanged
 * and need no declaration, and literals are formatted by their runtime type, with times and dates
 * as millisecond numbers. A cast compares the source type from CheckOp with the target. When a
 * conversion is needed, it wraps the expression in a StandartFunctions conversion chosen from a
 * per-target table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using STtoJS.ExpressionTranslators;
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.StandartFunction;

namespace STtoJS.JSTypePrinters
{

    public class ElementaryTypePrinter : IElementaryTypePrinter
    {
        /// <summary>
        /// The en-US culture makes doubles print with a dot as the decimal separator, whatever the
        /// machine's culture.
        /// </summary>
        private static readonly CultureInfo Ci = new CultureInfo("en-us");
        private const string ToDouble = "StandartFunctions.INT_TO_REAL";
        public string TranslatedType(ElementaryType elementaryType)
        {
            return elementaryType.Name;
        }

        private delegate string WriteDoubleDlgt(double d);

        private static WriteDoubleDlgt WriteDouble { get; set; }

        static ElementaryTypePrinter()
        {
            WriteDouble = WithoutDouble;
        }

        private static string WithoutDouble(double d)
        {
            return d.ToString(Ci);
        }

        public string TranslateValue(ElementaryType elementaryType, object obj)
        {
            if (obj is TimeSpan)
            {
                // A TimeSpan becomes its total milliseconds, so 1.5 seconds prints as 1500.
                return WriteDouble(((TimeSpan)obj).TotalMilliseconds);
            }

            if (obj is DateTime)
            {
                return WriteDouble(ToUnixTimestamp(obj));
            }

            if (obj is string)
            {
                return "\"" + ((string)obj).Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
            }

            if (obj is double)
            {
                return WriteDouble((double)obj);
            }

            return obj.ToString().ToLower();
        }


        /// <summary>
        /// The value is converted to UTC, with an Unspecified kind treated as local, and measured
        /// in milliseconds since the Unix epoch.
        /// </summary>
        private static double ToUnixTimestamp(object obj)
        {
            var date = (DateTime)obj;
            date = date.ToUniversalTime();
            return date.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public string DeclareType(ElementaryType elementaryType)
        {
            return string.Empty;
        }

        public string CastExpression(ElementaryType elementaryType, IExpression expression)
        {
            // For a BOOL target with a typed literal, the literal itself is converted through
            // AsBool; a null result raises InvalidOperationException.
            if ((DataType)elementaryType == (DataType)ElementaryType.BOOL && expression is Value && ((Value)expression).Type != null)
            {
                var boolValue = ((Value)expression).AsBool();
                if (boolValue == null) throw new InvalidOperationException();
                return boolValue.ExpressionTranslator.Translate();
            }

            var expr = expression.ExpressionTranslator.Translate();

            var datatype = expression.CheckOp();

            // The text stays unchanged when the source isn't elementary, already derives from the
            // target, or is non-integral and the target is real. An INT into REAL, or a DINT into
            // INT, goes on to conversion.
            if (!(datatype is ElementaryType && !datatype.IsDerivedFrom(elementaryType) && (datatype.IsIntegral || !((DataType) elementaryType).IsReal)))
                return expr;

            string convertFunc;
            // Casting DINT x to SINT gives StandartFunctions.TO_SINT(x); unsigned targets share
            // the bit-string functions, so USINT uses TO_BYTE.
            if (TypesConvertations.TryGetValue(elementaryType, out convertFunc))
                return "StandartFunctions." + convertFunc + "(" + expr + ")";

            // This applies only to a real target of at most 4 bytes that is not in the table and
            // receives a double literal. GenerateAdjustmentFunction rewrites it with the MOVE
            // standard function; if MOVE is absent or generation returns false, expr is kept.
            if (((DataType)elementaryType).IsReal && expression is Value && ((Value)expression).Obj is double &&
                ((DataType)elementaryType).SizeOf <= 4)
            {
                IFunction func;
                StandardFunctions.TryGetValue("MOVE", out func);
                if (func != null)
                {


                    var sb = new StringBuilder();
                    if (ExtandableStandartFunctionInvacationTranslator.GenerateAdjustmentFunction(func, elementaryType, expr,
                        "", ref sb))

                    {
                        expr = sb.ToString();
                    }
                }
            }

            return expr;
        }


        Dictionary<ElementaryType, string> TypesConvertations = new Dictionary<ElementaryType, string>()
        {
            {ElementaryType.BYTE, "TO_BYTE"},
            {ElementaryType.WORD, "TO_WORD"},
            {ElementaryType.DWORD, "TO_DWORD"},
            {ElementaryType.LWORD, "TO_LWORD"},
            {ElementaryType.USINT, "TO_BYTE"},
            {ElementaryType.UINT, "TO_WORD"},
            {ElementaryType.UDINT, "TO_DWORD"},
            {ElementaryType.ULINT, "TO_LWORD"},
            {ElementaryType.SINT, "TO_SINT"},
            {ElementaryType.INT, "TO_INT"},
            {ElementaryType.DINT, "TO_DINT"},
            {ElementaryType.LINT, "TO_LINT"},
            {ElementaryType.REAL, "TO_LREAL" },
            {ElementaryType.LREAL, "TO_LREAL" }
        };

    }
}

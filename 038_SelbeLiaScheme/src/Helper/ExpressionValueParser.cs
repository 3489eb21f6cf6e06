/*
 * Recursive-descent parser that turns literal text into a runtime value, guided by an optional
 * ValueTypeDef for the expected type. Parse runs ParseInternal on the base class token stream.
 * ParseInternal reads time, date, enum and unquoted string values as raw text up to a stop token;
 * for other values it dispatches on the current token to ParseStruct (braces), ParseArray
 * (brackets) or a scalar literal, and it recurses for fields and elements. Integers and enum
 * indexes come back as decimal and reals as double. Structs come back as dictionaries keyed by
 * field RefName, and arrays as dictionaries keyed from 1. Parsing a based literal such as 16#FF
 * also records a format string and provider that callers can read afterwards.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using Opc.Ua;
using TranslatorST;
using TranslatorST.DataTypes;

namespace SelbeLia.Scheme.Helper;

using AlvaVio.Library;
using AlvaVio.Library.Linq.ExpressionParser;
using AlvaVio.Library.Types;
using Microsoft.CSharp.RuntimeBinder;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Properties;
using SelbeLia.Scheme.Services.ValueType;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using TranslatorST.Expression;
using TranslatorST.Scanner;

public class ExpressionValueParser : ExpressionParserBase
{
    /// <summary>
    /// Expected type for the whole text. When it is null, the literal's token alone decides the
    /// result type and the type checks in ParseInternal are skipped.
    /// </summary>
    readonly ValueTypeDef _valueTypeDef = null;
    /// <summary>
    /// This field and _formatProvider are set only when a based literal is parsed and stay null
    /// otherwise; with nested values the last based literal parsed wins.
    /// </summary>
    string _formatString = null;
    IFormatProvider _formatProvider = null;

    /// <summary>
    /// Parses text as a value of the given type; without a type the literal decides.
    /// </summary>
    public ExpressionValueParser(string text, ValueTypeDef valueTypeDef) : base(null, text, null)
    {
        _valueTypeDef = valueTypeDef;
    }

    public ExpressionValueParser(string text) : this(text, null)
    {
    }

    /// <summary>
    /// True for types derived from TIME, ANY_INT, ANY_BIT or ANY_DATE. False for null and for every
    /// other type, including reals and strings.
    /// </summary>
    public static bool NeedParseType(DataType dataType)
    {
        if (dataType != null && 
            (dataType.IsDerivedFrom(ElementaryType.TIME) || 
             dataType.IsDerivedFrom(ElementaryType.ANY_INT) || 
             dataType.IsDerivedFrom(ElementaryType.ANY_BIT) ||
             dataType.IsDerivedFrom(ElementaryType.ANY_DATE))) return true;
        return false;
    }

    public IFormatProvider FormatProvider => _formatProvider;
    public string FormatString => _formatString;

    /// <summary>
    /// Stop-token sets passed to ParseInternal and TextToToken. At top level only end of input
    /// stops a value. Struct fields also stop at a comma or closing brace, and array elements also
    /// stop at a closing parenthesis, comma, colon or closing bracket.
    /// </summary>
    readonly TokenId[] EndTokens = new[] { TokenId.End };
    readonly TokenId[] EndStructTokens = { TokenId.End, TokenId.Comma, TokenId.CloseBrace };
    readonly TokenId[] EndArrayTokens = { TokenId.End, TokenId.CloseParen, TokenId.Comma, TokenId.Colon, TokenId.CloseBracket };

    /// <summary>
    /// Message templates loaded from resources and passed to ParseError together with their format
    /// arguments.
    /// </summary>
    protected static class Res2
    {
        public static string TypeItemNotDefined = Resources.Res2_TypeItemNotDefined_Для_разбора_структуры_нужно_задать_элемент_типа;
        public static string StructFieldNotFound = Resources.Res2_StructFieldNotFound_Не_найдено_поле_структуры____0_;
        public static string EnumValueNotFound = Resources.Res2_EnumValueNotFound_Не_допустимое_значение_перечисления____0_;
        public static string InvalidLiteral = Resources.Res2_InvalidLiteral_Недопустимое_значение_типа__0_____1_;

        public static string InvalidDATELiteralHasTime = Resources.Res2_InvalidDATELiteralHasTime_Значение_типа_DATE_должно_содержать_только_дату___0__;
        public static string InvalidTODLiteralHasDate = Resources.Res2_InvalidTODLiteralHasDate_Значение_типа_TIME_OF_DATE_должно_содержать_только_время___0__;

    }

    /// <summary>
    /// Captures the raw source text from the start of the current token (textPos minus its length)
    /// up to the end of the last token before a stop token or end of input. The stop token stays
    /// current for the caller. Separators inside the captured span are kept exactly as written, so
    /// "1h 30m" stays one string. If the current token is already a stop token, start equals end
    /// and the result is empty.
    /// </summary>
    private string TextToToken(TokenId[] endTokens)
    {
        int start = textPos - token.text.Length;
        int end = start;
        while (token.id != TokenId.End && !endTokens.Contains(token.id))
        {
            end = textPos;
            NextToken();
        }
        return text.Substring(start, end - start);
    }

    /// <summary>
    /// Reads a status code as its raw field text. A long such as "0" is used as the number; any
    /// other text is treated as an OPC UA status-code name and resolved by
    /// StatusCodes.GetIdentifier. Both forms come back as decimal, like other integers.
    /// </summary>
    private object ParseStatusCode(TokenId[] endTokens, string prefix = "")
    {
        var text = TextToToken(endTokens);
        long res;
        if (long.TryParse(text, out res))
        {
            return (decimal)res;
        }
        else
        {
            return (decimal)StatusCodes.GetIdentifier(text);
        }
    }

    /// <summary>
    /// Parses one value of the expected type and leaves the following stop token current for the
    /// caller. The type-driven branches are tested before the token dispatch because time, date,
    /// enum and unquoted string values are captured as raw text rather than as single tokens.
    /// prefix carries a leading minus into the numeric literal branches.
    /// </summary>
    private object ParseInternal(ValueTypeDef valueTypeDef, TokenId[] endTokens, string prefix = "")
    {
        object? value;

        // Any prefix before '#' is dropped, so "T#1h30m" becomes "1h30m". Standard TimeSpan syntax
        // such as "01:30:00" is tried first and the scanner's TimeFormatter second; anything else
        // raises the invalid-literal error.
        if (valueTypeDef != null && valueTypeDef.IType != null && valueTypeDef.IType.IsDerivedFrom(ElementaryType.TIME))
        {
            var strVal = this.TextToToken(endTokens);
            var valContainer = strVal.Split('#');
            if (valContainer.Length > 1) strVal = valContainer[1];
            TimeSpan tsParsed;
            if (TimeSpan.TryParse(strVal, out tsParsed))
            {
                return tsParsed;
            }
            var tsValue = BaseScanner.TimeFormatter(strVal);
            if (tsValue.Obj is TimeSpan)
            {
                return tsValue.Obj;
            }
            throw ParseError(textPos, Res2.InvalidLiteral, valueTypeDef, strVal);
        }
        else if (valueTypeDef != null && valueTypeDef.IType != null && valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_DATE))
        {
            // The '#' prefix is stripped the same way as for TIME, e.g. a leading "D#" or "DT#".
            var strVal = this.TextToToken(endTokens);
            var valContainer = strVal.Split('#');
            if (valContainer.Length > 1) strVal = valContainer[1];

            string[] formats;
            DateTime res;

            // Exact year-month-day formats are tried first with the invariant culture. The
            // culture-dependent fallback accepts other spellings but throws the DATE-specific
            // error when the parsed value has a nonzero time of day, rather than truncating it.
            if (valueTypeDef.IType.IsDerivedFrom(ElementaryType.DATE))
            {
                formats = new [] { "yyyy-MM-dd", "yyyy-M-d" };
                if (DateTime.TryParseExact(strVal, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out res))
                {
                    return res;
                }
                if (DateTime.TryParse(strVal, out res))
                {
                    if (res.TimeOfDay.Ticks != 0)
                    {
                        throw ParseError(textPos, Res2.InvalidDATELiteralHasTime, strVal);
                    }
                    return res;
                }
            }
            else if (valueTypeDef.IType.IsDerivedFrom(ElementaryType.DATE_AND_TIME))
            {
                // Accepts the round-trip "o" format, plus date and time joined by a hyphen with
                // one or two hour digits and 0 to 4 fraction digits in several variants. After
                // that comes a general invariant-culture parse that treats a value without a zone
                // as local time.
                formats = new []
                { "o",
                    "yyyy-MM-dd-HH:mm:ss", "yyyy-MM-dd-HH:mm:ss.ffff", "yyyy-MM-dd-HH:mm:ss.fff", "yyyy-MM-dd-HH:mm:ss.ff", "yyyy-MM-dd-HH:mm:ss.f", "yyyy-M-d-HH:mm:ss.ff", "yyyy-M-d-HH:mm:ss", "yyyy-MM-dd-HH:mm", "yyyy-M-d-HH:mm", 
                    "yyyy-MM-dd-H:mm:ss", "yyyy-MM-dd-H:mm:ss.ffff", "yyyy-MM-dd-H:mm:ss.fff", "yyyy-MM-dd-H:mm:ss.ff", "yyyy-MM-dd-H:mm:ss.f", "yyyy-M-d-H:mm:ss.ff", "yyyy-M-d-H:mm:ss", "yyyy-MM-dd-H:mm", "yyyy-M-d-H:mm",
                };
                if (DateTime.TryParseExact(strVal, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out res))
                {
                    return res;
                }
                if (DateTime.TryParse(strVal, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out res))
                {
                    return res;
                }
            }
            else if (valueTypeDef.IType.IsDerivedFrom(ElementaryType.TIME_OF_DAY))
            {
                // Only TimeSpan syntax is accepted here, such as "12:30:00", after the same prefix
                // stripping.
                TimeSpan tsRes;
                if (TimeSpan.TryParse(strVal, out tsRes))
                {
                    return tsRes;
                }
            }

            // Reached when no format matched, and also when the type derives from ANY_DATE but
            // from none of DATE, DATE_AND_TIME or TIME_OF_DAY.
            throw ParseError(textPos, Res2.InvalidLiteral, valueTypeDef, strVal);
        }

        else if (valueTypeDef != null && valueTypeDef.ComplexTypeItem != null && valueTypeDef.ComplexTypeItem.ItemType.Is(SchemeTypes.Enum))
        {
            // Enum values come back as a decimal index into the enum item's ungrouped children. A
            // number below the child count is taken as the index, e.g. "2" with three children
            // gives 2. Any other text, including a number at or above the count, is matched
            // against child display names, and the position of the first match is returned.
            var strEnumValue = this.TextToToken(endTokens);
            var enumChildrens = valueTypeDef.ComplexTypeItem.UngroupedChilds;
            int enumIndex;
            if (int.TryParse(strEnumValue, out enumIndex))
            {
                if (enumIndex < enumChildrens.Count)
                    return (decimal)enumIndex;
            }
            var enumItem = valueTypeDef.ComplexTypeItem.FindChildsByDisplayName(strEnumValue, false).FirstOrDefault();
            if (enumItem != null)
            {
                return (decimal)enumChildrens.IndexOf(enumItem);
            }

            throw ParseError(textPos, Res2.EnumValueNotFound, strEnumValue);
        }
        else if (valueTypeDef != null && valueTypeDef.IType != null && valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_STRING) && token.id != TokenId.StringLiteral)
        {
            // Unquoted text for a string type is taken verbatim up to the stop token. A quoted
            // string skips this branch and reaches the StringLiteral branch below, which strips
            // the quotes.
            return this.TextToToken(endTokens);
        }

        // Token-driven dispatch. For untyped parsing, these branches alone decide the result type.
        if (token.id == TokenId.OpenBrace)
        {
            value = ParseStruct(valueTypeDef);
        }
        else if (token.id == TokenId.OpenBracket)
        {
            value = ParseArray(valueTypeDef);
        }
        else if (token.id == TokenId.Identifier)
        {
            // TRUE and FALSE are matched case-insensitively; any other bare identifier is
            // rejected. With a type that is not derived from BOOL, the literal is an error.
            if (token.text.ToUpper() == "TRUE" || token.text.ToUpper() == "FALSE")
            {
                if (valueTypeDef != null && (valueTypeDef.IType == null || !valueTypeDef.IType.IsDerivedFrom(ElementaryType.BOOL)))
                    throw ParseError(textPos, "Ожидается выражение типа '{0}'", valueTypeDef);

                value = token.text.ToUpper() == "TRUE";
                NextToken();
            }
            else
            {
                throw ParseError(textPos, "Недопустимое выражение '{0}'", token.text);
            }
        }
        else if (token.id == TokenId.BasedNumberLiteral)
        {
            // Based literals are allowed only for integer or bit types, or when no type is given.
            // "16#FF" splits into base 16 and digits FF, giving 255m; with a minus prefix the
            // digits go through signed Int64 instead, giving -255m. Convert.ToInt64 and
            // Convert.ToUInt64 accept only bases 2, 8, 10 and 16, so other bases throw.
            if (valueTypeDef != null && (valueTypeDef.IType == null || (!valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_INT) && !valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_BIT))))
                throw ParseError(textPos, "Ожидается выражение типа '{0}'", valueTypeDef);
            var baseAndDigits = token.text.Split('#');
            int baseInt = int.Parse(baseAndDigits[0]);
            if (prefix == "-")
                value = -(decimal)Convert.ToInt64(baseAndDigits[1], baseInt);
            else
                value = (decimal)Convert.ToUInt64(baseAndDigits[1], baseInt);
            // For base 16 the stored format string is "16#{0:B16}", paired with a
            // BinaryNumberFormatter as the provider for writing the value back out.
            _formatString = $"{baseInt}#{{0:B{baseInt}}}";
            _formatProvider = new BinaryNumberFormatter();
            NextToken();
        }
        else if (token.id == TokenId.IntegerLiteral)
        {
            // Integer literals are allowed for numeric or bit types. The minus prefix is joined to
            // the text before decimal.Parse, so "-5" yields -5m.
            if (valueTypeDef != null && (valueTypeDef.IType == null || (!valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_NUM) && !valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_BIT))))
                throw ParseError(textPos, "Ожидается выражение типа '{0}'", valueTypeDef);
            value = decimal.Parse(prefix + token.text);
            NextToken();
        }
        else if (token.id == TokenId.RealLiteral)
        {
            if (valueTypeDef != null && (valueTypeDef.IType == null || (!valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_NUM) && !valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_BIT))))
                throw ParseError(textPos, "Ожидается выражение типа '{0}'", valueTypeDef);
            // Reals are read as double. For integer or bit targets the double is converted on to
            // decimal, matching what the integer branches return.
            value = ConversionUtils.Convert<double>(prefix + this.token.text);
            if (valueTypeDef != null && valueTypeDef.IType != null && (valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_INT) || valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_BIT)))
            {
                value = ConversionUtils.Convert<decimal>(value);
            }
            NextToken();
        }
        else if (token.id == TokenId.StringLiteral)
        {
            if (valueTypeDef != null && (valueTypeDef.IType == null || !valueTypeDef.IType.IsDerivedFrom(ElementaryType.ANY_STRING)))
                throw ParseError(textPos, "Ожидается выражение типа '{0}'", valueTypeDef);
            // Surrounding whitespace is trimmed, then one quote of either kind is removed from
            // each end. The two quotes need not match, and inner quotes or escapes are left as
            // written.
            var str = token.text.Trim();
            if (str.StartsWith("'") || str.StartsWith("\""))
            {
                str = str.Substring(1);
            }
            if (str.EndsWith("'") || str.EndsWith("\""))
            {
                str = str.Substring(0, str.Length - 1);
            }
            value = str;
            NextToken();
        }
        else if (token.id == TokenId.Minus)
        {
            // A leading minus is consumed and the value is parsed again with prefix "-". Only the
            // based, integer and real literal branches apply the prefix.
            NextToken();
            return ParseInternal(valueTypeDef, endTokens, "-");
        }
        else
        {
            throw ParseError(textPos, "Недопустимое выражение '{0}'", token.text);
        }

        // Scalar typed values are passed to IType.CheckValue before they are returned. Arrays and
        // complex items skip this step because their elements and fields went through their own
        // ParseInternal calls, and the raw-text branches above return before reaching it.
        if (valueTypeDef != null && valueTypeDef.IType != null && !valueTypeDef.IsArray && valueTypeDef.ComplexTypeItem == null)
            valueTypeDef.IType.CheckValue(new Value(null, value));
        return value;
    }

    /// <summary>
    /// Parses "{ name = value, ... }" against a Struct item. Each field name is resolved by display
    /// name and stored under the field's RefName, and its value is parsed with the field's own type
    /// from its ValueTypeService. Fields may come in any order or be left out, a repeated name
    /// overwrites the earlier value, and "{}" or a trailing comma before the closing brace is
    /// accepted.
    /// </summary>
    private object ParseStruct(ValueTypeDef valueTypeDef)
    {
        if (valueTypeDef == null || valueTypeDef.ComplexTypeItem == null || !valueTypeDef.ComplexTypeItem.ItemType.Is(SchemeTypes.Struct))
            throw ParseError(textPos, Res2.TypeItemNotDefined);

        ValidateToken(TokenId.OpenBrace);
        NextToken();

        Dictionary<string, object> result = new Dictionary<string, object>();

        while (token.id == TokenId.Identifier)
        {
            var field = valueTypeDef.ComplexTypeItem.FindChildsByDisplayName(token.text, false).FirstOrDefault();
            if (field == null)
                throw ParseError(textPos, Res2.StructFieldNotFound, token.text);

            var key = field.RefName;

            NextToken();

            ValidateToken(TokenId.Equal);

            NextToken();
            var fieldDef = field.GetService<ValueTypeService>().ValueTypeDef;

            object fieldValue;
            // The StatusCode field of a system-parameter struct accepts a number or a status-code
            // name instead of its declared type.
            if (valueTypeDef.IsSystemParamStruct && key == nameof(IDataValue.StatusCode))
            {
                fieldValue = ParseStatusCode(EndStructTokens);
            }
            else
            {
                fieldValue = ParseInternal(fieldDef, EndStructTokens);
            }
            result[key] = fieldValue;

            if (token.id != TokenId.Comma)
                break;
            NextToken();
        }

        this.ValidateToken(TokenId.CloseBrace);
        NextToken();

        return result;
    }

    /// <summary>
    /// Parses "[a, b, n(c)]" into a dictionary indexed from 1, where "n(c)" repeats c n times.
    /// Example: "[1, 2(7), 3]" gives {1:1, 2:7, 3:7, 4:3}, and "[]" gives an empty dictionary.
    /// </summary>
    private object ParseArray(ValueTypeDef valueTypeDef)
    {
        if (valueTypeDef == null || !valueTypeDef.IsArray)
            throw ParseError(textPos, Res2.TypeItemNotDefined);

        var valueTypeDefItem = valueTypeDef.GetArrayElementDef();

        ValidateToken(TokenId.OpenBracket);
        NextToken();

        int index = 1;
        Dictionary<int, object> result = new Dictionary<int, object>();

        while (token.id != TokenId.CloseBracket)
        {
            int? repeat = null;
            // An integer followed by "(" is a repeat count. Otherwise the scanner position and
            // token are restored, so the integer is parsed again as an ordinary element.
            if (token.id == TokenId.IntegerLiteral)
            {
                var savePos = textPos;
                var saveToken = token;
                var num = token.text;
                NextToken();
                if (token.id == TokenId.OpenParen)
                {
                    repeat = int.Parse(num);
                    NextToken();
                }
                else
                {
                    SetTextPos(savePos);
                    token = saveToken;
                }
            }
            var fieldValue = ParseInternal(valueTypeDefItem, EndArrayTokens);
            // A repeat of 0 stores nothing, and the same object is stored under every repeated
            // index.
            for (int i = 0; i < (repeat ?? 1); i++)
            {
                result[index++] = fieldValue;
            }
            if (repeat != null)
            {
                ValidateToken(TokenId.CloseParen);
                NextToken();
            }

            // Elements are separated by commas, and a trailing comma before "]" is accepted; any
            // other token must be the closing bracket.
            if (token.id == TokenId.Comma)
            {
                NextToken();
            }
            else
            {
                ValidateToken(TokenId.CloseBracket);
            }
        }
        NextToken();

        return result;
    }

    /// <summary>
    /// Parses the whole text and rejects anything left over after the value, such as a second
    /// literal.
    /// </summary>
    public object Parse()
    {
        var value = ParseInternal(_valueTypeDef, EndTokens);
        if (token.id != TokenId.End)
            throw ParseError(textPos, "Недопустимое выражение '{0}'", token.text);
        return value;
    }

    public object Parse(Type netType)
    {
        // Scalars convert through Convert.ChangeType, e.g. "16#FF" with typeof(byte) gives
        // (byte)255.
        return Convert.ChangeType(Parse(), netType);
    }
}

/*
 * Translates between IEC 61131-3 elementary type names, such as DINT or LREAL, and .NET types in
 * both directions through two static lookup tables. STtoType upper-cases the name, looks it up,
 * and can return double for 64-bit integer types. It also maps sized STRING declarations to
 * string. TypeToST reverses the mapping and returns a fixed placeholder text for any type it does
 * not know.
 */
namespace SelbeLia.Scheme.Helper;

using AlvaVio.Library;
using AlvaVio.Library.Linq.ExpressionParser;
using Microsoft.CSharp.RuntimeBinder;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Properties;
using SelbeLia.Scheme.Services.ValueType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using TranslatorST.DataTypes;
using TranslatorST.Scanner;

public static class DataTypesHelper
{
    /// <summary>
    /// Keys are upper-case. Several aliases share one .NET type (DATE, DT and DATE_AND_TIME all
    /// give DateTime), so this map is not one-to-one and the inverse table has to choose a single
    /// name for each type.
    /// </summary>
    private static readonly Dictionary<string, System.Type> TranslatedTypes = new Dictionary<string, System.Type>()
    {
        { "BOOL", typeof (bool) },
        { "BYTE", typeof (byte) },
        { "ANY_DATE", typeof (DateTime) },
        { "DATE", typeof (DateTime) },
        { "DATE_AND_TIME", typeof (DateTime) },
        { "DT", typeof (DateTime) },
        { "ANY_INT", typeof (int) },
        { "DINT", typeof (int) },
        { "DWORD", typeof (uint) },
        { "INT", typeof (short) },
        { "ANY_REAL", typeof (double) },
        { "LINT", typeof (long) },
        { "LREAL", typeof (double) },
        { "LWORD", typeof (ulong) },
        { "REAL", typeof (float) },
        { "SINT", typeof (sbyte) },
        { "STRING", typeof (string) },
        { "ANY_STRING", typeof (string) },
        { "TIME", typeof (TimeSpan) },
        { "TIME_OF_DAY", typeof (TimeSpan) },
        { "TOD", typeof (TimeSpan) },
        { "UDINT", typeof (uint) },
        { "UINT", typeof (ushort) },
        { "ULINT", typeof (ulong) },
        { "USINT", typeof (byte) },
        { "WORD", typeof (ushort) },
        { "WSTRING", typeof (string) },
        { "REF_TO", typeof(long) },
    };

    /// <summary>
    /// Each .NET type maps back to one name, so a round trip can change the name: STtoType("DT")
    /// gives DateTime and TypeToST(DateTime) gives DATE_AND_TIME. Likewise uint comes back as
    /// DWORD, never UDINT, and unlisted types such as decimal get the placeholder.
    /// </summary>
    private static readonly Dictionary<System.Type, string> InverseTranslatedTypes = new Dictionary<System.Type, string>()
    {
        { typeof (bool), "BOOL" },
        { typeof (byte), "BYTE" },
        { typeof (DateTime), "DATE_AND_TIME" },
        { typeof (int), "DINT" },
        { typeof (uint), "DWORD" },
        { typeof (short), "INT" },
        { typeof (long), "LINT" },
        { typeof (double), "LREAL" },
        { typeof (ulong), "LWORD" },
        { typeof (float), "REAL" },
        { typeof (sbyte), "SINT" },
        { typeof (string), "STRING" },
        { typeof (TimeSpan), "TIME" },
        { typeof (ushort), "WORD" },
    };

    /// <summary>
    /// Returns null for a null, empty or unknown name. With isScadaCompatible set, names mapping to
    /// long or ulong (LINT, LWORD, ULINT, REF_TO) come back as double instead.
    /// </summary>
    public static System.Type STtoType(string STType, bool isScadaCompatible = false)
    {
        if (string.IsNullOrEmpty(STType)) return null;
        // The dictionary uses the default ordinal comparer, so case-insensitive lookup comes only
        // from this upper-casing; "dint" becomes "DINT" and finds int.
        string STType2 = STType.ToUpper();
        if (TranslatedTypes.TryGetValue(STType2, out System.Type ntype))
        {
            if (isScadaCompatible)
            {
                if (ntype == typeof(long) || ntype == typeof(ulong))
                {
                    return typeof(double);
                }
            }
            return ntype;
        }
        // Sized strings such as "STRING[80]" are not table keys. Any name that contains "STRING["
        // and ends with "]" maps to string, which also covers "WSTRING[10]".
        if (STType2.Contains("STRING[") && STType2[STType2.Length - 1] == ']')
        {
            return typeof(string);
        }

        return null;
    }

    public static string TypeToST(System.Type type)
    {
        // Never returns null: a null or unmapped type yields this placeholder text.
        string defValue = "[не найден]";
        if (type == null) return defValue;
        if (InverseTranslatedTypes.TryGetValue(type, out string ret))
        {
            return ret;
        }
        return defValue;
    }

}

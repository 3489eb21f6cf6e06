/*
 * Turns values from the ST and HMI project model into the strings and values the HTML5 generator
 * writes out: brush text into CSS colours, ST type names into type-hash codes and typed parameter
 * values, UIDs into id strings, and grid row or column sizes into layout tokens. All helpers are
 * static and keep no state, so they can be called in any order. ConvertBrush builds on
 * ConvertColor, which reports a bad colour and rethrows so ConvertBrush can fall back to
 * "transparent". ConvertToServerVar, GetDocumentById and ConvertCallPOUId all key on the ItemID
 * text that ConvertUID produces. Problems are passed as text to an optional OnMessage callback
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using SelbeLia.View.Generators.Html5.Properties;
using TranslatorST.Metadata;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Appearances;
using Color = System.Drawing.Color;
using Document = BelvaLia.Interpreters.Core.Elements.Document;

namespace SelbeLia.View.Generators.Html5.Bridge
{
    /// <summary>
    /// Stateless conversion helpers; several methods take an optional OnMessage callback that
    /// receives a readable warning when input is rejected and a fallback is used.
    /// </summary>
    internal static class BridgeConverter
    {
        #region ALL

        /// <summary>
        /// Codes returned by ConvertTypeHash; ConvertTypeHash never returns TYPEHASH_ENUM (5).
        /// </summary>
        internal const int TYPEHASH_UNDEFINED = 0;
        internal const int TYPEHASH_NUMBER = 1;
        internal const int TYPEHASH_FILETIME = 2;
        internal const int TYPEHASH_BOOLEAN = 3;
        internal const int TYPEHASH_STRING = 4;
        internal const int TYPEHASH_ENUM = 5;

        /// <summary>
        /// ST type names, matched case-sensitively by the switch statements below.
        /// </summary>
        internal const string ST_TYPE_BYTE = "BYTE";
        internal const string ST_TYPE_INT = "INT";
        internal const string ST_TYPE_DINT = "DINT";
        internal const string ST_TYPE_LINT = "LINT";
        internal const string ST_TYPE_SINT = "SINT";
        internal const string ST_TYPE_DWORD = "DWORD";
        internal const string ST_TYPE_LWORD = "LWORD";
        internal const string ST_TYPE_WORD = "WORD";
        internal const string ST_TYPE_UINT = "UINT";
        internal const string ST_TYPE_UDINT = "UDINT";
        internal const string ST_TYPE_ULINT = "ULINT";
        internal const string ST_TYPE_USINT = "USINT";
        internal const string ST_TYPE_REAL = "REAL";
        internal const string ST_TYPE_LREAL = "LREAL";
        internal const string ST_TYPE_BOOL = "BOOL";
        internal const string ST_DATE_AND_TIME = "DATE_AND_TIME";
        internal const string ST_TYPE_DATE = "DATE";
        internal const string ST_TYPE_DT = "DT";
        internal const string ST_TYPE_TIME = "TIME";
        internal const string ST_TYPE_TOD = "TOD";
        internal const string ST_TYPE_TIME_OF_DAY = "TIME_OF_DAY";
        internal const string ST_TYPE_STRING = "STRING";

        /// <summary>
        /// CSS keyword returned for a missing, explicitly transparent or unparsable brush.
        /// </summary>
        internal const string TRANSPARENT = "transparent";

        // Convert a brush 
        internal static string ConvertBrush(string brushDefinition, Action<string> OnMessage = null)
        {
            // Для строковых данных возращаем безотказное значение, если передано пустое или нераспознаваемое
            if (string.IsNullOrEmpty(brushDefinition) || brushDefinition.ToLower() == TRANSPARENT)
                return TRANSPARENT; // transparent

            // "Gradient" is also a separator, so "RadialGradient ..." yields a first token of
            // "Radial", and "Solid #FF0000" yields ["Solid", "#FF0000"].
            var spaceSplittingParameterList = brushDefinition.Split(new[] { " ", "Gradient" }, StringSplitOptions.RemoveEmptyEntries);

            try
            {
                // Сплошная заливка
                if (spaceSplittingParameterList.Length == 1
                    || (spaceSplittingParameterList[0].ToUpper().Trim() == "SOLID" && spaceSplittingParameterList.Length == 2))
                {
                    var overridedSynonymFormat = ConvertColor(spaceSplittingParameterList[spaceSplittingParameterList.Length - 1], OnMessage);
                    // Opaque colours get six hex digits and others get eight with alpha first:
                    // "#FF0000" gives "#FF0000", while "#80FF0000" (alpha 128) gives "#80FF0000".
                    if (overridedSynonymFormat.A == 255)
                    {
                        return string.Format("#{0:X2}{1:X2}{2:X2}", overridedSynonymFormat.R, overridedSynonymFormat.G, overridedSynonymFormat.B);
                    }
                    return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", overridedSynonymFormat.A, overridedSynonymFormat.R, overridedSynonymFormat.G, overridedSynonymFormat.B);
                }
                // Любой градиент 
                else if (spaceSplittingParameterList.Length > 2)
                {
                    // Радиальный градиент
                    if (String.Compare(spaceSplittingParameterList[0], "Radial") == 0)
                    {
                        try
                        {
                            // Tokens 1 to 6 are copied as text; fewer than seven tokens throws an
                            // index error that the inner catch turns into transparent.
                            var radialGradient = new RadialGradientBrush();

                            radialGradient.CenterX = spaceSplittingParameterList[1];
                            radialGradient.CenterY = spaceSplittingParameterList[2];
                            radialGradient.Fx = spaceSplittingParameterList[3];
                            radialGradient.Fy = spaceSplittingParameterList[4];
                            radialGradient.Rx = spaceSplittingParameterList[5];
                            radialGradient.Ry = spaceSplittingParameterList[6];

                            var colors = new List<Color>();
                            // Конвертирование цветов и дробных значений
                            for (var i = 3; i < spaceSplittingParameterList.Length; i++)
                            {
                                // Конвертирование дробных значений
                                var value = 0d;
                                if (!Double.TryParse(spaceSplittingParameterList[i], out value))
                                {
                                    // Конвертирование цветов
                                    colors.Add(ConvertColor(spaceSplittingParameterList[i], OnMessage));
                                }
                            }

                            // An empty colour list throws here, which also ends in transparent.
                            radialGradient.StartColor = colors[0];
                            radialGradient.FinishColor = colors[colors.Count - 1];
                            radialGradient.ColorsList = colors;
                        }
                        catch (Exception e)
                        {
                            OnMessage(
                                "Радиальный градиент был задан в неверном формате. Будет использован прозрачный цвет.");
                            return TRANSPARENT;
                        }
                    }
                    else
                    {
                        // Линейный градиент
                        var brush = new LinearGradientBrush();
                        // The first token is matched to a direction name ignoring case; an unknown
                        // name throws and the outer catch returns transparent.
                        brush.Direction =
                            (LinearGradientBrushDirection)
                                Enum.Parse(typeof(LinearGradientBrushDirection), spaceSplittingParameterList[0], true);

                        // Если это координаты
                        if (brush.Direction == LinearGradientBrushDirection.Coordinates)
                        {
                            // With Coordinates, tokens 1 to 4 are start and end points parsed with
                            // the current culture, and colours begin at token 5.
                            brush.StartX = Double.Parse(spaceSplittingParameterList[1]);
                            brush.StartY = Double.Parse(spaceSplittingParameterList[2]);
                            brush.EndX = Double.Parse(spaceSplittingParameterList[3]);
                            brush.EndY = Double.Parse(spaceSplittingParameterList[4]);

                            // Парсинг цветов
                            var colors = new List<Color>();
                            for (var i = 5; i < spaceSplittingParameterList.Length; i++)
                            {
                                colors.Add(ConvertColor(spaceSplittingParameterList[i], OnMessage));
                            }
                            brush.StartColor = colors[0];
                            brush.FinishColor = colors[colors.Count - 1];
                            brush.ColorsList = colors;
                        }
                        else
                        {
                            var colors = new List<Color>();
                            // For any other direction every token after the direction word is a
                            // colour.
                            for (var i = 1; i < spaceSplittingParameterList.Length; i++)
                            {
                                colors.Add(ConvertColor(spaceSplittingParameterList[i], OnMessage));
                            }
                            brush.StartColor = colors[0];
                            brush.FinishColor = colors[colors.Count - 1];
                            brush.ColorsList = colors;
                        }
                    }
                }
                else
                {
                    if (OnMessage != null)
                        OnMessage(String.Format(Resources.BridgeConverter_ConvertColor_Значение_цвета__0__не_поддерживается__Будет_использован_прозрачный_цвет, brushDefinition));
                    return TRANSPARENT; // transparent
                }
            }
            catch
            {
                if (OnMessage != null)
                    OnMessage(String.Format(Resources.BridgeConverter_ConvertColor_Значение_цвета__0__не_поддерживается__Будет_использован_прозрачный_цвет, brushDefinition));
                return TRANSPARENT; // transparent
            }
            // Only the gradient branches reach here: a gradient that parses without an exception
            // is returned as the original definition text.
            return brushDefinition;
        }

        /// <summary>
        /// Parses one colour token; unlike ConvertBrush it rethrows on failure, so each caller
        /// chooses its own fallback.
        /// </summary>
        private static Color ConvertColor(string value, Action<string> OnMessage = null)
        {
            try
            {
                // A null or empty value gives fully transparent black rather than an error.
                if (value == null)
                    return Color.FromArgb(0, 0, 0, 0);

                if (value.Length == 0)
                    return Color.FromArgb(0, 0, 0, 0);

                //#ffffff формат записи из StudioVM
                if (value.Length == 7)
                    return ColorTranslator.FromHtml(value);

                // Полупрозрачный цвет #782ece92
                if (value.Length > 0 && value[0] == '#')
                    return Color.FromArgb(int.Parse(value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber), ColorTranslator.FromHtml("#" + value.Substring(3)));

                // Solid #FFFFFF
                string[] items = value.Split(new[] { " ", "Solid" }, StringSplitOptions.RemoveEmptyEntries);
                // Otherwise ColorTranslator parses the last token, which also accepts named
                // colours.
                return ColorTranslator.FromHtml(items[items.Length - 1]); // Берем последний
            }
            catch (Exception ex)
            {
                // The value is reported before rethrowing, so ConvertBrush's catch may report the
                // same definition again.
                if (OnMessage != null)
                    OnMessage(String.Format(Resources.BridgeConverter_ConvertColor_Значение_цвета__0__не_поддерживается__Будет_использован_прозрачный_цвет, value));
                throw ex;
            }
        }
        #endregion  
      
        #region THMI2
        /// <summary>
        /// Copies a UID's identity, location and type data into a server variable element; Id is
        /// the ItemID text from ConvertUID, so it matches ids looked up by GetDocumentById.
        /// </summary>
        internal static ServerVariableElement ConvertToServerVar(UID uid)
        {
          var serverVarElement = new ServerVariableElement();
          serverVarElement.Id = ConvertUID(uid);
          serverVarElement.ItemId = uid.ItemID;
          serverVarElement.TaskNumber = uid.TaskNumber;
          serverVarElement.Path = uid.Path;

          serverVarElement.STType = uid.DataType.Name;
          serverVarElement.TypeHash = uid.DataType.TypeHash;

          return serverVarElement;
        }

        /// <summary>
        /// CR and LF are deleted, not escaped as in JsifyString, so the text joins onto one line
        /// with no separator.
        /// </summary>
        internal static string RemoveLineBreaks(string value)
        {
          return value
              .Replace(Environment.NewLine, string.Empty)
              .Replace("\r", string.Empty)
              .Replace("\n", string.Empty);
        }

        /// <summary>
        /// The backslash must be doubled before the other replacements. Otherwise the backslashes
        /// added for quotes and line ends would be doubled too. CR and LF characters become \r and
        /// \n escapes, so a single-quoted JS string stays on one line.
        /// </summary>
        internal static string JsifyString(this string value)
        {
          return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        /// <summary>
        /// Exact-case match: DATE_AND_TIME and TIME_OF_DAY are not listed and give
        /// TYPEHASH_UNDEFINED, while TIME and TOD count as numbers and DATE and DT as file times.
        /// </summary>
        internal static int ConvertTypeHash(string type)
        {
           switch (type)
           {
             case ST_TYPE_BYTE:
             case ST_TYPE_INT:
             case ST_TYPE_DINT:
             case ST_TYPE_LINT:
             case ST_TYPE_SINT:
             case ST_TYPE_DWORD:
             case ST_TYPE_LWORD:
             case ST_TYPE_WORD:
             case ST_TYPE_UINT:
             case ST_TYPE_UDINT:
             case ST_TYPE_ULINT:
             case ST_TYPE_USINT:
             case ST_TYPE_REAL:
             case ST_TYPE_LREAL:
             case ST_TYPE_TIME:
             case ST_TYPE_TOD:
               return TYPEHASH_NUMBER;
             case ST_TYPE_BOOL:
               return TYPEHASH_BOOLEAN;
             case ST_TYPE_DATE:
             case ST_TYPE_DT:
               return TYPEHASH_FILETIME;
             case ST_TYPE_STRING:
               return TYPEHASH_STRING;
           }

          return TYPEHASH_UNDEFINED;
        }


        /// <summary>
        /// Integer ST types that fit in Int32 become Int32; the 64-bit and unsigned 32-bit ones,
        /// like every date or time type, become Int64.
        /// </summary>
        internal static object ConverParameterValueBySTType(string type, string value, ProcessingContext ctx, Action<string> OnMessage = null)
        {
            switch (type)
            {
                case ST_TYPE_BYTE:
                case ST_TYPE_INT:
                case ST_TYPE_DINT:
                case ST_TYPE_SINT:
                case ST_TYPE_WORD:
                case ST_TYPE_UINT:
                case ST_TYPE_USINT:
                    return ConvertInt32(value);
                case ST_TYPE_REAL:
                case ST_TYPE_LREAL:
                    return ConvertDouble(value);
                case ST_TYPE_BOOL:
                    return ConvertBoolean(value);
                case ST_TYPE_LINT:
                case ST_TYPE_DWORD:
                case ST_TYPE_LWORD:
                case ST_TYPE_UDINT:
                case ST_TYPE_ULINT:
                case ST_TYPE_DATE:
                case ST_TYPE_DT:
                case ST_TYPE_TOD:
                case ST_DATE_AND_TIME:
                case ST_TYPE_TIME:
                case ST_TYPE_TIME_OF_DAY:
                    return ConvertLong(value);
                // STRING values are returned as given, whereas an unknown type at the end is
                // passed through JsifyString.
                case ST_TYPE_STRING:
                    return value;
                case "HMI.SolidColorType":
                case "HMI.GradientColorType":
                    return ConvertBrush(value, OnMessage);
                default:
                    {
                        // ctx is consulted only here: a type registered in the root node's enum
                        // table is read as its integer value.
                        if (type != null && ctx.RootNode.EnumsDataTypes.ContainsKey(type))
                        {
                            return ConvertInt32(value);
                        }
                        return JsifyString(value);
                    }
            }
        }

        /// <summary>
        /// Gives the UID's ItemID as text; this string is the id shared by server variables,
        /// documents and POU calls.
        /// </summary>
        internal static string ConvertUID(UID id)
        {
            // Casting to object makes this a reference check, bypassing any == operator that UID
            // may define.
            if ((object)id == null)
                return string.Empty;

            return id.ItemID.ToString();
        }

        internal static double ConvertDouble(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var val = 0.0d;
                // NumberStyles.Any with the current culture accepts group separators and a culture
                // decimal mark; text that cannot be parsed gives 0.
                Double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out val);
                return val;
            }
            return 0d;
        }

        internal static Int32 ConvertInt32(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var val = 0;
                // Text that cannot be parsed, or values outside the Int32 range, give 0.
                Int32.TryParse(value, out val);
                return val;
            }
            return 0;
        }

        internal static Int64 ConvertLong(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Int64 val = 0;
                // Parse failures and values outside Int64, such as a large ULINT, give 0.
                Int64.TryParse(value, out val);
                return val;
            }
            return 0;
        }

        /// <summary>
        /// Only "true" and "1" (any case) give true; "false", "0", null and any other text give
        /// false.
        /// </summary>
        internal static bool ConvertBoolean(string value)
        {
            if (String.Equals(value, "False", StringComparison.InvariantCultureIgnoreCase) || String.Equals(value, "0", StringComparison.InvariantCultureIgnoreCase))
                return false;
            if (String.Equals(value, "True", StringComparison.InvariantCultureIgnoreCase) || String.Equals(value, "1", StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Linear search returning the first document whose Id equals the UID's ItemID text, or
        /// null if none does.
        /// </summary>
        internal static Document GetDocumentById(IEnumerable<Document> docs, UID id)
        {
            foreach (var d in docs)
            {
                if (d.Id.Equals(ConvertUID(id)))
                    return d;
            }

            return null;
        }

        internal static string ConvertParameterRole(Parameter param)
        {
            string resultRole = string.Empty;
            // Only a null, empty or single-space role falls back to the tag; a role of two spaces
            // is kept.
            if (string.IsNullOrEmpty(param.Role) || param.Role == " ")
            {
                resultRole = param.Tag.ToString();
            }
            else
            {
                resultRole = param.Role;
            }
            return resultRole;
        }

        /// <summary>
        /// Joins both ItemID strings with an underscore, for example 12 and 7 give "12_7".
        /// </summary>
        internal static string ConvertCallPOUId(TranslatorST.Metadata.UID actionId, TranslatorST.Metadata.UID serverProrgamId)
        {
          return ConvertUID(actionId) + "_" + ConvertUID(serverProrgamId);
        }
        #endregion

       internal static string ConvertTableDefinition(string definition, Action<string> OnMessage = null)
        {
            // Lowercasing first lets "40PX" lose its unit in the Replace below and lets "AUTO"
            // match "auto".
            definition = definition == null ? null : definition.ToLower();

            if (string.IsNullOrEmpty(definition) || definition == "*")
            {
                return "*";
            }

            //если указано значение '2*'
            if (Regex.Match(definition, @"\d{1,}\*", RegexOptions.IgnoreCase).Success)
            {
                return definition;
            }

            //если указано значение '40px'
            if (Regex.Match(definition, @"\d{1,}px", RegexOptions.IgnoreCase).Success || Regex.IsMatch(definition, @"^\d+$"))
            {
                return definition.Replace("px", "");
            }

            //если указано значение '40%'
            if (Regex.Match(definition, @"\d{1,}%", RegexOptions.IgnoreCase).Success)
            {
                return definition;
            }

            //если указано значение 'auto'
            if (definition == "auto")
            {
                return definition;
            }

            // Anything unrecognised is reported and replaced by "auto".
            if (OnMessage != null)
                OnMessage(String.Format("Формат строки/столбца задан неверно {0}", definition));

            return "auto";
        }
    }

   /// <summary>
   /// Derives from NullReferenceException, so any catch for NullReferenceException also catches it;
   /// each constructor only passes its arguments to the base.
   /// </summary>
   internal class ConnectionNotSupportedException : NullReferenceException
   {
     public ConnectionNotSupportedException(string message) : base(message)
     {
     }

     public ConnectionNotSupportedException()
     {
     }

     public ConnectionNotSupportedException(string message, Exception inner) : base(message, inner)
     {
     } 
   }

  
  
}

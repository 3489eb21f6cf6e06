/*
 * Holds, in global state, the parsed library units and a string-to-string map of translated
 * libraries; both are null until something assigns them.
 */
using System.Collections.Generic;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using TranslatorST.Variables;

namespace TranslatorST
{
  public static class LibMngr
  {
    public static List<ParserInternalForm> Libs { get; set; }
    public static Dictionary<string, string> TranslstedLibs { get; set; }
  }
}

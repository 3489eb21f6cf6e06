/*
 * Emits a call to an extensible standard function as Lua that runs under pcall and keeps the
 * result in a temporary, and returns only that temporary's name for use in the enclosing
 * expression. The statements go straight into the current code generator's FileStructure, ahead of
 * the expression that uses them. The order is fixed: declare the temporary, make the protected
 * call (guarded by EN when present), then an if/else. On success it adjusts the result to the
 * return type and copies the success flag to ENO. On failure it stores a fallback value and sets
 * ENO false.
 */
using System.Collections.Generic;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.ExtendableStandartFunction;
using TranslatorST;
using static TranslatorST.Settings;
using STtoLua.StatementTranslators;
using System.Text;

namespace STtoLua.ExpressionTranslators
{
  public class ExtandableStandartFunctionInvacationTranslator : IExpressionTranslator
  {
    private readonly Invocation Invocation;
    public ExtandableStandartFunctionInvacationTranslator(Invocation invocation)
    {
      Invocation = invocation;
    }

    public string Translate()
    {
      string funcName = Invocation.Function.TranslatedName;
      System.Text.StringBuilder invocation = new System.Text.StringBuilder();
      for (int i = 0; i < Invocation.Parameters.Count; i++)
      {
        // Every argument is cast to the one ParameterType and joined with commas, so three
        // parameters give "a,b,c".
        invocation.Append(Invocation.Function.ParameterType.TypePrinter.CastExpression(Invocation.Parameters[i]));
        if (i != Invocation.Parameters.Count - 1)
          invocation.Append(",");
      }
      TempVarDeclaration tempVarDeclaration = StatementManager.CurrentManager.GetTempVarDeclaration();
      // This flag receives pcall's first result, true when the call did not raise an error, and
      // the temporary receives the function's return value.
      string potentialError = "__TempValueEnO";
      // With EN, the call runs only when EN is true. Otherwise the flag is set to false, so the
      // else branch below is taken.
      if (Invocation.EN != null)
      {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(tempVarDeclaration.Declaration);
        sb.AppendFormat("if {0} then ", Invocation.EN.ParameterTranslator.AsFuncArgument());
        sb.AppendFormat("{0}, {1} = ", potentialError, tempVarDeclaration.Result);
        // pcall takes the function followed by its arguments, so the argument list needs a leading
        // comma and is left out when the function declares no parameters.
        sb.AppendFormat("pcall( {0}{1})", funcName, Invocation.Function.Params.Count == 0 ? string.Empty : (", " + invocation));
        sb.AppendFormat("else {0} = false end ", potentialError);

        FileStructure.Append(sb.ToString());
      }
      else
      {
        StringBuilder inv = new StringBuilder();
        inv.AppendFormat(tempVarDeclaration.Declaration);
        inv.AppendFormat("{0}, {1} = ", potentialError, tempVarDeclaration.Result);
        inv.AppendFormat("pcall( {0}{1}); ", funcName, Invocation.Function.Params.Count == 0 ? string.Empty : (", " + invocation));
        FileStructure.Append(inv.ToString()); 
      }
      var invoсation = new StringBuilder("if " + potentialError + " then ");
      // Parameter and result are both the temporary, so a matching function rewrites it in place,
      // for example " tmp = StandardFunctions.ADJUST_TO_TYPE(tmp, size, signed); ". For other
      // functions the success branch holds only the ENO assignment.
      GenerateAdjustmentFunction(Invocation.Function, Invocation.ReturnedType, tempVarDeclaration.Result,
        tempVarDeclaration.Result, ref invoсation);
      if (Invocation.ENO != null) 
        invoсation.AppendFormat("{0} = {1}; ", Invocation.ENO.OutputVariable.VariableTranslator.AsTarget(), potentialError);
      
      invoсation.AppendFormat(" else ");
      // ParamValueOnError is one-based: 1 gives Parameters[0] as the fallback value on error,
      // while 0 gives -1 and falls back to the return type's default value.
      var paramValueOnError = Invocation.Function.ParamValueOnError - 1;
      invoсation.AppendFormat("{0} = {1}; ", tempVarDeclaration.Result,  paramValueOnError >= 0 ? Invocation.Function.ParameterType.TypePrinter.CastExpression(Invocation.Parameters[paramValueOnError]) : Invocation.CheckOp().DefaultValue.Translate());
      if (Invocation.ENO != null) 
        invoсation.Append(Invocation.ENO.OutputVariable.VariableTranslator.Assign(Value.FALSE) + "; ");

      invoсation.Append("end; ");
      FileStructure.Append(invoсation.ToString());
      // The caller embeds this name where the call appeared; the computed value is already in
      // place from the statements above.
      return tempVarDeclaration.Result;
    }

    protected FileStructure FileStructure
    {
      get { return Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure; }
    }

    /// <summary>
    /// Functions are looked up first by their ST name; the value names the Lua helper that fits an
    /// integer result.
    /// </summary>
    private static readonly Dictionary<string, string> AdjustmentFunctionsInt = new Dictionary<string, string>() {
        { "ADD", "ADJUST_TO_TYPE" },
        { "SUB", "ADJUST_TO_TYPE" },
        { "MUL", "ADJUST_TO_TYPE" },
        { "EXPT","ADJUST_TO_TYPE" },
        { "DIV", "ADJUST_TO_TYPE" },
        { "MOD", "ADJUST_TO_TYPE" },
        { "ABS", "ADJUST_TO_TYPE" } };

    /// <summary>
    /// This table is consulted only when the ST name misses, using the translated name with the
    /// "StandardFunctions." prefix removed.
    /// </summary>
    private static readonly Dictionary<string, string> AdjustmentFunctionsTranslatedInt = new Dictionary<string, string>() {
        { "REAL_TO_INT", "ADJUST_TO_TYPE" },
        { "MOVE", "ADJUST_TO_TYPE" } };

    /// <summary>
    /// MOD is absent here, so real-typed MOD results are not adjusted.
    /// </summary>
    private static readonly Dictionary<string, string> AdjustmentFunctionsReal = new Dictionary<string, string>() {
        { "ADD", "ADJUST_TO_TYPE_REAL" },
        { "SUB", "ADJUST_TO_TYPE_REAL" },
        { "MUL", "ADJUST_TO_TYPE_REAL" },
        { "EXPT", "ADJUST_TO_TYPE_REAL"  },
        { "DIV", "ADJUST_TO_TYPE_REAL" },
        { "ABS", "ADJUST_TO_TYPE_REAL" } };

    private static readonly Dictionary<string, string> AdjustmentFunctionsTranslatedReal = new Dictionary<string, string>() {
        { "MOVE", "ADJUST_TO_TYPE_REAL" } };

    /// <summary>
    /// Appends a call that fits a numeric value to the return type and returns true, or appends
    /// nothing and returns false for non-numeric types and unlisted functions. An empty result
    /// writes the bare call expression without an assignment or a trailing semicolon.
    /// </summary>
    internal static bool GenerateAdjustmentFunction(IFunction function, TranslatorST.IType returnType, string parameter, string result, ref System.Text.StringBuilder invoсation)
    {
      bool ret = false;
      bool Assign = result.Length > 0;
      string accessKey = "";
      if (returnType.IsIntegral || returnType.IsReal)
      {
        Dictionary<string, string> funcDictet = returnType.IsIntegral ? AdjustmentFunctionsInt : AdjustmentFunctionsReal;
        if (funcDictet.ContainsKey(function.Name))
        {
          accessKey = funcDictet[function.Name];
        }
        else
        {
          Dictionary<string, string> funcDictetTrans = returnType.IsIntegral ? AdjustmentFunctionsTranslatedInt : AdjustmentFunctionsTranslatedReal;
          string funcName = function.TranslatedName;
          funcName = funcName.Replace("StandardFunctions.", "");
          if (funcDictetTrans.ContainsKey(funcName))
            accessKey = funcDictetTrans[funcName];
        }
      }
      if (accessKey != "")
      {
        accessKey = "StandardFunctions." + accessKey;
        if (Assign) 
          invoсation.AppendFormat(" {0} = ", result);
        if (returnType.IsIntegral)
          //   value = StandardFunctions.ADJUST_TO_TYPE(value, 4, 1);
          invoсation.AppendFormat("{0}({1}, {2}, {3})", accessKey, parameter, returnType.SizeOf, returnType.IsSigned ? 1 : 0);
        else
          // value = StandardFunctions.ADJUST_TO_TYPE_REAL(value, 8);
          invoсation.AppendFormat("{0}({1}, {2})", accessKey, parameter, 8);
        if (Assign) 
          invoсation.Append("; ");
        ret = true;
      }
      return ret;
    }
  }
}

/*
 * A singleton factory that the expression model calls to get the Lua translator for each kind of
 * expression node, variable access and call parameter. Each method only wraps the given node in a
 * new translator of the matching class. As a result the factory keeps no state, and each request
 * yields a fresh translator bound to that one node. The single instance is reached through
 * GetExpressionTranslators, and the private constructor prevents any others.
 */
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.ExtendableStandartFunction;
using static TranslatorST.FunctionBlocks.MUX;
using TranslatorST.Variables;

namespace STtoLua.ExpressionTranslators
{
  public class ExpressionTranslators : IExpressionTranslators
  {
    #region [.singelton.]

    /// <summary>
    /// Set once by the property initializer; there is no setter, so every caller gets the same
    /// instance.
    /// </summary>
    public static ExpressionTranslators GetExpressionTranslators { get; } = new ExpressionTranslators();

    private ExpressionTranslators()
    {
    }

    #endregion [.singelton.]

    #region [.IExpressionTranslators.]

    /// <summary>
    ///   Произнести вызов пользовательской функции с формальными параметрами 
    /// </summary>
    public IExpressionTranslator GetFormalUserFunctionInvocationTranslator(FormalUserFunctionInvocation formalUserFunctionInvocation)
    {
      return new FormalUserFunctionInvocationTranslator(formalUserFunctionInvocation);
    }

    /// <summary>
    /// Произнести вызов расширяемые стандартные функции
    /// </summary>
    public IExpressionTranslator GetExtandibleStandartFunctionInvocationTranslator(Invocation invocation)
    {
      // Invocation is the nested type imported from ExtendableStandartFunction. Its translator
      // writes the protected call into the current file and returns only the name of a temporary.
      return new ExtandableStandartFunctionInvacationTranslator(invocation);
    }    
    
    /// <summary>
    /// Произнести вызов пользовательской функции без формальных параметров
    /// </summary>
    public IExpressionTranslator GetInformalUserFunctionInovacationTranslator(InformalUserFunctionInvocation informalUserFunctionInvocation)
    {
      return new InformalUserFunctionInvocationTranslator(informalUserFunctionInvocation);
    }

    /// <summary>
    /// Произнести массиы
    /// </summary>
    public IVariableTranslator GetArrayVariableTranslator(ArrayVariable arrayVariable)
    {
      // Array and structure accesses get variable translators, which offer Assign and AsTarget as
      // well as reading.
      return new ArrayVariableTranslator(arrayVariable);
    }
    /// <summary>
    /// Произнесение структур
    /// </summary>
    public IVariableTranslator GetStructureVariableTranslator(StructureVariable structureVariable)
    {
      return new StructureVariableTlanslator(structureVariable);
    }

    public IExpressionTranslator GetPolizListExpressionTranslator(ExpressionPolizList polizList)
    {
      return new PolizListExpressionTranslator(polizList);
    }

    public IExpressionTranslator GetBoolBiOperatorTranslators(BoolBiOperator boolBiOperator)
    {
      return new BoolBiOperatorTranlsator(boolBiOperator);
    }

    public IExpressionTranslator GetMultiOperatorTranslator(MultiOperator multiOperator)
    {
      return new MultiOperatorTranslator(multiOperator);
    }

    public IExpressionTranslator GetUnaryOperatorTranslator(UnaryOperator unaryOperator)
    {
      return new UnaryOperatorTranslator(unaryOperator);
    }

    public IExpressionTranslator GetMUXInvocationTranslator(MUXInvocation muxInvocation)
    {
      return new MUXInvocationTranslator(muxInvocation);
    }

    /// <summary>
    /// Биторое представление переменных.
    /// </summary>
    public IVariableTranslator GetBitVariableTranslator(BitVariable bitVariable)
    {
      // A bit access also gets a variable translator, but that translator throws on AsTarget, so
      // it supports only reading and Assign.
      return new BitVariableTranslater(bitVariable);
    }

    public IParameterTranslator GetOutputParameterTranslator(OutputParameter outputParameter)
    {
      // An output parameter prints its init value as an argument and assigns its result afterward;
      // its reference form throws.
      return new OutputParameterTranslator(outputParameter);
    }

    public IParameterTranslator GetInputParameterTranslator(InputParameter inputParameter)
    {
      return new InputParameterTranslator(inputParameter);
    }

    #endregion [.IExpressionTranslators.]
  }
}

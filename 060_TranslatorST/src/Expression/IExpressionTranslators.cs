/*
 * Factory that supplies a translator for each kind of expression node: function invocations,
 * operators, MUX calls, postfix expression lists, special variables and parameters. Invocation and
 * MUXInvocation are nested types brought in through the using static lines. The kind of node
 * decides the return type. Expressions get IExpressionTranslator, variables get
 * IVariableTranslator, and parameters get IParameterTranslator. Names are kept as spelled, because
 * implementations must match them exactly.
 */
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.ExtendableStandartFunction;
using static TranslatorST.FunctionBlocks.MUX;
using TranslatorST.Variables;

namespace TranslatorST.Expression
{
    public interface IExpressionTranslators
    {
        IExpressionTranslator GetFormalUserFunctionInvocationTranslator(FormalUserFunctionInvocation formalUserFunctionInvocation);
        IExpressionTranslator GetExtandibleStandartFunctionInvocationTranslator(Invocation invocation);
        IExpressionTranslator GetInformalUserFunctionInovacationTranslator(InformalUserFunctionInvocation informalUserFunctionInvocation);
        /// <summary>
        /// Array, structure and bit variables get variable translators, which can also produce
        /// assignment and target text, not only a value expression.
        /// </summary>
        IVariableTranslator GetArrayVariableTranslator(ArrayVariable arrayVariable);
        IVariableTranslator GetStructureVariableTranslator(StructureVariable structureVariable);
        IExpressionTranslator GetPolizListExpressionTranslator(ExpressionPolizList polizList);
        IExpressionTranslator GetBoolBiOperatorTranslators(BoolBiOperator boolBiOperator);
        IExpressionTranslator GetMultiOperatorTranslator(MultiOperator multiOperator);
        IExpressionTranslator GetUnaryOperatorTranslator(UnaryOperator unaryOperator);
        IExpressionTranslator GetMUXInvocationTranslator(MUXInvocation muxInvocation);
        IVariableTranslator GetBitVariableTranslator(BitVariable bitVariable);
        IParameterTranslator GetOutputParameterTranslator(OutputParameter outputParameter);
        IParameterTranslator GetInputParameterTranslator(InputParameter inputParameter);
    }
}

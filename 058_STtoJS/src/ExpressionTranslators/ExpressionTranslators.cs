/*
 * Implements the expression-translator factory used by the ST front end. For each kind of syntax
 * node (invocations, array, structure and bit variables, operator forms, MUX and parameters) it
 * returns a JavaScript translator object. Each Get method builds a new translator around the node
 * it receives, with no caching, so translators hold no state between nodes. One shared instance is
 * reached through GetExpressionTranslators.
 */
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.ExtendableStandartFunction;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;
using TranslatorST.Var;
using TranslatorST.DataTypes;

namespace STtoJS.ExpressionTranslators
{
    public class ExpressionTranslators : IExpressionTranslators
    {
        /// <summary>
        /// Built once when the type is initialised. The private constructor below keeps this the
        /// only instance.
        /// </summary>
        private static readonly ExpressionTranslators expressionTranslators = new ExpressionTranslators();
        private ExpressionTranslators() { }

        public static ExpressionTranslators GetExpressionTranslators { get { return expressionTranslators; } }

        public IExpressionTranslator GetFormalUserFunctionInvocationTranslator(
            FormalUserFunctionInvocation formalUserFunctionInvocation)
        {
            return new FormalUserFunctionInvocationTranslator(formalUserFunctionInvocation);
        }

        /// <summary>
        /// Every extendable standard function call gets the same translator type, whatever function
        /// it names.
        /// </summary>
        public IExpressionTranslator GetExtandibleStandartFunctionInvocationTranslator(Invocation invocation)
        {
            return new ExtandableStandartFunctionInvacationTranslator(invocation);
        }

        public IExpressionTranslator GetInformalUserFunctionInovacationTranslator(
            InformalUserFunctionInvocation informalUserFunctionInvocation)
        {
            return new InformalUserFunctionInvocationTranslator(informalUserFunctionInvocation);
        }

        public IVariableTranslator GetArrayVariableTranslator(ArrayVariable arrayVariable)
        {
            return new ArrayVariableTranslator(arrayVariable);
        }

        public IVariableTranslator GetStructureVariableTranslator(StructureVariable structureVariable)
        {
            return new StructureVariableTlanslator(structureVariable);
        }

        /// <summary>
        /// A postfix-ordered expression list is handed to its own translator, separate from the
        /// operator translators.
        /// </summary>
        public IExpressionTranslator GetPolizListExpressionTranslator(ExpressionPolizList polizList)
        {
            return new PolizListExpressionTranslator( polizList);
        }

        public IExpressionTranslator GetBoolBiOperatorTranslators(BoolBiOperator boolBiOperator)
        {
            return new BoolBiOperatorTranlsator(boolBiOperator);
        }

        /// <summary>
        /// Operators with more than two operands get a separate translator from the two-operand
        /// comparison and logical ones.
        /// </summary>
        public IExpressionTranslator GetMultiOperatorTranslator(MultiOperator multiOperator)
        {
            return new MultiOperatorTranslator(multiOperator);
        }

        public IExpressionTranslator GetUnaryOperatorTranslator(UnaryOperator unaryOperator)
        {
            return new UnaryOperatorTranslator(unaryOperator);
        }

        /// <summary>
        /// MUX calls use a dedicated translator, not the generic extendable standard-function
        /// translator.
        /// </summary>
        public IExpressionTranslator GetMUXInvocationTranslator(TranslatorST.FunctionBlocks.MUX.MUXInvocation muxInvocation)
        {
            return new MUXInvocationTranslator(muxInvocation);
        }
        /// <summary>
        /// The returned translator supports reading and assigning a bit, but not AsTarget.
        /// </summary>
        public IVariableTranslator GetBitVariableTranslator(BitVariable bitVariable)
        {
            return new BitVariableTranslater(bitVariable);
        }

        /// <summary>
        /// Output and input parameters use separate parameter translators, not variable
        /// translators.
        /// </summary>
        public IParameterTranslator GetOutputParameterTranslator(OutputParameter outputParameter)
        {
            return new OutputParameterTranslator(outputParameter);
        }

        public IParameterTranslator GetInputParameterTranslator(InputParameter inputParameter)
        {
            return new InputParameterTranslator(inputParameter);
        }
    }
}

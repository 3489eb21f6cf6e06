/*
 * Represents a formal output assignment in a call: PreExpression names the callee's output, and
 * OutputVariable receives its value. CheckOp works out which callee parameter the left side refers
 * to. It opens a temporary parser scope that wraps each parameter in a ParameterVarProxy,
 * type-checks the left side, and takes the single proxy marked as checked. The resolved proxy is
 * kept in Parameter with its name in VarName. SetParameter later retargets that proxy to a
 * same-named entry of another parameter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class OutputParameter : IParameter
    {
        public readonly IVariable OutputVariable;
        public readonly IExpression PreExpression;
        /// <summary>
        /// Used only inside CheckOp to push and pop the temporary scope, and excluded from
        /// serialization.
        /// </summary>
        [NonSerialized] private readonly BaseParser.ParserStateClass _parserState;

        internal OutputParameter(IExpression preExpression, IVariable outputVariable, BaseParser.ParserStateClass parserState)
        {
            PreExpression = preExpression;
            OutputVariable = outputVariable;
            _parserState = parserState;
        }

        public IType CheckExpressionType()
        {
            return OutputVariable.CheckOp();
        }

        public Exception CheckOp(List<IVar> parameters, string pouName)
        {
            IType outputType;
            ParameterVarProxy parameterVar = null;
            try
            {
                var varName = "";
                // When the left side is a plain name, that name is kept so the parameter it
                // matches can serve as a fallback below.
                if (PreExpression is PouAsVariable pavar)
                {
                    varName = pavar.ToString();
                }

                _parserState.PushNewScope();
                foreach (var par in parameters)
                {
                    var isCurrent = string.Equals(par.Name, varName, StringComparison.OrdinalIgnoreCase);
                    IgnoreKeyCaseDictionary<IVar> scope = _parserState.ReadableScopes.Peek();
                    // If the scope already holds a proxy under this name, that proxy is retargeted
                    // instead of a second one being added.
                    if (scope.ContainsKey(par.Name))
                    {
                        ((ParameterVarProxy)scope[par.Name]).SetVar(par);
                        if (isCurrent) parameterVar = (ParameterVarProxy)scope[par.Name];
                        continue;
                    }

                    var parameterVarProxy = new ParameterVarProxy(par);
                    _parserState.AddCurReadVar(par.Name, parameterVarProxy);
                    if (isCurrent) parameterVar = parameterVarProxy;
                }

                // Type-checking the left side calls CheckOp on every proxy it reads, which sets
                // that proxy's IsChecked flag.
                outputType = PreExpression.CheckOp();
                var checkedParameters = _parserState.ReadableScopes.Peek().Values.OfType<ParameterVarProxy>().Where(varProxy => varProxy.IsChecked).ToList();
                // Fallback: if no proxy was marked but the left side still produced a type and
                // named a parameter, that parameter is used.
                if (checkedParameters.Count == 0 && outputType != null && parameterVar != null) checkedParameters.Add(parameterVar);
                // Exactly one parameter must be referenced; an expression that reads two
                // parameters, or none that can be resolved, is reported as an incorrect output
                // expression.
                if (checkedParameters.Count != 1) return new SemanticErrorMessage(null, null, "ST.SemanticError.FormalInvocation.IncorrectOutputExpression");
                Parameter = checkedParameters[0];
            }
            catch (Exception e)
            {
                // Any exception from the scope setup or the type check is returned as the result
                // instead of being thrown.
                return e;
            }
            finally
            {
                // Runs on every path, including the early error returns, so the scope pushed above
                // is always removed.
                _parserState.PopNewScope();
            }

            // The remaining checks run after the scope is popped. The target must accept the
            // output's type, must be updatable, and the resolved parameter must be declared as an
            // output.
            if (!OutputVariable.CheckOp().IsAssignableFrom(outputType))
                return new SemanticErrorMessage("ST.SemanticError.IncorretTypeOfAssigment", null, "{0} {1} {2}",
                    OutputVariable.CheckOp().ToString(), FixedLexeme.AssignmentOperator.FixedWord,
                    outputType.ToString());
            if (!OutputVariable.Updatable()) return new SemanticErrorMessage(null, null, "ST.SemanticError.VarIsReadonly", OutputVariable.ToString());
            return Parameter.Access != AccessEnum.Output
                ? new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalVarInFormalInvocation", VarName, pouName)
                : null;
        }

        public Exception CheckOp(List<IVar> parameters, string pouName, out int weight)
        {
            // Output assignments always report a weight of 0.
            weight = 0;
            return CheckOp(parameters, pouName);
        }

        public Exception CheckOp(ParameterManager paramsManager, string pouName)
        {
            var checkedParams = paramsManager.GetParameters();
            return CheckOp(checkedParams, pouName);
        }

        public string VarName { get; private set; }

        private ParameterVarProxy _parameter;

        public ParameterVarProxy Parameter
        {
            get => _parameter;
            private set
            {
                _parameter = value;
                // VarName keeps the name of the last non-null parameter; assigning null leaves it
                // unchanged.
                if (value != null) VarName = value.Name;
            }
        }

        IVar IParameter.Parameter => Parameter;

        public IParameterTranslator ParameterTranslator => Settings.GetTranslationSettings.ExpressionTranslators.GetOutputParameterTranslator(this);
        public void SetParameter(IEnumerable<IVar> parameters)
        {
            // The name is matched case-insensitively, as in CheckOp. When nothing matches, the
            // proxy keeps its current target.
            var prm = parameters.FirstOrDefault(var => string.Equals(var.Name, VarName, StringComparison.OrdinalIgnoreCase));
            if (prm != null) Parameter.SetVar(prm);
        }

        public override string ToString()
        {
            return PreExpression.ToString() + FixedLexeme.Set + OutputVariable;
        }
    }
}

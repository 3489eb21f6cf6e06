/*
 * Models one name := expression argument of a formal call. The two CheckOp overloads resolve the
 * name, either against a list of variables or through a ParameterManager. Both accept only Input
 * or InputOutput access, and InputOutput also requires a variable expression. The type check is
 * delegated to Assigment.AssigmentCheck. The resolved variable is kept in Parameter for the
 * translator, and setting it rewrites VarName to the declared spelling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class InputParameter : IParameter
    {
        private IVar _parameter;

        public string VarName { get; private set; }
        public IExpression Expression { get; }

        internal InputParameter(String varName, IExpression expression)
        {
            VarName = varName;
            Expression = expression;
        }

        public IType CheckExpressionType()
        {
            return Expression.CheckOp();
        }

        /// <summary>
        /// Weight starts at 1000 for every early return, and AssigmentCheck overwrites it on the
        /// success path. Parameter is assigned before the access check, so a rejected output
        /// parameter, or null for an unknown name, stays stored.
        /// </summary>
        public Exception CheckOp(List<IVar> parameters, String pouName, out int weight)
        {
            var exception = new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalVarInFormalInvocation", VarName, pouName);
            weight = 1000;
            Parameter = parameters.Find(v => string.Equals(v.Name, VarName, StringComparison.OrdinalIgnoreCase));
            if (Parameter == null)
            {
                return exception;
            }

            switch (Parameter.Access)
            {
                case AccessEnum.Input:
                {
                    break;
                }
                // An in-out argument must be an IVariable expression, otherwise the call is
                // rejected with the output-parameter error.
                case AccessEnum.InputOutput:
                {
                    if (!(Expression is IVariable))
                    {
                        return new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalOutputParameterOf", pouName);
                    }
                    break;
                }
                default:
                {
                    return exception;
                }
            }
            // Assumes the resolved IVar also implements IVariable, or the cast throws.
            return Statement.Assigment.AssigmentCheck((IVariable)Parameter, Expression, out weight);
        }

        /// <summary>
        /// This overload computes no weight, and it can also resolve EN and ENO through the
        /// manager. A failed lookup leaves any earlier Parameter in place.
        /// </summary>
        public Exception CheckOp(ParameterManager paramsManager, String pouName)
        {
            var exception = new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalVarInFormalInvocation", VarName, pouName);

            var param = paramsManager.GetParameterByName(VarName);
            if (param == null)
            {
                return exception;
            }
            Parameter = param;

            switch (Parameter.Access)
            {
                case AccessEnum.Input:
                    {
                        break;
                    }
                case AccessEnum.InputOutput:
                    {
                        if (!(Expression is IVariable))
                        {
                            return new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalOutputParameterOf", pouName);
                        }
                        break;
                    }
                default:
                    {
                        return exception;
                    }
            }
            return Statement.Assigment.AssigmentCheck((IVariable)Parameter, Expression);
        }

        /// <summary>
        /// Setting a non-null variable replaces VarName with its declared name. For example, "in1"
        /// written in the call becomes "IN1" once matched without case.
        /// </summary>
        public IVar Parameter
        {
            get { return _parameter; }
            private set { _parameter = value;
                if (value != null)
                {
                    VarName = value.Name;
                }
            }
        }

        public IParameterTranslator ParameterTranslator
        {
            get { return Settings.GetTranslationSettings.ExpressionTranslators.GetInputParameterTranslator(this); }
        }

        /// <summary>
        /// Takes the first case-insensitive name match. When nothing matches, the previous
        /// Parameter and VarName are kept.
        /// </summary>
        public void SetParameter(IEnumerable<IVar> parameters)
        {
            var parameter = parameters.FirstOrDefault(var => string.Equals(var.Name, VarName, StringComparison.OrdinalIgnoreCase));
            if (parameter != null)
            {
                Parameter = parameter;
            }
        }

        public override string ToString()
        {
            // Reassembles the argument as name, assignment lexeme and expression text.
            return VarName + FixedLexeme.AssignmentOperator + Expression;
        }
    }
}

/*
 * Stands in for a function named by a dotted name and forwards each IFunction member to the
 * function it resolves to on first use. Resolution runs through PouName with functions as the
 * preferred kind and is cached after success. It fails with a semantic error if the name does not
 * end on a function. The IDeclaration members are not supported here and throw.
 */
using System;
using System.Collections.Generic;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;
 
namespace TranslatorST.NameSpace
{
    /// <summary>
    /// Описывает переменную (POU), которая определяет функцию
    /// </summary>
    [Serializable]
    class PouAsFunction : IFunction
    {
        private readonly PouName _pouName;
        private IFunction _function;

        public PouAsFunction(PouName pouName)
        {
            _pouName = pouName;
        }

        IFunction Function => _function ?? CreateFunction();

        /// <summary>
        /// Any leftover names mean the lookup stopped on some earlier object, so the name does not
        /// denote a function even if that object is one.
        /// </summary>
        protected IFunction CreateFunction()
        {
            _pouName.GetPou<IFunction>();
            if (!(_pouName.POU is IFunction) || _pouName.RestNames.Length > 0)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.UnknownFunction", new[] { _pouName.ToString() });
            return _function = (IFunction)_pouName.POU;
        }

        /// <summary>
        /// Declaring through this proxy is rejected; these members throw instead of reaching the
        /// resolved function.
        /// </summary>
        void IDeclaration.CheckDeclare() => throw new NotSupportedException();

        string IDeclaration.Declare() => throw new NotSupportedException();

        object IDeclaration.Tag
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        string IFunction.Name => Function.Name;

        IFucntionPrinter IFunction.FunctionPrinter => Function.FunctionPrinter;

        string IFunction.TranslatedName => Function.TranslatedName;

        DataType IFunction.ReturnedType => Function.ReturnedType;

        List<IVar> IFunction.Params => Function.Params;

        int IFunction.ParamValueOnError => Function.ParamValueOnError;

        IExpression IFunction.CreateFormalFunctionInvocation(List<IParameter> assigments, List<IParameter> specialCase, IType returnType)
            => Function.CreateFormalFunctionInvocation(assigments, specialCase, returnType);

        IExpression IFunction.CreateInformalFunctionInvocation(List<IExpression> parameters, IType returnType)
            => Function.CreateInformalFunctionInvocation(parameters, returnType);

        /// <summary>
        /// These checks are public on the class, yet they still trigger resolution and may throw
        /// the semantic error.
        /// </summary>
        public FunctionInvocationInfo CheckFormalFunctionInvocation(List<IParameter> parameters) => Function.CheckFormalFunctionInvocation(parameters);

        public FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes) => Function.CheckInformalFunctionInvocation(paramTypes);

        public override string ToString() => _pouName.ToString();
    }
}

/*
 * Checks and builds calls to the MUX standard function, which picks one of several inputs by an
 * integer selector K. Both the formal form (K := ..., IN1 := ...) and the positional form are
 * checked here, and a call is rejected unless it has a selector. The returned type is the common
 * type of the input arguments. On success, the matching Create method builds a MUXInvocation that
 * holds the selector expression separately from the inputs. SEL derives from this class and reuses
 * the same logic with a BOOL selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Var;
using static TranslatorST.FunctionBlocks.StandartFunction;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class MUX : ExtendableStandartFunction
    {
        /// <summary>
        /// A single shared instance; the constructor is protected so that SEL can derive from this
        /// class and set its own name and selector.
        /// </summary>
        public static readonly MUX Instance = new MUX();

        protected MUX()
        {
            Name = "MUX";
            // The selector is declared apart from the IN parameters and accepts any integer type,
            // so its type never takes part in the common type computed for the inputs.
            KG = new Var.Var("K", ElementaryType.ANY_INT) {Access = AccessEnum.Input};
            ParameterType = ElementaryType.ANY;
            ReturnedType = ElementaryType.ANY;
        }

        protected IVar KG { get; set; }

        /// <summary>
        /// Sets how many IN parameters a formal check offers. MUX uses the total assignment count,
        /// which also counts K and any EN or ENO, e.g. K, IN1, IN2 gives 3 and offers IN1..IN3.
        /// </summary>
        protected virtual int GetParametersCount(int i)
        {
            return i;
        }

        public override FunctionInvocationInfo CheckFormalFunctionInvocation(List<IParameter> assigments)
        {
            var checkedPrms = new List<IVar>() {KG};
            for (var i = 1; i <= GetParametersCount(assigments.Count); i++)
                checkedPrms.Add(new Var.Var("IN" + (i), ParameterType) {Access = AccessEnum.Input});
            var chech = FormalInvokation.Check(checkedPrms, assigments, Name, out var weight);
            // A formal call that never assigns K is rejected even if every other check passes.
            if (chech != null || assigments.All(par => par.Parameter != KG))
                return new FunctionInvocationInfo() {Exception = chech ?? new IllegalInvocation(Name, false, true)};
            // Assignments named like K or like an ENS entry are set aside as special cases, unless
            // the name is also a declared parameter. They are left out of the common type and
            // later supply the selector, EN and ENO.
            var checkForSpecCase = assigments.Where(parameter => ENS.Union(new[] {KG}).Any(en => en.Name == parameter.VarName) && Params.All(en => en.Name != parameter.VarName)).ToList();
            var commonType = GetCommonType(assigments.Except(checkForSpecCase).Select(par => par.CheckExpressionType()).ToList());
            return commonType != null
                ? new FunctionInvocationInfo() {Function = this, ReturnedType = commonType, SpecialCase = checkForSpecCase, Weight = weight}
                : new FunctionInvocationInfo() {Exception = new IllegalInvocation(Name, false, true)};
        }

        [Serializable]
        public class MUXInvocation : Invocation
        {
            public readonly IExpression KG;

            public MUXInvocation(MUX mux, IExpression kg, List<IExpression> parameters, IType returnedType) : base(mux, parameters, returnedType)
            {
                KG = kg;
            }

            public override IExpressionTranslator ExpressionTranslator => Settings.GetTranslationSettings.ExpressionTranslators.GetMUXInvocationTranslator(this);
        }

        public override IExpression CreateFormalFunctionInvocation(List<IParameter> assigments, List<IParameter> specialCase, IType returnType)
        {
            // The K assignment is taken from the special cases, which the formal check guarantees
            // to contain it. EN and ENO are taken from the special cases by name and stay null
            // when absent.
            return new MUXInvocation(this, ((InputParameter) specialCase.First(assigment => assigment.Parameter == KG)).Expression, assigments.ConvertAll(par => ((InputParameter) par).Expression), returnType)
            {
                EN = (InputParameter) specialCase.FirstOrDefault(parameter => parameter.Parameter != null && parameter.Parameter.Name == EN.Name),
                ENO = (OutputParameter) specialCase.FirstOrDefault(parameter => parameter.Parameter != null && parameter.Parameter.Name == ENO.Name)
            };
        }

        public override IExpression CreateInformalFunctionInvocation(List<IExpression> parameters, IType returnedType)
        {
            // In the positional form the first argument is the selector and all the rest are
            // inputs, e.g. MUX(1, a, b) gives K = 1 and inputs a and b.
            return new MUXInvocation(this, parameters[0], parameters.GetRange(1, parameters.Count - 1), returnedType);
        }

        public override FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes)
        {
            // The first positional type must fit the selector's type. The returned type is the
            // common type of the remaining arguments.
            if (!KG.Type.IsAssignableFrom(paramTypes[0])) return new FunctionInvocationInfo() {Exception = new IllegalInvocation(Name, false, false)};
            var commonType = GetCommonType(paramTypes.GetRange(1, paramTypes.Count - 1));
            return commonType != null
                ? new FunctionInvocationInfo() {Function = this, ReturnedType = commonType}
                : new FunctionInvocationInfo() {Exception = new IllegalInvocation(Name, false, false)};
        }
    }
}

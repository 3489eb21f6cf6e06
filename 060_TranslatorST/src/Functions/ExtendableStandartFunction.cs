/*
 * Describes a standard function that takes any number of arguments of one ParameterType. Formal
 * calls are checked against generated IN1…INn input parameters, one per assignment. Informal calls
 * are checked by folding all argument types into one common type. Both checks report through
 * FunctionInvocationInfo. The Create methods then build Invocation nodes, whose translator comes
 * from the translation settings. FunctionPrinter and Tag throw NotSupportedException, so
 * IDeclaration.Declare fails unless a subclass overrides FunctionPrinter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Variables;
using TranslatorST.Parser;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class ExtendableStandartFunction : IFunction, IDeclaration
    {
        public string Name { get; set; }

        public virtual IFucntionPrinter FunctionPrinter
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        private string _translatedName;
        public virtual string TranslatedName
        {
            get
            {
                // Falls back to Name when no translated name has been set. The result passes
                // through TranslateStandartFunction on every read.
                return Settings.GetTranslationSettings.FunctionPrinter.TranslateStandartFunction(_translatedName ?? Name);
            }
            set
            {
                _translatedName = value;
            }
        }

        public DataType ParameterType { get; set; }
        public DataType ReturnedType { get; set; }
        
        private List<IVar> _params;
    
        public List<IVar> Params
        {
            get
            {
                // Created once, on first access, with a single IN of the ParameterType current at
                // that moment. A later change to ParameterType does not update it.
                return _params ?? (_params = new List<IVar>
                {
                    Var.Var.CreateVar("IN", ParameterType)
                });
            }
        }

        public Int32 ParamValueOnError { get; set; }

        /// <summary>
        /// Folds left to right. When the next type accepts the current common type, it becomes the
        /// new common type. When neither type accepts the other, the result is null. Example: for
        /// X, Y, Z where Y accepts X and Z and Y accept neither each other, the common type becomes
        /// Y after the second step, then null at Z. An empty list, or a common type that is not a
        /// DataType, also gives null.
        /// </summary>
        internal static DataType GetCommonType(List<IType> types)
        {
            if (types.Count == 0)
                return null;

            IType commonType = null;
            foreach (var type in types)
            {
                if (ReferenceEquals(commonType, null))
                {
                    commonType = type;
                    continue;
                }

                if (type.IsAssignableFrom(commonType))
                {
                    commonType = type;
                }
                else if (!commonType.IsAssignableFrom(type))
                {
                    return null;
                }

            }

            return commonType as DataType;
        }

        public virtual FunctionInvocationInfo CheckFormalFunctionInvocation(List<IParameter> assigments)
        {
            int i = 1;
            // The captured counter numbers the generated parameters: three assignments produce
            // IN1, IN2 and IN3, all with Input access and ParameterType.
            var functionParams = assigments.ConvertAll((p => (IVar)new Var.Var("IN" + i++, ParameterType) { Access = AccessEnum.Input }));
            int weight;
            var exception = FormalInvokation.Check(functionParams, assigments, Name, out weight);
            if (exception != null)
            {
                return new FunctionInvocationInfo { Exception = exception };
            }

            // Assignments named EN or ENO, compared without case, are returned as SpecialCase for
            // CreateFormalFunctionInvocation.
            var specialCase =
                assigments
                .Where(assigment => StandartFunction.ENS.Any(en => string.Equals(en.Name, assigment.VarName, StringComparison.OrdinalIgnoreCase)))
                .ToList();
            return new FunctionInvocationInfo { Function = this, ReturnedType = ReturnedType, SpecialCase = specialCase, Weight = weight };
        }

        /// <summary>
        /// Fails with IllegalInvocation when the arguments have no common type, or when
        /// ParameterType does not accept that type. A declared BOOL return type is kept. Any other
        /// declared return type is replaced by the common argument type. Weight measures how far
        /// the common type is from ParameterType.
        /// </summary>
        public virtual FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes)
        {
            DataType commonType = GetCommonType(paramTypes);
            if (commonType == null)
            {
                return new FunctionInvocationInfo { Exception = new IllegalInvocation(Name, false, false) };
            }
            if (!ParameterType.IsAssignableFrom(commonType))
            {
                return new FunctionInvocationInfo { Exception = new IllegalInvocation(Name, false, false) };
            }

            return new FunctionInvocationInfo
            {
                Function = this,
                ReturnedType = ReturnedType != ElementaryType.BOOL ? commonType : ReturnedType,
                Weight = WeightCounter.GetWeight(ParameterType, commonType)
            };
        }

        public virtual IExpression CreateFormalFunctionInvocation(List<IParameter> assigments, List<IParameter> specialCase, IType returnType)
        {
            // Every assignment must be an InputParameter, or the cast throws. EN is matched by
            // reference to StandartFunction.EN, and ENO by name without case. Either is left null
            // when absent.
            return new Invocation(this, assigments.ConvertAll((par => ((InputParameter)par).Expression)), returnType)
            {
                EN = (InputParameter)specialCase.FirstOrDefault(par => par.Parameter == StandartFunction.EN),
                ENO = (OutputParameter)specialCase.FirstOrDefault(par => string.Equals(par.Parameter?.Name, StandartFunction.ENO.Name, StringComparison.OrdinalIgnoreCase)),
            };
        }

        public virtual IExpression CreateInformalFunctionInvocation(List<IExpression> parameters, IType returnedType)
        {
            return new Invocation(this, parameters, returnedType);
        }

        public void CheckDeclare()
        { }

        string IDeclaration.Declare()
        {
            return FunctionPrinter.DeclareFunction();
        }

        /// <summary>
        /// Both accessors throw NotSupportedException.
        /// </summary>
        public Object Tag { get { throw new NotSupportedException(); } set { throw new NotSupportedException();  } }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// An informal invocation node that also carries the optional EN input and ENO output.
        /// Function is re-typed to this class by a cast.
        /// </summary>
        [Serializable]
        public class Invocation : InformalUserFunctionInvocation
        {
            public InputParameter EN { get; internal set; }
            public OutputParameter ENO { get; internal set; }

            public Invocation(IFunction function, List<IExpression> parameters, IType returnedType)
                : base(function, parameters, returnedType)
            {
            }

            public override IExpressionTranslator ExpressionTranslator
            {
                get { return Settings.GetTranslationSettings.ExpressionTranslators.GetExtandibleStandartFunctionInvocationTranslator(this); }
            }
            public new ExtendableStandartFunction Function
            {
                get { return (ExtendableStandartFunction)base.Function; }
            }
        }
    }
}

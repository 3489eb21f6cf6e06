/*
 * Represents a user-defined function. It registers itself in the current namespace when
 * constructed and holds its parameters, local variables and body. CheckDeclare records the
 * declaration context in the parser state and switches visibility to Function. It then creates a
 * variable named after the function with its return type, checks parameters, locals and body in
 * that order, and only then throws any deferred duplicate-name error. The invocation checks treat
 * EN and ENO specially: informal calls ignore them, and formal calls collect undeclared EN/ENO
 * assignments. The object acts as its own IFucntionPrinter and forwards to the settings'
 * FunctionPrinter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class Function : IFunction, IDeclaration, IFucntionPrinter
    {
        /// <summary>
        /// Neither this field nor the duplicate error below is serialized.
        /// </summary>
        [NonSerialized]
        private readonly ParserStateClass _parserState;
        [NonSerialized]
        private readonly SemanticErrorMessage _functionIsAlreadyDefined;

        /// <summary>
        /// Null until CheckDeclare creates it.
        /// </summary>
        public Var.Var FunctionVar = null;
        private IType _returnedType;

        protected Function()
        {
            Params = new List<IVar>();
            Local = new List<IVar>();
        }

        public Function(String name, IType type, Statement.Statement functionBody, ParserStateClass parserState):
            this()
        {
            Name = name;
            _returnedType = type;
            this.FunctionBody = functionBody;
            _parserState = parserState;

            // On a duplicate name the function is not registered. The error is kept and thrown
            // only at the end of CheckDeclare, after the rest of the declaration has been checked.
            if (_parserState.CurrentNamespace.DefiniteFunctions.ContainsKey(Name))
            {
                _functionIsAlreadyDefined = new SemanticErrorMessage(null, null, "ST.SemanticError.FunctionAlreadyDefined",
                    Name);
            }
            else
            {
                _parserState.CurrentNamespace.DefiniteFunctions.Add(Name, this);
            }
        }

        public String Name { get; set; }
        public List<IVar> Params { get; set; }
        public Int32 ParamValueOnError { get; set; }
        public List<IVar> Local { get; set; }

        /// <summary>
        /// The stored type may be any IType from the constructor. Reading it throws
        /// SemanticErrorMessage when it is not a DataType, while the setter accepts only DataType.
        /// </summary>
        public virtual DataType ReturnedType
        {
            get
            {
                if (!_returnedType.Is<DataType>())
                    throw new SemanticErrorMessage("ST.Common.Declarations.FunctionName", this.Name, "ST.SemanticError.IllegalReturnedType");
                return _returnedType.As<DataType>();
            }
            set
            {
                _returnedType = value;
            }

        }

        public Statement.Statement FunctionBody { get; private set; }

        public virtual string TranslatedName
        {
            get
            {
                return Settings.GetTranslationSettings.FunctionPrinter.TranslateFunctionName(Name);
            }
            // Always throws: the name is derived from Name through the settings.
            set
            {
                throw new NotSupportedException("Set translated name in Function");
            }
        }

        /// <summary>
        /// Unlike ExtendableStandartFunction, EN and ENO are matched here by exact, case-sensitive
        /// name, and entries without a resolved Parameter are skipped.
        /// </summary>
        public virtual IExpression CreateFormalFunctionInvocation(List<IParameter> assigments, List<IParameter> specialCase, IType returnedType)
        {
            return new FormalUserFunctionInvocation(this, assigments)
            {
                EN = (InputParameter)specialCase.FirstOrDefault(p => p.Parameter != null && p.Parameter.Name == StandartFunction.EN.Name),
                ENO = (OutputParameter)specialCase.FirstOrDefault(p => p.Parameter != null && p.Parameter.Name == StandartFunction.ENO.Name)
            };
        }

        public virtual IExpression CreateInformalFunctionInvocation(List<IExpression> parameters, IType returnedType)
        {
            return new InformalUserFunctionInvocation(this, parameters, returnedType);
        }

        /// <summary>
        /// Declared parameters named EN or ENO, compared without case, are removed before
        /// positional matching, so arguments map only to the other parameters. A false result, a
        /// FunctionOverloadingError or a TranslatorException is turned into an info object carrying
        /// the error instead of propagating.
        /// </summary>
        public virtual FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes)
        {
            int weight;
            try
            {
                List<IVar> functionParams = new List<IVar>();
                foreach (var var in Params)
                {
                    if (StandartFunction.ENS.All(en => !string.Equals(en.Name, var.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        functionParams.Add(var);
                    }
                }

                if (!InformalInvocation.Check(functionParams, paramTypes, Name, out weight))
                {
                    return new FunctionInvocationInfo() { Exception = new FunctionOverloadingError(Name, false) };
                }
            }
            catch (FunctionOverloadingError ex)
            {
                return new FunctionInvocationInfo() { Exception = ex };
            }
            catch (TranslatorException ex)
            {
                return new FunctionInvocationInfo() { Exception = ex };
            }
            return new FunctionInvocationInfo() { Function = this, ReturnedType = this.ReturnedType, Weight = weight};
        }

        /// <summary>
        /// Named assignments are checked against the full Params list, including any declared EN or
        /// ENO.
        /// </summary>
        public virtual FunctionInvocationInfo CheckFormalFunctionInvocation(List<IParameter> parameters)
        {
            int weight;
            Exception exception = FormalInvokation.Check(Params, parameters, Name, out weight);
            if (exception != null)
            {
                return new FunctionInvocationInfo() { Exception = exception };
            }
            
            // Only EN/ENO assignments that the function does not declare itself become
            // SpecialCase. For a function that declares its own EN, an EN := x assignment stays an
            // ordinary parameter.
            var specialCase =
                parameters
                .Where(parameter => StandartFunction.ENS.Any(en => string.Equals(en.Name, parameter.VarName, StringComparison.OrdinalIgnoreCase)) &&
                                    Params.All(en => !string.Equals(en.Name, parameter.VarName, StringComparison.OrdinalIgnoreCase)))
                .ToList();
            return new FunctionInvocationInfo { Function = this, ReturnedType = this.ReturnedType, SpecialCase = specialCase, Exception = null, Weight = weight };
        }

        string IFucntionPrinter.DeclareFunction()
        {
            return Settings.GetTranslationSettings.FunctionPrinter.DeclareFunction(this);
        }

        public IFucntionPrinter FunctionPrinter { get { return this; } }

        public void CheckDeclare()
        {
            // Sets the context used by errors raised during the checks below. The finally block
            // clears it even when a check throws.
            _parserState.CurrentDeclarationStr = TranslatorST.Errors.ST.Common.Declaration.Function + " " + this.Name;
            _parserState.CurrentDeclarationName = this.Name;
            try
            {
                _parserState.SetVisibility(Visibility.Function);
                // Reads ReturnedType, so an illegal return type throws here, before any parameter
                // is checked.
                FunctionVar = Var.Var.CreateVar(this.Name, this.ReturnedType, _parserState);
                FunctionVar.CheckDeclare();
                Params.ForEach(p => p.CheckDeclare());
                Local.ForEach(p => p.CheckDeclare());
                FunctionBody.CheckDeclare();
                if (_functionIsAlreadyDefined != null)
                    throw _functionIsAlreadyDefined;
            }
            finally
            {
                _parserState.CurrentDeclarationStr = null;
                _parserState.CurrentDeclarationName = null;
            }
        }

        string IDeclaration.Declare()
        {
            return this.FunctionPrinter.DeclareFunction();
        }

        public Object Tag { get; set; }

        private NameSpace.NameSpace _asNameSpace;
        /// <summary>
        /// Built once from Tag and cached. While Tag is null it returns null and is retried on the
        /// next read. Changing Tag after the first build has no effect.
        /// </summary>
        public NameSpace.NameSpace AsNameSpace
        {
            get
            {
                return _asNameSpace ?? (_asNameSpace = Tag != null ? new NameSpace.NameSpace { ParserState = _parserState, ID = Tag } : null);
            }
        }

        /// <summary>
        /// Returns "&lt;null&gt;" when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name ?? "<null>";
        }
    }
}

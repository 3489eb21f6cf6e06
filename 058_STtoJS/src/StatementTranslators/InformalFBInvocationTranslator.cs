/*
 * Translates a positional function-block call, in which the i-th argument is bound to the i-th
 * declared parameter of the block. Inputs are written into the block's variables, the block is
 * called, and outputs are copied back in a second pass over the same positions. The text goes to
 * the current file structure, and the method returns an empty string.
 */
namespace STtoJS.StatementTranslators
{
    using System.Linq;

    using TranslatorST.Auxiliary;
    using TranslatorST.Expression;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;
    using TranslatorST.Var;
    using TranslatorST.Variables;

    /// <summary>
    ///     Informal Function Block Invocation Translator class.
    /// </summary>
    internal class InformalFBInvocationTranslator : IStatementTranslator
    {
        private readonly InformalFBInvocation InformalFBInvocation;

        /// <summary>
        ///     Initializes a new instance of the <see cref="InformalFBInvocationTranslator" /> class.
        /// </summary>
        /// <param name="informalFBInvocation">Informal Function Block Invocation object.</param>
        public InformalFBInvocationTranslator(InformalFBInvocation informalFBInvocation)
        {
            InformalFBInvocation = informalFBInvocation;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        /// <summary>
        ///     Translates the Informal Function Block Invocation object.
        /// </summary>
        string IStatementTranslator.Translate()
        {
            // The argument list is read with the parameter index, so it needs an entry for every
            // declared parameter; any extra arguments are never read.
            for (var i = 0; i < InformalFBInvocation.FunctionBlockVar.FunctionBlock.Params.Count; i++)
            {
                var param = InformalFBInvocation.FunctionBlockVar.FunctionBlock.Params[i];
                var input = InformalFBInvocation.Parameters[i];

                switch (param.Access)
                {
                    // Input arguments go through a full assignment statement and its own
                    // translator, while InputOutput ones below use SimpleAssign with the
                    // argument's translated text.
                    case AccessEnum.Input:
                        ((Statement)Assigment.CreateSingleAssigment(new VarOfFunctionBlock(InformalFBInvocation.FunctionBlockVar, param.Name), input)).StatementTranslator.Translate();
                        break;

                    case AccessEnum.InputOutput:
                        FileStructure.Append(
                            AssigmentTranslator.SimpleAssign(
                                new VarOfFunctionBlock(this.InformalFBInvocation.FunctionBlockVar, param.Name),
                                input.ExpressionTranslator.Translate()) + " ");
                        break;

                    default:
                        break;
                }
            }

            // Call function block
            if (TranslatorST.Settings.GetTranslationSettings.DebugMode)
            {
                // Debug mode calls the block object directly; otherwise the call goes through
                // fbcall. Unlike the formal call, no result is kept here, so there is no ENO
                // handling.
                FileStructure.AppendFormat("{0}();", ((IVar) InformalFBInvocation.FunctionBlockVar).VarTranslator.Translate()); 
            }
            else
            {
                
                FileStructure.AppendFormat("fbcall({0});", ((IVar)InformalFBInvocation.FunctionBlockVar).VarTranslator.Translate());
            }
            for (var i = 0; i < InformalFBInvocation.FunctionBlockVar.FunctionBlock.Params.Count; i++)
            {
                var param = InformalFBInvocation.FunctionBlockVar.FunctionBlock.Params[i];
                var input = InformalFBInvocation.Parameters[i];
                switch (param.Access)
                {
                    // Output parameters become an assignment from the block's variable into the
                    // argument. The argument is cast to IVariable, which throws
                    // InvalidCastException if it is an object that is not a variable.
                    case AccessEnum.Output:
                        ((Statement)
                            Assigment.CreateSingleAssigment(
                                (IVariable)input,
                                new VarOfFunctionBlock(InformalFBInvocation.FunctionBlockVar, param.Name))
                                ).StatementTranslator.Translate();
                        break;

                    // InputOutput values are copied back after the call, so changes the block made
                    // reach the caller. This pass skips Input parameters, and the first pass
                    // skipped Output ones.
                    case AccessEnum.InputOutput:
                        FileStructure.Append(
                            AssigmentTranslator.SimpleAssign(
                                (IVariable)input,
                                new VarOfFunctionBlock(this.InformalFBInvocation.FunctionBlockVar, param.Name).VarTranslator
                                    .Translate()) + " ");
                        break;

                    default:
                        break;
                }
            }

            return string.Empty;
        }
    }
}

/*
 * Translates a formal function-block call into JavaScript that copies inputs into the block's own
 * variables, calls the block, then copies results back. EN and ENO handling depends on whether the
 * block declares EN or ENO parameters and whether the call supplies them. Debug mode calls the
 * block directly; otherwise the call goes through fbcall, with its result kept in __TempValueEnO.
 * Everything is appended to the current file structure, and the method returns an empty string.
 */
namespace STtoJS.StatementTranslators
{
    using System.Linq;

    using TranslatorST.Auxiliary;
    using TranslatorST.Expression;
    using TranslatorST.FunctionBlocks;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;
    using TranslatorST.Var;
    using TranslatorST.Variables;

    /// <summary>
    ///     Formal FunctionBlock Invocation translator class.
    /// </summary>
    internal class FormalFBInvokationTranslator : IStatementTranslator
    {
        private readonly FormalFBInvokation FormalFBInvokation;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormalFBInvokationTranslator"/> class.
        /// </summary>
        /// <param name="formalFBInvokation"></param>
        public FormalFBInvokationTranslator(FormalFBInvokation formalFBInvokation)
        {
            this.FormalFBInvokation = formalFBInvokation;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        /// <value>
        /// The file structure.
        /// </value>
        protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        /// <summary>
        /// Translates this instance.
        /// </summary>
        string IStatementTranslator.Translate()
        {
            try
            {
                // Both checks compare parameter names with the standard EN and ENO names ignoring
                // case, so a block that declares en or Eno still counts.
                var hasEN = FormalFBInvokation.FunctionBlockVar.FunctionBlock.Params.Any(par => string.Compare(par.Name, StandartFunction.EN.Name, true) == 0);
                var hasENO = FormalFBInvokation.FunctionBlockVar.FunctionBlock.Params.Any(par => string.Compare(par.Name, StandartFunction.ENO.Name, true) == 0);

                // Set EN parameters if used
                var debugMode = GetTranslationSettings.DebugMode;
                // The block's EN variable is set only when the block declares EN and the call
                // passes one. A call EN without a block EN still gates the call below but is not
                // stored.
                if (hasEN && FormalFBInvokation.EN != null)
                {
                    var enVar = new VarOfFunctionBlock(FormalFBInvokation.FunctionBlockVar, StandartFunction.EN.Name);
                    FileStructure.Append(AssigmentTranslator.SimpleAssign(enVar, FormalFBInvokation.EN.ParameterTranslator.AsFuncArgument()));
                }

                // Set parameters
                foreach (var param in FormalFBInvokation.Parameters.OfType<InputParameter>())
                {
                    var parameterVar = new VarOfFunctionBlock(FormalFBInvokation.FunctionBlockVar, param.VarName);
                    // Only InputParameter entries reach this switch. Input ones are passed as a
                    // value argument and InputOutput ones as a reference argument; any other
                    // access is skipped.
                    switch (param.Parameter.Access)
                    {
                        case AccessEnum.Input:
                            FileStructure.Append(AssigmentTranslator.SimpleAssign(parameterVar, param.ParameterTranslator.AsFuncArgument()));
                            break;

                        case AccessEnum.InputOutput:
                            FileStructure.Append(AssigmentTranslator.SimpleAssign(parameterVar, param.ParameterTranslator.AsRefArgument()));
                            break;

                        default:
                            break;
                    }
                }

                // Call function block

                var enoVariable = hasENO ? new VarOfFunctionBlock(FormalFBInvokation.FunctionBlockVar, StandartFunction.ENO.Name) : null;


                // This opening brace is closed by the block at the end under the same condition,
                // so the two tests must stay identical.
                if (FormalFBInvokation.EN != null)
                {
                    FileStructure.AppendFormat("if ({0}) {{ \r\n ", FormalFBInvokation.EN.ParameterTranslator.AsFuncArgument());
                }

                if (hasENO)
                {
                    // The block's ENO is set to true before the call, so each call starts with ENO
                    // true.
                    FileStructure.AppendFormat(" {0} = true; ", enoVariable.VarTranslator.Translate());
                }

                // val stays empty in debug mode and is read only by the non-debug branches below.
                var val = "";
                if (debugMode)
                {
                    FileStructure.AppendFormat(" {0}(); ", ((IVar)FormalFBInvokation.FunctionBlockVar).VarTranslator.Translate());
                }
                else
                {
                    val = "__TempValueEnO";
                    // The temp name is written here as a literal and matches
                    // StatementManager.EnoTempValueName.
                    FileStructure.AppendFormat(" {0} = fbcall({1}); ", val, ((IVar)FormalFBInvokation.FunctionBlockVar).VarTranslator.Translate());
                }
                
                    
                // Set ENO
                if (FormalFBInvokation.ENO != null)
                {
                    // Four cases set the call's ENO target. With a block ENO, debug mode copies
                    // that ENO; non-debug mode copies it when the fbcall result is truthy and
                    // otherwise sets both to false. Without a block ENO, debug mode assigns TRUE
                    // and non-debug mode assigns the fbcall result.
                    if (hasENO)
                    {
                        if (debugMode)
                        {
                            FileStructure.AppendFormat("{0} = {1}; ", FormalFBInvokation.ENO.OutputVariable.VariableTranslator.AsTarget(), enoVariable.VarTranslator.Translate());
                        }
                        else
                        {
                            FileStructure.AppendFormat("if ({0}) {{ \r\n {1} = {2} \r\n }} \r\n else {{ {2} = false; {1} = false; \r\n }} \r\n", val, FormalFBInvokation.ENO.OutputVariable.VariableTranslator.AsTarget(), enoVariable.VarTranslator.Translate());
                        }
                    }
                    else
                    {
                        if (debugMode)
                        {
                            FileStructure.Append(FormalFBInvokation.ENO.OutputVariable.VariableTranslator.Assign(Value.TRUE) + "; ");
                        }
                        else
                        {
                            FileStructure.AppendFormat("{0} = {1}; ", FormalFBInvokation.ENO.OutputVariable.VariableTranslator.AsTarget(), val);
                        }
                    }
                }


                // get values of parameters
                foreach (var param in FormalFBInvokation.Parameters)
                {

                    // Unlike the input loop, this one visits every parameter. Output ones are read
                    // by pointing the parameter's translator at the block's variable, and
                    // InputOutput ones are copied back into the caller's expression.
                    var parameterVar = new VarOfFunctionBlock(FormalFBInvokation.FunctionBlockVar, param.VarName);
                    switch (param.Parameter.Access)
                    {
                        case AccessEnum.Output:
                            var castedParameter = (OutputParameter)param;
                            castedParameter.Parameter.SetVarTranslator(parameterVar.VarTranslator);

                            FileStructure.Append(castedParameter.ParameterTranslator.AsOutputExpression());
                            break;

                        case AccessEnum.InputOutput:
                            var outParam = (InputParameter)param;
                            
                            // The cast to IVariable throws InvalidCastException at run time when
                            // the expression bound to an InputOutput parameter is an object that
                            // is not a variable.
                            FileStructure.Append(AssigmentTranslator.SimpleAssign((IVariable)outParam.Expression, parameterVar.VarTranslator.Translate()));
                            // Translate assigments
                            break;

                        default:
                            break;
                    }
                }

            
            if (FormalFBInvokation.EN != null) //wywołanie ma sprawdzaj EN
            {
                    // The else branch is emitted only when there is some ENO to clear. When EN is
                    // false, it sets the block's ENO and the call's ENO target to false.
                    if (FormalFBInvokation.ENO != null | hasENO)
                    {
                        FileStructure.Append("\r\n } else { \r\n");
                        if (hasENO)
                        {
                            FileStructure.AppendFormat(" {0} = false; ", enoVariable.VarTranslator.Translate());
                        }

                        // Set ENO to false if wasn't specified.
                        if (this.FormalFBInvokation.ENO != null)
                        {
                            FileStructure.AppendFormat(" {0}; ", FormalFBInvokation.ENO.OutputVariable.VariableTranslator.Assign(Value.FALSE));
                        }
                    }


                    // Closes whichever of the if or else branches was opened last above.
                    FileStructure.Append(" \r\n } \r\n");
            }
        }
            catch
            {
                throw;
            }
            return string.Empty;
        }
    }
}

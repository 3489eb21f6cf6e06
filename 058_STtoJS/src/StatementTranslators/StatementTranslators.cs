namespace STtoJS.StatementTranslators
{
    using TranslatorST.Statement;

    /// <summary>
    ///     Statement translators
    /// </summary>
    /// <seealso cref="TranslatorST.Statement.IStatementTranslators" />
    public class StatementTranslators : IStatementTranslators
    {
        /// <summary>
        /// A single shared factory; it holds no state.
        /// </summary>
        private static readonly StatementTranslators statementTranslators = new StatementTranslators();

        /// <summary>
        ///     Gets the statement translators.
        /// </summary>
        /// <value>The statement translators.</value>
        public static StatementTranslators GetStatementTranslators => statementTranslators;

        /// <summary>
        ///     Gets the assigment translator.
        /// </summary>
        /// <param name="assigment">The assigment.</param>
        /// <returns>Assigment Translator object.</returns>
        public IStatementTranslator GetAssigmentTranslator(Assigment assigment)
        {
            // Most statements get a new translator wrapping the parsed node.
            return new AssigmentTranslator(assigment);
        }

        /// <summary>
        ///     Gets the case statement translator.
        /// </summary>
        /// <param name="caseStatement">The case statement.</param>
        /// <returns>Case Statement Translator object.</returns>
        public IStatementTranslator GetCaseStatementTranslator(CaseStatement caseStatement)
        {
            return new CaseStatementTranslator(caseStatement);
        }

        /// <summary>
        /// Gets the case element translator.
        /// </summary>
        /// <param name="caseElement">The case element.</param>
        public IStatementTranslator GetCaseElementTranslator(CaseStatement.CaseElement caseElement)
        {
            // A case element gets its node through a property rather than a constructor argument.
            return new CaseStatementTranslator.CaseElementTranslator()
                       {
                           CaseElement = caseElement
                       };
        }

        /// <summary>
        ///     Gets the empty statement translator.
        /// </summary>
        /// <returns>Empty Translator object.</returns>
        public IStatementTranslator GetEmptyStatementTranslator()
        {
            // Empty and return translators hold no state, so one shared instance is returned every
            // time.
            return EmptyTranslator.Translator;
        }

        /// <summary>
        ///     Gets the exit statement translator.
        /// </summary>
        /// <returns>Exit Statement Translator object.</returns>
        public IStatementTranslator GetExitStatementTranslator()
        {
            // A new instance is created on each call, even though it holds no state.
            return new ExitStatementTranslator();
        }

        /// <summary>
        ///     Gets the formal FB invocation translator.
        /// </summary>
        /// <param name="formalFBInvokation">The formal fb invokation object.</param>
        /// <returns>Formal FB Invocation Translator object.</returns>
        public IStatementTranslator GetFormalFBInvocationTranslator(FormalFBInvokation formalFBInvokation)
        {
            return new FormalFBInvokationTranslator(formalFBInvokation);
        }

        /// <summary>
        ///     Gets the for statement translator.
        /// </summary>
        /// <param name="forStatement">FOR statement object.</param>
        /// <returns>For Statement Translator object.</returns>
        public IStatementTranslator GetForStatementTranslator(ForStatement forStatement)
        {
            return new ForStatementTranslator(forStatement);
        }

        /// <summary>
        ///     Gets the if statement translator.
        /// </summary>
        /// <param name="ifStatemnet">The if statemnet.</param>
        /// <returns>If Statement Translator object.</returns>
        public IStatementTranslator GetIfStatementTranslator(IfStatemnet ifStatemnet)
        {
            return new IfStatementTraslator(ifStatemnet);
        }

        /// <summary>
        /// Gets the if then element translator.
        /// </summary>
        /// <param name="ifThenStatement">The if then element.</param>
        /// <returns>Statement translator.</returns>
        public IStatementTranslator GetIfThenStatementTranslator(IfStatemnet.IfThenStatement ifThenStatement)
        {
            return new IfStatementTraslator.IfThenStatementTranslator(ifThenStatement);
        }

        /// <summary>
        /// Gets the else if statement translator.
        /// </summary>
        /// <param name="elseIfStatement">The else if statement.</param>
        public IStatementTranslator GetElseIfStatementTranslator(IfStatemnet.ElseIfStatement elseIfStatement)
        {

            // An ELSIF reuses the IF-THEN translator, which adds the leading "} else {".
            return new IfStatementTraslator.ElseIfStatementTranslator(elseIfStatement);
        }

        /// <summary>
        ///     Gets the informal FB invocation translator.
        /// </summary>
        /// <param name="informalFBInvocation">The informal FB invocation object.</param>
        /// <returns>Informal Fb Invocation object.</returns>
        public IStatementTranslator GetInformalFBInvocationTranslator(InformalFBInvocation informalFBInvocation)
        {
            return new InformalFBInvocationTranslator(informalFBInvocation);
        }

        /// <summary>
        ///     Gets the repeat statement translator.
        /// </summary>
        /// <param name="repeatStatement">The repeat statement object.</param>
        /// <returns>Repeat Statement Translator object.</returns>
        public IStatementTranslator GetRepeatStatementTranslator(RepeatStatement repeatStatement)
        {
            return new RepeatStatementTranslator(repeatStatement);
        }

        /// <summary>
        ///     Gets the return statement translator.
        /// </summary>
        /// <returns>Return Statement Translator object.</returns>
        public IStatementTranslator GetReturnStatementTranslator()
        {
            // Always returns the same shared instance.
            return ReturnStatementTranslator.GetReturnStatementTranslator;
        }

        /// <summary>
        ///     Gets the statement list translator.
        /// </summary>
        /// <param name="statementList">The statement list object.</param>
        /// <returns>Statement List Translator object.</returns>
        public IStatementTranslator GetStatementListTranslator(StatementList statementList)
        {
            return new StatementListTranslator(statementList);
        }

        /// <summary>
        ///     Gets the while statement translator.
        /// </summary>
        /// <param name="whileStatement">The while statement object.</param>
        /// <returns>While Statement Translator object.</returns>
        public IStatementTranslator GetWhileStatementTranslator(WhileStatement whileStatement)
        {
            return new WhileStatementTranslator(whileStatement);
        }
    }
}

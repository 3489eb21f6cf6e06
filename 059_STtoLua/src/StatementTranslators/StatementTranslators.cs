/*
 * A factory singleton that maps each ST statement node to its Lua translator. Most methods create
 * a new translator bound to the given node. Empty and return statements get shared singleton
 * translators instead. Callers keep the translator on the node and invoke its Translate later.
 */
using TranslatorST.Expression;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators
{
	public class StatementTranslators : IStatementTranslators
	{
		#region Singleton

		/// <summary>
		/// The single shared instance through which statement nodes obtain their translators.
		/// </summary>
		public static StatementTranslators GetStatementTranslators { get; } = new StatementTranslators();

		#endregion

		#region IStatementTranslators

		public IStatementTranslator GetAssigmentTranslator(Assigment assigment)
		{
			return new AssigmentTranslator(assigment);
		}

		public IStatementTranslator GetCaseStatementTranslator(CaseStatement caseStatement)
		{
			return new CaseStatementTranslator(caseStatement);
		}

		public IStatementTranslator GetCaseElementTranslator(CaseStatement.CaseElement caseElement)
		{
			// The case element translator is created with an object initializer rather than a
			// constructor argument.
			return new CaseStatementTranslator.CaseElementTranslator
			{
				CaseElement = caseElement
			};
		}

		public IStatementTranslator GetEmptyStatementTranslator()
		{
			// Returns one shared instance; it holds no node state.
			return EmptyTranslator.Translator;
		}

		public IStatementTranslator GetExitStatementTranslator()
		{
			return new ExitStatementTranslator();
		}

		public IStatementTranslator GetFormalFBInvocationTranslator(FormalFBInvokation formalFBInvokation)
		{
			return new FormalFBInvokationTranslator(formalFBInvokation);
		}

		public IStatementTranslator GetForStatementTranslator(ForStatement forStatement)
		{
			return new ForStatementTranslator(forStatement);
		}

		public IStatementTranslator GetIfStatementTranslator(IfStatemnet ifStatemnet)
		{
			return new IfStatementTraslator(ifStatemnet);
		}

		public IStatementTranslator GetIfThenStatementTranslator(IfStatemnet.IfThenStatement ifThenStatement)
		{
			return new IfStatementTraslator.IfThenStatementTranslator(ifThenStatement);
		}

		public IStatementTranslator GetElseIfStatementTranslator(IfStatemnet.ElseIfStatement elseIfStatement)
		{
			// Passing an ElseIfStatement to a constructor that takes IfThenStatement compiles only
			// because ElseIfStatement is a subtype of it.
			return new IfStatementTraslator.ElseIfStatementTranslator(elseIfStatement);
		}

		public IStatementTranslator GetInformalFBInvocationTranslator(InformalFBInvocation informalFBInvocation)
		{
			return new InformalFBInvocationTranslator(informalFBInvocation);
		}

		public IStatementTranslator GetRepeatStatementTranslator(RepeatStatement repeatStatement)
		{
			return new RepeatStatementTranslator(repeatStatement);
		}

		public IStatementTranslator GetReturnStatementTranslator()
		{
			// Returns the singleton, because return translation reads the current function from
			// FunctionPrinter rather than from the node.
			return ReturnStatementTranslator.GetReturnStatementTranslator;
		}

		public IStatementTranslator GetStatementListTranslator(StatementList statementList)
		{
			return new StatementListTranslator(statementList);
		}

		public IStatementTranslator GetWhileStatementTranslator(WhileStatement whileStatement)
		{
			return new WhileStatementTranslator(whileStatement);
		}

		#endregion
	}
}

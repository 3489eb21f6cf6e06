/*
 * Factory that supplies a translator for each statement kind: assignments, CASE statements and
 * their elements, loops, IF statements and their THEN and ELSIF parts, statement lists, and formal
 * and informal function-block calls. Names such as Assigment, IfStatemnet and FormalFBInvokation
 * are kept as the types are spelled.
 */
using TranslatorST.Statement;

namespace TranslatorST.Statement
{
    public interface IStatementTranslators
    {
        IStatementTranslator GetAssigmentTranslator(Assigment assigment);
        IStatementTranslator GetCaseStatementTranslator(CaseStatement caseStatement);
        /// <summary>
        /// Exit, return and empty statements take no node argument, because their translation needs
        /// no data from the tree.
        /// </summary>
        IStatementTranslator GetExitStatementTranslator();
        IStatementTranslator GetFormalFBInvocationTranslator(FormalFBInvokation formalFBInvokation);
        IStatementTranslator GetForStatementTranslator(ForStatement forStatement);
        IStatementTranslator GetIfStatementTranslator(IfStatemnet ifStatemnet);
        IStatementTranslator GetIfThenStatementTranslator(IfStatemnet.IfThenStatement ifThenThenStatemnet);
        IStatementTranslator GetElseIfStatementTranslator(IfStatemnet.ElseIfStatement elseElseIfStatement);
        IStatementTranslator GetInformalFBInvocationTranslator(InformalFBInvocation informalFBInvocation);
        IStatementTranslator GetRepeatStatementTranslator(RepeatStatement repeatStatement);
        IStatementTranslator GetReturnStatementTranslator();
        IStatementTranslator GetStatementListTranslator(StatementList statementList);
        IStatementTranslator GetWhileStatementTranslator(WhileStatement whileStatement);
        IStatementTranslator GetCaseElementTranslator(CaseStatement.CaseElement caseElement);
        IStatementTranslator GetEmptyStatementTranslator();
    }
}

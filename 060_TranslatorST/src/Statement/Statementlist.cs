/*
 * Holds a sequence of statements and passes the declare and check passes to each one in order.
 * After checking, it drops every statement that follows the first decorated RETURN. The extension
 * method turns a statement or a list into a plain list with the decorators removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Statement
{
    [Serializable]
    public class StatementList : Statement
    {
        public List<Statement> Statements;

        public StatementList(List<Statement> statements)
        {
            Statements = statements;
        }

        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.StatementTranslators
            .GetStatementListTranslator(this);

        public override void Declare(FunctionBlock functionBlock)
        {
            Statements.ForEach(statement => statement.Declare(functionBlock));
        }

        public override void CheckDeclare()
        {
            Statements.ForEach(statement => statement.CheckDeclare());
            // Only a RETURN wrapped in a StatementDecorator is found. For example, five statements
            // with the RETURN at index 2 give RemoveRange(3, 2), which removes indexes 3 and 4.
            int indRet = Statements.FindIndex(st=>st is StatementDecorator && ((StatementDecorator)st).Statement is ReturnStatement);
            if (indRet != -1 && indRet<Statements.Count-1)
            {
                Statements.RemoveRange(indRet + 1, Statements.Count - 1 - indRet);
            }
            
        }

        public override string ToString()
        {
            // Joins the statements with newlines, with none before the first statement.
            return Statements.Aggregate("", (res, statement) => res == "" ? statement.ToString() : res + "\n" + statement);
        }

        public override Region Region => Statements[0].Region;
    }

    public static class AsStatementListExtension
    {
        public static List<Statement> AsStatementList(this Statement statement)
        {
            var list = statement is StatementList ? ((StatementList) statement).Statements : new List<Statement>() {statement};
            // Removes only one level of decoration. The result is a new list, not the
            // StatementList's own Statements list.
            return list.Select(st => st is StatementDecorator ? ((StatementDecorator)st).Statement : st).ToList();
        }
    }
}

/*
 * Groups the steps and transitions of one SFC network into a single statement. Declare first runs
 * each member's declare step, which fills the step table and the transition list. It then copies
 * every member into the enclosing function block. CheckDeclare resolves names against that table,
 * so Declare must run first.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Auxiliary;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Statement;

namespace TranslatorST.SFC
{
    [Serializable]
    public class SFCNetwork : Statement.Statement
    {
        public readonly Step InitialStep;
        public readonly List<SFCStatement> SFCStatements;
        /// <summary>
        /// Keys ignore case, so STEP s1 and STEP S1 collide and are reported as duplicates by
        /// Step._Declare.
        /// </summary>
        public readonly IgnoreKeyCaseDictionary<Step> Steps = new IgnoreKeyCaseDictionary<Step>();
        public readonly List<Transition> Transitions = new List<Transition>();
        public SFCNetwork(Step initialStep, List<SFCStatement> sfcStatements)
        {
            InitialStep = initialStep;
            SFCStatements = sfcStatements;
            // The initial step is appended to the end of the list, so it is declared after every
            // other member passed to the constructor.
            sfcStatements.Add(initialStep);
        }

        public override IStatementTranslator StatementTranslator => Settings.GetTranslationSettings.SFCStatementTranslators.GetSFCNetworkTranslator(this);
        public override void Declare(FunctionBlock functionBlock)
        {
            SFCStatements.ForEach(sfcStatement => sfcStatement.Declare(this));
            SFCStatements.ForEach(sfcStatement => functionBlock.SFCStatements.Add(sfcStatement));
        }

        public override void CheckDeclare()
        {
            SFCStatements.ForEach(sfcStatement => sfcStatement.CheckDeclare());
        }

        public override string ErrorMessage()
        {
            return string.Empty;
        }
    }
}

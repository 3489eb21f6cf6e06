/*
 * Declares a transition between SFC steps and checks its condition. Declaring adds it to the
 * network's transition list and, when it has a name, creates a BOOL variable for it. Checking
 * needs the step table that the steps' own declare pass fills. It turns the source and target step
 * names into Step objects, checks an optional condition statement, and requires the condition to
 * be assignable to BOOL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;

namespace TranslatorST.SFC
{
    [Serializable]
    public class Transition : SFCStatement
    {
        /// <summary>
        /// May be null, in which case no transition variable is created.
        /// </summary>
        public string TransitionVarName;
        public IVar TransitionVar;
        public Value Priority;
        internal List<string> FromStepNames;
        internal List<string> ToStepNames;
        /// <summary>
        /// _CheckDeclare fills these lists from FromStepNames and ToStepNames, in name order. Each
        /// call appends.
        /// </summary>
        public List<Step> FromSteps = new List<Step>();
        public List<Step> ToSteps = new List<Step>();

        public IExpression Condition;
        public Statement.Statement ConditionStatement;

        /// <summary>
        /// Set in _Declare. _CheckDeclare needs it to look up step names.
        /// </summary>
        private SFCNetwork _sfcNetwork;

        protected override void _Declare(SFCNetwork sfcNetwork)
        {
            _sfcNetwork = sfcNetwork;
            sfcNetwork.Transitions.Add(this);
            if (TransitionVarName != null)
            {
                TransitionVar = Var.Var.CreateVar(TransitionVarName, ElementaryType.BOOL, ParserState);
                TransitionVar.CheckDeclare();
            }
        }

        protected override void _CheckDeclare()
        {
            foreach (var fromStepName in FromStepNames)
            {
                Step fromStep;
                // The first unknown name throws, which stops the check; SFCStatement.CheckDeclare
                // then records the error. Names after it are not resolved.
                if (_sfcNetwork == null || !_sfcNetwork.Steps.TryGetValue(fromStepName, out fromStep))
                    throw new SemanticErrorMessage("ST.SFC.TransitionDeclaration", TransitionVarName, "ST.SemanticError.SFC.UnknowStepInSFCNetwork", fromStepName);
                FromSteps.Add(fromStep);
            }
            foreach (var toStepName in ToStepNames)
            {
                Step toStep;
                if (!_sfcNetwork.Steps.TryGetValue(toStepName, out toStep))
                    throw new SemanticErrorMessage("ST.SFC.TransitionDeclaration", TransitionVarName, "ST.SemanticError.SFC.UnknowStepInSFCNetwork", toStepName);
                ToSteps.Add(toStep);
            }
            // The optional condition statement is checked before the condition's type is tested.
            ConditionStatement?.CheckDeclare();
            if (!ElementaryType.BOOL.BoolAssignableFrom(Condition))
                throw new SemanticErrorMessage("ST.SFC.TransitionDeclaration", TransitionVarName, "ST.SemanticError.ExpectedExpressionOfType", Condition.ToString(), ElementaryType.BOOL.ToString());
        }

        protected override string _ErrorMessage()
        {
            // Names are joined with ", ", giving for example FROM S1, S2 TO S3.
            return $"{FixedLexeme.Transition} {TransitionVarName} {FixedLexeme.From} {FromStepNames.Aggregate((res, next) => res + ", " +  next)} {FixedLexeme.To} {ToStepNames.Aggregate((res, next) => res + ", " + next)} ";
        }

        public override ISFCStatementTranslator SFCStatementTranslator =>
            Settings.GetTranslationSettings.SFCStatementTranslators.GetTransitionTranslator(this);

        public override string ToString()
        {
            // Priority is shown as (PRIORITY:=value) only when it is set.
            return $"{FixedLexeme.Transition} {TransitionVarName} {(Priority != null ? $"(PRIORITY:={Priority})" : string.Empty)}{FixedLexeme.From} {FromStepNames.Aggregate((res, next) => res + ", " +  next)} {FixedLexeme.To} {ToStepNames.Aggregate((res, next) => res + ", " + next)} {Condition} {FixedLexeme.EndTransition}";
        }
    }
}

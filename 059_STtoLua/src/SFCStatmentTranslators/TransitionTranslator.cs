/*
 * Writes the Lua function for one SFC transition and produces the call that evaluates it. The
 * function fires only when every source step is active and the condition holds. It then
 * deactivates the source steps, activates the target steps and, if the transition has a variable,
 * stores true in it, or false when the condition fails. The text goes straight into the current
 * code generator's file structure, and DeclareField returns an empty string.
 */
using TranslatorST.Auxiliary;
using TranslatorST.SFC;
using System.Linq;
using TranslatorST.Statement;

namespace STtoLua.SFCStatmentTranslators
{
    public class TransitionTranslator : ISFCStatementTranslator
    {
        private Transition Transition { get; }

        public TransitionTranslator(Transition transition)
        {
            Transition = transition;
        }

        public string DeclareField()
        {
            if (Transition.TransitionVar != null)
            {
                FileStructure.Append(((TranslatorST.Var.IVarPrinter) Transition.TransitionVar.VarTranslator).DeclareProperty());
            }
                

            FileStructure.Append(TransitionName + "= function () ");

            // The source steps' activity expressions are joined with " and ", comparing each
            // element with the last one to leave out the separator after it.
            FileStructure.Append(
                " if " + Transition.FromSteps.Aggregate(string.Empty,
                    (sum, element) => sum + element.X.ExpressionTranslator.Translate() 
                                       + (Transition.FromSteps.Last() != element ? " and " : string.Empty))
                       + " then ");
            Transition.ConditionStatement?.StatementTranslator.Translate();
            FileStructure.Append(" if " + Transition.Condition.ExpressionTranslator.Translate() + " then ");

            // Deactivation is written before activation, so a step that is both a source and a
            // target ends up active.
            Transition.FromSteps.ForEach(step => FileStructure.Append(DeactivateStep(step )));
            Transition.ToSteps.ForEach(step => FileStructure.Append(ActivateStep(step)));

            if (Transition.TransitionVar != null)
            {
                FileStructure.Append(STtoLua.StatementTranslators.AssigmentTranslator.SimpleAssign(Transition.TransitionVar,"true") + "; ");
                FileStructure.Append(" else ");
                FileStructure.Append(STtoLua.StatementTranslators.AssigmentTranslator.SimpleAssign(Transition.TransitionVar, "false") + "; ");
            }
            // Closes, in order, the condition test, the source-step test and the function.
            FileStructure.Append(" end ");
            FileStructure.Append(" end ");
            FileStructure.Append(" end ");
            
            return string.Empty;
        }

        private string TransitionName
        {
            get
            {
                // Named after the transition variable when there is one, otherwise after its
                // steps: a transition from S1 to S2 gives self.FROMS1_TOS2.
                var transName = "self." + (Transition.TransitionVarName != null ? "Transition" + Transition.TransitionVarName
                                       : Transition.FromSteps.Aggregate("FROM", (res, next) => res + Transliter.Translite(next.Name))
                                    + Transition.ToSteps.Aggregate("_TO", (res, next) => res + Transliter.Translite(next.Name)));
                return transName;
            }
        }

        private static FileStructure FileStructure
            => TranslatorST.Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public string InitField() { return string.Empty; }

        public string Invoke()
        {
            return TransitionName + "(); ";
        }

        private static string ActivateStep(Step step)
        {
            return StepTranslator.TranslateName(step) + ":Activate();";
        }

        private static string DeactivateStep(Step step)
        {
            return StepTranslator.TranslateName(step) + ":Deactivate();";
        }
    }
}

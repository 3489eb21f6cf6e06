/*
 * Writes the Lua constructor for one SFC step into the file structure and produces the call that
 * runs it. TranslateName is shared with the step-variable and transition translators, so every
 * reference to a step uses the same self-qualified name.
 */
using TranslatorST.Auxiliary;
using TranslatorST.SFC;

namespace STtoLua.SFCStatmentTranslators
{
    public class StepTranslator : ISFCStatementTranslator
    {
        private Step Step { get; }

        public StepTranslator(Step step)
        {
            this.Step = step;
        }

        public static string TranslateName(Step step)
        {
            return "self." + Transliter.Translite(step.Name);
        }

        private string TranslatedName => TranslateName(Step);
        protected FileStructure FileStructure => LuaSettings.GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public static string StepClassName => "Step";

        public string DeclareField()
        {
            FileStructure.Append(TranslatedName + "=" + StepClassName + "({");
            // Only the initial step starts with X=true; all other steps leave X out.
            if (Step.Initial)
            {
                FileStructure.Append("X=true,");
                
            }
            FileStructure.AppendFormat("Name='{0}',", TranslatedName);
            FileStructure.Append("ActionAssociations={");
            // Each action association writes its own declaration text, which is placed in the
            // ActionAssociations table followed by a comma.
            foreach(var act in Step.ActionAssociations)
            {
                FileStructure.Append(act.Translator.DeclareField() + ",");
            }
            FileStructure.Append("}}); ");
            return string.Empty;
        }
        public string InitField() { return string.Empty; }

        public string Invoke()
        {
            return TranslatedName + "(); ";
        }
    }
}

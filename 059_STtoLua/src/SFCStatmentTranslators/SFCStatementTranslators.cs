/*
 * A single shared factory that creates a fresh Lua translator for each kind of SFC element: steps,
 * step variables, networks, actions, transitions and action associations. The private constructor
 * leaves Instance as the only object. The step translator can be reached only through the
 * ISFCStatementTranslators interface, because that method is implemented explicitly.
 */
using TranslatorST.SFC;
using TranslatorST.Statement;
using TranslatorST.Variables;

namespace STtoLua.SFCStatmentTranslators
{
    public class SFCStatementTranslators : ISFCStatementTranslators
    {
        public static readonly SFCStatementTranslators Instance = new SFCStatementTranslators();
        private SFCStatementTranslators() {  }

        ISFCStatementTranslator ISFCStatementTranslators.GetStepTranslator(Step step)
        {
            return new StepTranslator(step);
        }

        public IStatementTranslator GetSFCNetworkTranslator(SFCNetwork sfcNetwork)
        {
            return new SFCNetworkTranslator(sfcNetwork);
        }

        public IVariableTranslator GetStepVariableTranslator(StepVariable stepVariable)
        {
            return new StepVariableTranslator(stepVariable);
        }

        public ISFCStatementTranslator GetActionTranslator(Action action)
        {
            return new ActionTranslator(action);
        }

        public ISFCStatementTranslator GetTransitionTranslator(Transition transition)
        {
            return new TransitionTranslator(transition);
        }

        public ISFCStatementTranslator GetActionAssociationTranslator(ActionAssociation actionAssociation)
        {
            return new ActionAssociationTranslator(actionAssociation);
        }
    }
}

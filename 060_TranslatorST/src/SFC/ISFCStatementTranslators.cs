/*
 * Factory for SFC translators. Steps, actions, transitions and action associations get field-style
 * translators. A network gets a statement translator, and a step variable gets a variable
 * translator. Action here is TranslatorST.SFC.Action, not System.Action.
 */
using System;
using TranslatorST.Statement;
using TranslatorST.Variables;

namespace TranslatorST.SFC
{
    public interface ISFCStatementTranslators
    {
        ISFCStatementTranslator GetStepTranslator(Step step);
        
        IStatementTranslator GetSFCNetworkTranslator(SFCNetwork sfcNetwork);
        
        IVariableTranslator GetStepVariableTranslator(StepVariable stepVariable);

        ISFCStatementTranslator GetActionTranslator(Action action);
        ISFCStatementTranslator GetTransitionTranslator(Transition transition);
        ISFCStatementTranslator GetActionAssociationTranslator(ActionAssociation actionAssociation);
    }
}

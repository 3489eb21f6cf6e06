/*
 * Links a step to an action or to boolean variables, and checks that link once all declarations
 * exist. CheckDeclare looks up the action name in the parser state. When no action has that name,
 * the name is treated instead as a writable BOOL variable. Each indicator must also be a writable
 * BOOL variable, and an integer action time is converted to a TIME value.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library.LanguageService;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Var;

namespace TranslatorST.SFC
{
    [Serializable]
    public class ActionAssociation
    {
        public Action Action;
        /// <summary>
        /// Action stays null until CheckDeclare resolves this name.
        /// </summary>
        internal string ActionName;
        public ActionQualifier ActionQualifier;
        internal List<string> IndicatorNames;

        /// <summary>
        /// This field is not serialized, so it must be assigned again after deserialization before
        /// CheckDeclare uses it.
        /// </summary>
        [NonSerialized] 
        public BaseParser.ParserStateClass ParserState;

        /// <summary>
        /// CheckDeclare fills this list: first the action name when it resolves to a variable, then
        /// each indicator in order. Each call appends, so a second call adds the same variables
        /// again.
        /// </summary>
        public List<IVar> IndicatorVars = new List<IVar>();

        public ISFCStatementTranslator Translator => Settings.GetTranslationSettings.SFCStatementTranslators.GetActionAssociationTranslator(this);

        public void CheckDeclare()
        {
            Action = ParserState.GetAction(ActionName);
            // When no action is declared under this name, the name must denote a writable BOOL
            // variable, and that variable is added to the indicator list.
            if (Action == null)
            {
                var actionVar = new PouAsVar(new PouName(new List<string>(){ActionName}, ParserState));
                if (!actionVar.CheckOp().IsDerivedFrom(ElementaryType.BOOL))
                    throw new SemanticErrorMessage(null, null, LanguageService.GetString("ST.SFC.ActionAssociationVarBool"), ActionName);
                if(!actionVar.Updatable())
                    throw new SemanticErrorMessage(null, null, "ST.SemanticError.VarIsReadonly", ActionName);
                IndicatorVars.Add(actionVar);
            }
            foreach (var indicatorName in IndicatorNames)
            {
                var indicatorVar = new PouAsVar(new PouName(new List<string>(){indicatorName}, ParserState));
                if (!indicatorVar.CheckOp().IsDerivedFrom(ElementaryType.BOOL))
                    throw new SemanticErrorMessage(null, null, LanguageService.GetString("ST.SemanticError.SFC.ActionAssociationVarBool"), indicatorName);
                if (!indicatorVar.Updatable())
                    throw new SemanticErrorMessage(null, null, "ST.SemanticError.VarIsReadonly", indicatorName);
                IndicatorVars.Add(indicatorVar);
            }

            // The action time is optional. Without a qualifier or a time, nothing more is checked.
            if (ActionQualifier?.ActionTime != null)
            {
                if (!ActionQualifier.ActionTime.CheckOp().IsDerivedFrom(ElementaryType.TIME))
                {
                    // A time that is not of TIME type is accepted only as an integer literal, read
                    // as whole seconds. For example, a literal 5 becomes new TimeSpan(0, 0, 0, 5),
                    // which is five seconds, and it replaces the original expression.
                    var val = ActionQualifier.ActionTime as Value;
                    if (val == null || !val.CheckOp().IsDerivedFrom(ElementaryType.ANY_INT))
                        throw new SemanticErrorMessage("ST.SFC.ActionAssociation", ActionName, "ST.SemanticError.SFC.IncorrectTimeQualifier");
                    ActionQualifier.ActionTime = new Value(ElementaryType.TIME, new TimeSpan(0, 0, 0, (int)(long)val.Obj));
                }
            }
        }
    }
}

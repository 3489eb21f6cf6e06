/*
 * Holds an action's qualifier and an optional time expression, which
 * ActionAssociation.CheckDeclare may replace with a TIME value.
 */
using System;
using TranslatorST.Expression;

namespace TranslatorST.SFC
{
    [Serializable]
    public class ActionQualifier
    {
        public ActionQualifierEnum Qualifier;
        public IExpression ActionTime;
    }
}

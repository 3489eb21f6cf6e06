/*
 * Action with ComplexValue text whose Type string comes from the shared Constants class instead of
 * a literal.
 */
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class ShowTaskBarAction : Action
    {
        public ComplexValue Text { get; set; }

        public override string Type
        {
            get { return Constants.ACTION_SHOW_TASKBAR; }
        }
    }
}

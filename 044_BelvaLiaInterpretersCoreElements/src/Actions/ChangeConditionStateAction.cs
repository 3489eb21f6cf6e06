/*
 * Action of type ChangeConditionState that names a trigger and a condition by id, plus the
 * ConditionState value to set.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class ChangeConditionStateAction : Action
    {
        public string TriggerId { get; set; }

        public string ConditionId { get; set; }

        public ConditionState ConditionState { get; set; }

        public override string Type
        {
            get { return "ChangeConditionState"; }
        }
    }
}

/*
 * Pairs a command with the condition trigger, source items, inverse flag and child item definition
 * it came from; two instances count as equal when their Command members compare equal through the
 * != operator, and all other members are ignored.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
	public class ConditionCommand
	{
		public Command Command { get; set; }
		public TriggerBase Condition { get; set; }
		public ItemInstance[] Source { get; set; }
		public bool Inverse { get; set; }
		public ChildItemDef ItemDef;

		public override bool Equals(object obj)
		{
			var condition = obj as ConditionCommand;
			if (condition == null)
			{
				return false;
			}

			if (condition.Command != Command)
			{
				return false;
			}
			return true;
		}
	}
}

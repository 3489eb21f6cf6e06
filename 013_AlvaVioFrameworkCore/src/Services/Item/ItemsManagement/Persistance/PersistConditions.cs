/*
 * Maps persisted condition descriptions to runtime condition objects: each CreateObject builds its
 * matching condition and copies Id, Value, CompareLogic, CheckDirection, CombineLogic and
 * ParentLevel onto it.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
	public class PersistPropertyReadonlyCondition : PersistConditionBase
	{
		/// <summary>
		/// Serialized as an XML attribute and passed on as the condition's Property; the equals-id
		/// variant carries no such field.
		/// </summary>
		[XmlAttribute]
		public string Property;

		public override ConditionBase CreateObject()
		{
			return new PropertyReadonlyCondition
			{
				ID = Id,
				Value = Value,
				CheckDirection = CheckDirection,
				CompareLogic = CompareLogic,
				ParentLevel = ParentLevel,
				Property = Property,
                CombineLogic = CombineLogic
			};
		}

	}

	public class PersistEqualsIdCondition : PersistConditionBase
	{
		public override ConditionBase CreateObject()
		{
			return new EqualsIdCondition
			{   
				ID = Id,
				Value = Value,
				CompareLogic = CompareLogic,
				CheckDirection = CheckDirection,
				CombineLogic = CombineLogic,
				ParentLevel = ParentLevel
			};
		}
	}
}

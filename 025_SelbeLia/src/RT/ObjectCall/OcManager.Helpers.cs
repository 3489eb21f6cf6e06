/*
 * Builds the state list for a tree item. A null or stateless item gives an empty list; otherwise
 * the list holds ChoiceState and AllStates first, then the states the IOcManager service returns.
 */
using System.Collections.Generic;
using SelbeLia.Hlp;

namespace SelbeLia.RT.ObjectCall
{
	public class OcManagerHlp
	{
		public static List<ObjectState> GetObjectStates(ITreeObjectHlp item)
		{
			var result = new List<ObjectState>();
			if(item == null) return result;
			var ocManager = item.Project.GetService<IOcManager>();
			// Состояния объекта
			if (ocManager.ObjectHasStates(item))
			{
				result.Add(ObjectState.ChoiceState);
				result.Add(ObjectState.AllStates);
				result.AddRange(ocManager.GetObjectStates(item));
			}
			return result;
		}
	}
}

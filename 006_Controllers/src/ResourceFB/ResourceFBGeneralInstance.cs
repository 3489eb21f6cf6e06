using System;
using Controllers.ControllerTypes;
using FB;
using SelbeLia.Common.Logging;

namespace Controllers.ResourceFB
{
	/// <summary>
	/// общий ресурс контроллера
	/// </summary>
	[Serializable]
	public class ResourceFBGeneralInstance : ResourceFBInstance
	{
		/// <summary>
		/// создание экземпляра ресурса модуля контроллера
		/// </summary>
		public ResourceFBGeneralInstance(string typeID) : base(typeID)
		{}
	}
}

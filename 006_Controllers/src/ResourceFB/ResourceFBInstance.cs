using System;
using Controllers.ControllerTypes;
using FB;
using FB.Persist;
using FB.TreeStruct;
using SelbeLia.Common.Logging;

namespace Controllers.ResourceFB
{
	/// <summary>
	/// класс, описывающий абстрактный ресурс контроллера 
	/// </summary>
    [Serializable]
    public class ResourceFBInstance : ControllerFBHostInstance
    {
        /// <summary>
        /// создание экземпляра ресурса модуля контроллера
        /// </summary>
        public ResourceFBInstance(string typeID) : base(typeID)
        {}


        public override ItemKind Kind
        {
            get { return ItemKind.ResourceFB; }
        }

		public override void CreatePinMap(bool newObject)
        {
            // The pin map always comes from the type's merged map, whatever the value of
            // newObject.
            HostObject.LoadRoot(((ResourceFBType) Type).FBMap);
        }

    }
}

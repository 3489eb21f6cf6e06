using System;
using System.Runtime.InteropServices;
using FB;
using FB.TreeStruct;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Controllers.ControllerTypes;

namespace Controllers.ResourceFB
{
	/// <summary>
	/// класс, представляющий экземпляр ресурса контроллера
	/// </summary>
	[Guid("A804114A-BF51-47BD-A2F2-CA0C04CA75C1")]
	[Serializable]
	[ComVisible(true)]
	public class ResourceFBHostObject : FBHostObject
	{
		/// <summary>
		/// объект контроллера верхнего уровня
		/// </summary>
		public ControllerHostObject ControllerHostObject
		{
			// The parent controller is looked up once and cached. The cache is not serialized, so
			// after deserialization it is looked up again.
			get
			{
				if (_controllerHostObject == null)
				{
					var parent = TreeItemHlp.GetParent(EParentType.ptFB);
					_controllerHostObject = (ControllerHostObject) parent.FBObject;
				}
				return _controllerHostObject;
			}
		}

		/// <summary>
		/// объект данных с атрибутами отображения в свойствах
		/// </summary>
		public override object ObjectForProps
		{
			// The properties grid shows the parent controller instance, not this resource.
			get { return ControllerHostObject.Instance; }
		}

		/// <summary>
		/// тип данного объекта
		/// </summary>
		public override Type TypeForProps
		{
			get { return typeof (ControllerInstance); }
		}

		[NonSerialized]
		private ControllerHostObject _controllerHostObject;
	}
}

/*
 * Describes a resource type read from XML and builds its pin map on first use. With no base type
 * the map is its own Map element. Otherwise it is the base type's map, resolved the same way,
 * combined with its own. The result is cached.
 */
using System;
using System.Xml.Serialization;
using FB;
using FB.Persist;
using FB.TreeStruct;

namespace Controllers.ResourceFB
{
	/// <summary>
	/// тип ресурса
	/// </summary>
	public class ResourceFBType : ItemType
	{
		[XmlElement("Map")]
		public PersistGroup XmlMap;

		/// <summary>
		/// ID типа, который является базовым для данного
		/// </summary>
		public string BaseTypeID = null;

		public override ItemKind Kind
		{
            get { return ItemKind.ResourceFB; }
		}

		[XmlIgnore]
		public PersistGroup FBMap
		{
			get
			{
				if (_map == null)
				{
					if (BaseTypeID == null || BaseTypeID == string.Empty)
						_map = XmlMap; // исходный вариант
					else
					{
						// The base type is looked up under this type's own kind, and anything that
						// is not a ResourceFBType is rejected.
						ItemType type = ConfigManager.Instance.GetItem(this.Kind, BaseTypeID);
						if (type == null)
							throw new InvalidOperationException("Тип элемента " + BaseTypeID + " не определен.");
						if (!(type is ResourceFBType))
							throw new Exception(string.Format("У ресурсов с TypeID='{0}' BaseTypeID='{1}' не является дочерним ResourceFBType", new object[0]));

						ResourceFBType typeResourse = (ResourceFBType) type;
						var baseMap = typeResourse.FBMap;
						_map = PersistGroup.Combine(baseMap, XmlMap);
					}
				}
				return _map;
			}
		}

		private PersistGroup _map;

		/// <summary>
		/// Pairs a new host object with an instance from CreateInstance.
		/// </summary>
		public override object CreateHostObject()
		{
			var hostObj = new ResourceFBHostObject();
			hostObj.Instance = (FBHostInstance)CreateInstance();
			return hostObj;
		}
	}
}

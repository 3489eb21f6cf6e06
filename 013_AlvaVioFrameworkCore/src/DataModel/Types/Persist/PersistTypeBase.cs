/*
 * Describes one type read from XML and turns it into a runtime TypeBase, filling in its service
 * definitions along the way. A subclass must assign CreatedType before the base CreateType runs,
 * because CreateType writes the name, display name, description and Browsable onto it. InitType
 * depends on the Loader that CreateType stores, and InitServices reads the ServiceDefs that
 * InitType builds, so the calls go CreateType, InitType, InitServices. Unmapped child elements
 * each name a service type; ReadServiceDefs merges the ones from base types with the ones from
 * this type.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.Persistence;
using System.Xml;
using System.Reflection;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;

#endregion

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	public abstract class PersistTypeBase
	{
		/// <summary>
		/// PersistType из которого и читается типы сервисов
		/// </summary>
		[XmlIgnore]
		public PersistTypeBase ReadServiceContext;


		#region ФАЙЛОВЫЕ АТРИБУТЫ

		[XmlAttribute]
		public string Name;

		[XmlAttribute]
		public string DisplayName;

		[XmlAttribute]
		public string Description;

		/// <summary>
		/// В этом атрибуте хранится полное имя типа
		/// </summary>
		[XmlAttribute]
		public string BaseType;

		/// <summary>
		/// Defaults to true when the XML attribute is absent.
		/// </summary>
		[XmlAttribute]
		public bool Browsable = true;

		/// <summary>
		/// Collects every child element not bound to another member; ReadServiceDefs resolves each
		/// element's name to a service type.
		/// </summary>
		[XmlAnyElement]
		public List<XmlElement> OtherElements;


		#endregion ФАЙЛОВЫЕ АТРИБУТЫ

		[XmlIgnore]
		public abstract TypeKind TypeKind { get; }

		[XmlIgnore]
		public string LocalizedDisplayName
		{
			get
			{
				return TypesManager.GetLocalizedStringByValue(TypeKind, "DisplayName", DisplayName);
			}
		}

		/// <summary>
		/// Falls back to the shared instance until CreateType has stored a loader.
		/// </summary>
		protected TypesManager TypesManager
		{
			get
			{
				if (Loader != null)
				{
					return Loader.TypesManager;
				}

				return TypesManager.Instance;
			}
		}

		[XmlIgnore]
		public string NameOrDisplayName
		{
			// For example, Name null and DisplayName "Order" gives "Order".
			get { return Name ?? DisplayName; }
		}

		[XmlIgnore]
		public TypeBase CreatedType { get; protected set; }

		[XmlIgnore]
		public PersistTypesLoader Loader { get; private set; }


		public virtual void CreateType(PersistTypesLoader loader)
		{
			this.Loader = loader;

			//Заполнение базовых атрибутов типа
			CreatedType.TypeName = NameOrDisplayName;
			// If the localized lookup returns null, the raw Name is used instead.
			CreatedType.DisplayName = LocalizedDisplayName ?? this.Name;
			CreatedType.NeutralDisplayName = this.DisplayName ?? this.Name;
			CreatedType.Description = this.TypesManager.GetLocalizedStringByValue(this.TypeKind, "Description", this.Description);
			CreatedType.Browsable = this.Browsable;
		}

		public virtual void InitType()
		{
			//Установка базового типа
			CreatedType.BaseType = string.IsNullOrEmpty(BaseType) ? null : Loader.TypesManager.GetType(CreatedType.TypeKind, BaseType);

			ReadServiceDefs(this, true);

			//Сортировка сервисов по LoadOrder
			CreatedType.ServiceDefs.Sort((def1, def2) => def1.LoadOrder - def2.LoadOrder);
		}

		public void InitServices(PersistTypesLoader loader)
		{
			foreach (var serviceDef in CreatedType.ServiceDefs)
			{
				if (serviceDef.ServiceConfig is ServiceBaseConfig serviceConfig)
				{
					serviceConfig.StaticInit(loader, CreatedType);
				}
			}
		}

		#region Инициализация серсисов

		/// <summary>
		/// Recurses to the base persist type first, so base definitions are already in ServiceDefs
		/// when this type's elements merge into them.
		/// </summary>
		private void ReadServiceDefs(PersistTypeBase persistType, bool topItem)
		{
			if (!string.IsNullOrEmpty(persistType.BaseType))
			{
				var baseType = Loader.TypesManager.GetType(CreatedType.TypeKind, persistType.BaseType);
				var basePersistType = Loader.GetPersistTypeByTypeBase(baseType);
				ReadServiceDefs(basePersistType, false);
			}

			if (persistType.OtherElements == null)
			{
				return;
			}

			ReadServiceContext = persistType;

			// Groups elements by their attribute LoadOrder. Elements with no nonzero LoadOrder
			// share the int.MaxValue key, so they come last and keep their document order.
			var elementsByOrder = new SortedDictionary<int, List<XmlElement>>();

			foreach (XmlElement otherElement in persistType.OtherElements)
			{
				Type processorType0 = Loader.TypesManager.ResolveType(otherElement.Name);
				var processorAttr0 = processorType0.GetCustomAttributes(typeof(ServiceDefinitionAttribute), true).FirstOrDefault() as ServiceDefinitionAttribute;
				int loadOrder0 = processorAttr0 != null && processorAttr0.LoadOrder != 0 ? processorAttr0.LoadOrder : int.MaxValue;

				List<XmlElement> elements;
				if (!elementsByOrder.TryGetValue(loadOrder0, out elements))
				{
					elements = new List<XmlElement>();
					elementsByOrder.Add(loadOrder0, elements);
				}

				elements.Add(otherElement);
			}

			// Elements without their own order get 10000, 10001 and so on, in the order they are
			// visited.
			int nextLoadOrder = 10000;

			foreach (var otherElement in elementsByOrder.Values.SelectMany(elements => elements))
			{
				Type processorType = Loader.TypesManager.ResolveType(otherElement.Name);

				var processorAttr = processorType.GetCustomAttributes(typeof(ServiceDefinitionAttribute), true).FirstOrDefault() as ServiceDefinitionAttribute;

				// For example, an attribute LoadOrder of 5 gives 5, and two unordered elements get
				// 10000 and 10001. The counter only advances for unordered elements.
				int loadOrder = processorAttr != null && processorAttr.LoadOrder != 0 ? processorAttr.LoadOrder : nextLoadOrder++;

				Type settingsType = processorAttr != null && processorAttr.SettingsType != null ? processorAttr.SettingsType : processorType;

				//Выполняется поиск соответстующего элемента в подгружзенных из базовых типов ServiceDef
				var serviceDef = CreatedType.ServiceDefs.FirstOrDefault(def => def.ServiceType.IsAssignableFrom(processorType));
				//Если не найден то он добавляется
				if (serviceDef == null)
				{
					serviceDef = new TypeServiceDef { LoadOrder = loadOrder };
					CreatedType.ServiceDefs.Add(serviceDef);
				}

				serviceDef.ServiceType = processorType;
				// When the processor has no ServiceRegisterType attributes, it is registered as
				// its own type.
				serviceDef.RegisterTypes = processorType.GetCustomAttributes(typeof(ServiceRegisterTypeAttribute), true).Select(attr => ((ServiceRegisterTypeAttribute)attr).RegisterType).ToArray();
				if (serviceDef.RegisterTypes.Length == 0)
				{
					serviceDef.RegisterTypes = new[] { processorType };
				}

				if (processorAttr != null)
				{
					serviceDef.LoadConditions = processorAttr.LoadConditions;
				}

				// An element with no content and no attributes only declares the service and loads
				// no settings.
				if (!otherElement.IsEmpty || (otherElement.Attributes != null && otherElement.Attributes.Count != 0))
				{
					//При чтении не топового аттрибута непереопределяемое содержимое не считывается повторно
					if (topItem || processorAttr == null || processorAttr.CombineBaseTypes)
					{
						// If the config already has the settings type, loading goes onto that
						// existing object, so values from base types stay unless overridden.
						var worker = serviceDef.ServiceConfig != null && serviceDef.ServiceConfig.GetType() == settingsType
							? PersistStreamWorker.GetWorkerForObject(serviceDef.ServiceConfig) : PersistStreamWorker.GetWorker(settingsType);

						worker.LoadingContext = this;
						serviceDef.ServiceConfig = worker.Load(otherElement);
					}
				}

				// Makes sure a declared settings type always has an instance, even when the
				// element had nothing to load.
				if (serviceDef.ServiceConfig == null && processorAttr != null && processorAttr.SettingsType != null)
				{
					serviceDef.ServiceConfig = ObjectFactory.CreateInstance(settingsType);
				}
			}
		}
		#endregion Инициализация серсисов
		public override string ToString()
		{
			return NameOrDisplayName;
		}

		protected PersistTypeBase()
		{
		}
	}
}

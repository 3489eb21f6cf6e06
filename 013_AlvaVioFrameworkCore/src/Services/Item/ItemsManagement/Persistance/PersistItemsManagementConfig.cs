using System;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using Types = AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
	/// <summary>
	/// Описание управляемого объекта
	/// </summary>
	[XmlRoot("ItemsManagement")]
	public class PersistItemsManagementConfig : Item.Persistance.PersistItemServiceConfig
	{
		public PersistItemsManagementConfig()
		{
		}

		/// <summary>
		/// Описание дочерних объектов
		/// </summary>
		public PersistChildItem ChildItems;

		/// <summary>
		/// Формат отображаемого имени
		/// </summary>
		[XmlAttribute]
		public String DisplayNameFormat;

		/// <summary>
		/// Начало отчета для номеров в имени
		/// </summary>
		[XmlAttribute]
		public int DisplayNameNumberBase = 1;

		/// <summary>
		/// Вес имени для выбора первично-отображаемого имени, при создании объекта
		/// </summary>
		[XmlAttribute]
		public int DisplayNameWeight;

		/// <summary>
		/// Флаг, Информирующий необходимости расширения базовой структуры дочерних объектов 
		/// (доступно для транзитов типов)
		/// </summary>
		[XmlAttribute]
		public Boolean AddBaseChildItems;

		/// <summary>
		/// Запретить расположение после командных связей
		/// </summary>
		[XmlAttribute]
		public Boolean DisableMoveAfterCommands;

		/// <summary>
		/// Вставлять ли дочерние объекты рекурсивно
		/// </summary>
		[XmlAttribute]
		public Boolean RecursiveInsertChilds;

		/// <summary>
		/// Условие, при котором следует вставлять дочерние объекты рекурсивно
		/// </summary>
		public PersistMultiCondition RecursiveFilter;

		/// <summary>
		/// Условие, при котором следует "заглядывать" в дочерние объекты
		/// </summary>
		public PersistMultiCondition RecursiveCheckFilter;

		/// <summary>
		/// Фильтр объектов, которые можно добавлять
		/// </summary>
		public PersistManagementFilter DefaultFilter;

		/// <summary>
		/// Можно ли добавлять группы
		/// </summary>
		[XmlAttribute]
		public string CanAddGroupItem { get; set; }

		/// <summary>
		/// Copies the XML settings onto the runtime ItemsManagementConfig of the type currently
		/// being created.
		/// </summary>
		public override void RestoreObject(object obj, object context)
		{
			// The base restore runs first so the settings below overwrite anything it set.
			base.RestoreObject(obj, context);

			var service = (ItemsManagementConfig)obj;
			var ctx = (Types.Persist.PersistItemType)context;

			var item = (Types.ItemType)ctx.CreatedType;
			// An empty format leaves the existing service format in place rather than clearing it.
			if (!String.IsNullOrEmpty(DisplayNameFormat))
				service.DisplayNameFormat = DisplayNameFormat;

			service.DisplayNameNumberBase = this.DisplayNameNumberBase;

			// даем возможность скорректировать умолчательный вес имени
			if (this.DisplayNameWeight != 0)
				service.DisplayNameWeight = this.DisplayNameWeight;

			if (ChildItems != null)
			{
				// The service context name, when present, roots the child paths; otherwise the
				// type name does.
				string path = ctx.ReadServiceContext != null ? ctx.ReadServiceContext.Name : item.TypeName;
				// With AddBaseChildItems the children are merged into the inherited list,
				// replacing by DefId, instead of rebuilding the root definition.
				if (AddBaseChildItems)
				{
					ChildItems.LoadChildItems(service, item, path, service.ChildItems);
				}
				else
				{
					service.ChildItems = ChildItems.Load(service, item, path);
				}

				// CanAddGroupItem is applied only when ChildItems is present; without it the
				// attribute is ignored.
				if (!string.IsNullOrEmpty(CanAddGroupItem))
					service.CanAddGroupItem = bool.Parse(CanAddGroupItem);
			}

			if (DefaultFilter != null)
				service.DefaultFilter = DefaultFilter.Load(service, item);
			service.DisableMoveAfterCommands = DisableMoveAfterCommands;
			service.RecursiveInsertChilds = RecursiveInsertChilds;
			if (RecursiveFilter != null)
				service.RecursiveFilter = (Item.ItemsManagement.Triggers.MultiCondition)RecursiveFilter.CreateObject();
			if (RecursiveCheckFilter != null)
				service.RecursiveCheckFilter = (Item.ItemsManagement.Triggers.MultiCondition)RecursiveCheckFilter.CreateObject();
		}
	}
}

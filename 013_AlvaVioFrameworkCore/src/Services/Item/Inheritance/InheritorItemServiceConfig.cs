using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Inheritance.Persistance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.Core.Services.Item.Inheritance
{
	/// <summary>
	/// Configuration of inheritance from item templates. It is filled from
	/// PersistInheritorItemServiceConfig, and StaticInit then wires the links and inheritor
	/// registrations it needs.
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistInheritorItemServiceConfig))]
	public class InheritorItemServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Отношение связи с родительским шаблоном
		/// </summary>
		public LinkType LinkToAncestor;

		/// <summary>
		/// Обрабатываемые типы родительских шаблонов, если не null, то должна присутствовать тоже ссылка на AncestorItemService в этом же типе наследника.
		/// </summary>
		public ItemType[] AncestorTypes;

		public class TransitiveAncestorType
		{
			public ItemType AncestorType;
			public ItemXPath TransitiveAncestorPath;
		}

		public TransitiveAncestorType[] TransitiveAncestorTypes;

		/// <summary>
		/// Наследуется ли подэлеемнтный состав родительского шаблона
		/// </summary>
		public ItemValueProvider InheritChildItems;

		public bool CanClearInheritance;

		public bool UseLinksRecovery;

		/// <summary>
		/// Наследуется ли свойство
		/// </summary>
		public bool InheritProperties = true;

		/// <summary>
		/// Does nothing beyond the base when LinkToAncestor is null. Otherwise it edits the
		/// LinksManagementService config of this type and the AncestorItemService config of the
		/// template types, so it must run before those services read their Links or Inheritors.
		/// </summary>
		protected internal override void StaticInit(PersistTypesLoader loader, TypeBase type)
		{
			base.StaticInit(loader, type);
			if (LinkToAncestor != null)
			{
				// если список типов родительских шаблонов не задан явно, то берется сам тип наследника
				var ancestorTypes = AncestorTypes ?? new[] { (ItemType)type };
				// If this type has no LinksManagementService, no links are added, but the
				// inheritor registration below still happens.
				var linksDef = type.GetServiceDef(typeof(LinksManagementService));
				if (linksDef != null)
				{
					var linksConfig = (LinksManagementServiceConfig)linksDef.ServiceConfig;
					if (linksConfig.Links == null)
						linksConfig.Links = new List<LinkDef>();
					// The Exists check keeps a second StaticInit run, or a link already declared
					// by hand, from producing a duplicate LinkDef for the same link type and
					// template.
					foreach (var ancestorType in ancestorTypes)
					{
						// если заранее не прописано связи, которая позволяет выполнить наследование, то автоматически добавляем эту связь
						if (!linksConfig.Links.Exists(def => def.Type == LinkToAncestor && def.OtherItem == ancestorType))
						{
							linksConfig.Links.Add(new LinkDef
							{
								Type = LinkToAncestor,
								Direction = LinkDirection.Forward,
								OtherItem = ancestorType,
								UseLinksRecovery = UseLinksRecovery,
								ManualDisconnect = false
							});
						}
					}
				}

				// прописываем себя в список наследников типа шаблона
				if (AncestorTypes == null)
				{
					// With no explicit AncestorTypes the type is its own template, so it registers
					// with its own AncestorItemService.
					var ancestorDef = type.GetServiceDef(typeof(AncestorItemService));
					if (ancestorDef != null)
						((AncestorItemServiceConfig)ancestorDef.ServiceConfig).Inheritors.Add(new InheritorDef
						{
							InheritorType = (ItemType)type,
							LinkToInheritor = LinkToAncestor,
							InheritChildItems = InheritChildItems
						});
				}
				// если наследник - шаблон, меняющий функции шаблона, то нужно зарегистрировать его у всех шаблонов, которые он замещает
				else
				{
					// Every loaded item type that Is one of AncestorTypes receives this inheritor,
					// including subtypes. Types not yet in TypesManager at this point are skipped.
					foreach (var itemType in TypesManager.Instance.ItemTypes)
					{
						if (AncestorTypes.Any(ancestorType => itemType.Is(ancestorType)))
						{
							// добавляем наследника к шаблонам, которые он замещает
							var ancestorDef = itemType.GetServiceDef(typeof(AncestorItemService));
							// Template types without an AncestorItemService are passed over
							// silently.
							if (ancestorDef != null)
							{
								((AncestorItemServiceConfig)ancestorDef.ServiceConfig).Inheritors.Add(new InheritorDef
								{
									InheritorType = (ItemType)type,
									LinkToInheritor = LinkToAncestor,
									InheritChildItems = InheritChildItems
								});
							}
						}
					}
				}
			}
		}
	}
}

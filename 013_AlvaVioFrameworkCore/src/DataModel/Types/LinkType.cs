using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using AlvaVio.Library;
using AlvaVio.Library.Linq;

using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Тип связи
	/// </summary>
	public class LinkType : TypeBase
	{
		/// <summary>
		/// Одиночная цель: источник может быть связан только с одной целью данной связью
		/// </summary>
		public bool SingleTarget;
		
		/// <summary>
		/// Одиночный источник: цель может быть связана только с одним источником данной связью
		/// </summary>
		public bool SingleSource;
		
		/// <summary>
		/// Может связывать родителя и потомка
		/// </summary>
		public bool CanConnectParentChild;
		
		/// <summary>
		/// Допускается ли рекурсивное связывание
		/// </summary>
		public bool AllowRecursiveConnection;
		
		/// <summary>
		/// Порядок сортировки связей в пункте меню
		/// </summary>
		public int SortOrder;
		
		/// <summary>
		/// Направление создания виртуального элемента
		/// </summary>
		public LinkDirection? VirtualItemDirection;

		/// <summary>
		/// Direction of link is required. Reporting other direction is set.
		/// </summary>
		public LinkDirection? RequredDirection;

		/// <summary>
		/// Можно ли выполнять подключение связи вручную
		/// </summary>
		public bool ManualConnect;

		/// <summary>
		/// Можно ли выполнять отключение связи вручную
		/// </summary>
		public bool ManualDisconnect;
		public override TypeKind TypeKind
		{
			get
			{
				return TypeKind.Link;
			}
		}
		
		/// <summary>
		/// Шаблон строки для установки связи
		/// </summary>
		public string ConnectTemplate;
		
		/// <summary>
		/// Подсказка при установке связи
		/// </summary>
		public string TooltipTemplate;
		
		/// <summary>
		/// Элементы для вставки при вставке из буфера обмена
		/// </summary>
		public List<ExternalItemDef> ExternalItems;

		/// <summary>
		/// Element to past
		/// </summary>
		public class ExternalItemDef
		{
			/// <summary>
			/// Направление связи от текущего элемента (входящий в который вставляем или исходящий от него)
			/// </summary>
			public LinkDirection? LinkDirection;

			/// <summary>
			/// Условие Linq при вставке из буфера обмена
			/// </summary>
			public Delegate PasteCondition;
			/// <summary>
			/// Back-reference to the owning link type and the definition's position in the XML
			/// list, set when loading.
			/// </summary>
			public LinkType LinkType;
			public int LinkIndex;

			/// <summary>
			/// Проверка, можно ли этот элемент связи вставить из буфера обмена
			/// </summary>
            /// <param name="snapshot">Снапшот вставляемого элемента</param>
            /// <param name="externalParent">Внешний по отношению к вставленному элемент</param>
            /// <returns>Корректность условия вставки</returns>
            /// <remarks>Проверяет условие вставки (LINQ выражение, вычисленное в <see cref="AlvaVio.Framework.Core.DataModel.Types.Persist.PersistLinkType.PersistExternalItemDef.CreateObject"/>)</remarks>
			public bool CanPaste(Services.Project.Clipboard.ItemSnapshot snapshot, ItemInstance externalParent)
			{
				// No condition means every item may be pasted; the delegate takes (snapshot,
				// externalParent) and has to return bool, or the cast fails.
				return PasteCondition == null || (bool)PasteCondition.DynamicInvoke(snapshot, externalParent);
			}
		};

		/// <summary>
		/// Обратное отображаемое имя при создании связи то проекта к модели
		/// </summary>
		public string BackwardDisplayName { get; set; }

		/// <summary>
		/// Можно ли установить связь между двумя элементами
		/// </summary>
		public bool CanConnect(ItemInstance source, ItemInstance target)
		{

		    // This overload only accepts pairs that can be linked without replacing an existing
		    // link.
		    return CanConnect(source, target, out var needReconnect) && !needReconnect;
		}

		/// <summary>
		/// Можно ли установить связь между двумя элементами
		/// </summary>
		public bool CanConnect(ItemInstance source, ItemInstance target, out bool needReconnect)
		{
			needReconnect = false;

			// A link of this type that already runs from source to target is never duplicated.
			if (source.FollowLink(this).Contains(target))
            {
                return false;
            }

            // When the type forbids parent/child links, a pair where either item is a child of the
            // other (IsChild checked both ways) is rejected.
            if (!CanConnectParentChild)
            {
                var child = source.IsChild(target) ? source : target.IsChild(source) ? target : null;
                
                    if (child != null)
                {
                    return false;
                }
            }

		    // The target is checked for reaching the source along this link type, so a new link
		    // would close a cycle; IsLinked also returns true when source and target are the same
		    // item.
		    if (!AllowRecursiveConnection && IsLinked(target, source))
				return false;

			// Connecting is still allowed when a single-source or single-target limit is already
			// taken; the caller learns through needReconnect that the existing link has to be
			// replaced first.
			if (SingleSource && target.HasLinks(this, LinkDirection.Backward) ||
                SingleTarget && source.HasLinks(this, LinkDirection.Forward))
				needReconnect = true;
			return true;
		}

		/// <summary>
		/// Determines if there is connection exists between two items
		/// </summary>
		public bool IsLinked(ItemInstance source, ItemInstance target)
		{
			// The start item is seeded as visited so that a cycle returning to it is caught.
			return IsLinked(source, target, new[] { source });
		}

		/// <summary>
		/// Depth-first walk along this link type's forward links; visitedItems holds the current
		/// path, so a cycle is traced and skipped instead of recursing forever.
		/// </summary>
		private bool IsLinked(ItemInstance source, ItemInstance target, IEnumerable<ItemInstance> visitedItems)
		{
			if (source == target)
            {
                return true;
            }

            foreach (var item in source.FollowLink(this))
			{
				// An item already on the path is reported and not followed again, and the search
				// goes on with the next sibling.
				if (visitedItems.Contains(item))
				    TimedTrace.WriteTimedWithStack("Recursion : ", CollectionUtils.GetArrayString(visitedItems));
				else if (IsLinked(item, target, visitedItems.ConcatOne(source)))
                {
                    return true;
                }
            }

            return false;
		}

		/// <summary>
		/// Checks an item being pasted before it exists under targetParent: the type rule comes
		/// first, then parent/child and cycle checks against the future parent.
		/// </summary>
		public bool CanConnectInsertedItem(ItemInstance sourceItem, ItemInstance targetParent, ItemType targetType)
		{
			// проверить, разрешена ли данная связь для таких типов
			if (!targetType.CanConnect(this, sourceItem.ItemType))
				return false;
			
			// вновь вставляемый элемент является потомком или предком элемента для установки связи
			if (!CanConnectParentChild && sourceItem.IsChild(targetParent))
				return false;
			
			// вновь вставляемый элемент связан с элементом для установки связи (контролируется уже не ядром)
			if (!AllowRecursiveConnection && IsLinked(sourceItem, targetParent))
				return false;

			return true;
		}

		public string GetDisplayName(LinkDirection direction)
		{
			// Without a backward name, the backward text is the forward name with a fixed prefix.
			return direction == LinkDirection.Forward ? DisplayName : BackwardDisplayName ?? "Обратное : " + DisplayName;
		}

		/// <summary>
		/// Построить отображаемое имя для установки или разрыва связи
		/// </summary>
		/// <param name="templateType">Тип шаблона</param>
		/// <param name="sourceItem">Исходный элемент</param>
		/// <param name="targetItem">Целевой элемент</param>
		/// <returns>Строку для отображения при установке связи</returns>
		public string FormatDisplayName(DisplayTemplateType templateType, ItemInstance sourceItem, ItemInstance targetItem)
		{
			// выделить подробную часть имен элементов, соответствующую общему родительскому элементу
			var commonParent = sourceItem;
			// Finds the nearest ancestor of the source (or the source itself) for which
			// IsChild(target) holds; it becomes null when there is none, and then both names below
			// run up to the root.
			while (commonParent != null && !commonParent.IsChild(targetItem))
				commonParent = commonParent.Parent;

			StringBuilder sbShortSourceName = new StringBuilder();
			StringBuilder sbShortTargetName = new StringBuilder();

			// Builds a dotted path from just below the common parent down to the item, e.g.
			// Root.A.B and Root.C with Root as common parent give "A.B" and "C".
			while (sourceItem != commonParent)
			{
				if (sbShortSourceName.Length == 0)
					sbShortSourceName.Append(sourceItem.DisplayName);
				else
					sbShortSourceName.Insert(0, sourceItem.DisplayName + ".");

				sourceItem = sourceItem.Parent;
			}

			while (targetItem != commonParent)
			{
				if (sbShortTargetName.Length == 0)
					sbShortTargetName.Append(targetItem.DisplayName);
				else
					sbShortTargetName.Insert(0, targetItem.DisplayName + ".");

				targetItem = targetItem.Parent;
			}

			return FormatDisplayName(templateType, sbShortSourceName.ToString(), sbShortTargetName.ToString());
		}

		private string FormatDisplayName(DisplayTemplateType templateType, string sourceName, string targetName)
		{
			// Any custom template gets the source name as {0} and the target name as {1}; without
			// one, a default line holding both names and this type's text is used.
			var pattern = (templateType == DisplayTemplateType.ConnectTemplate) ? ConnectTemplate : TooltipTemplate;
			return string.IsNullOrEmpty(pattern) 
				? string.Format(
					"{0} {1} {2} {3}", 
					(templateType == DisplayTemplateType.ConnectTemplate) ? "Установить отношение : " : "", 
					sourceName, 
					this, 
					targetName)
				:  
				string.Format(pattern, sourceName, targetName);
		}

		/// <summary>
		/// Построить отображаемое имя при разрыве связи
		/// </summary>
		/// <param name="templateType">Тип шаблона</param>
		/// <param name="item">Исходный элемент</param>
		/// <param name="otherItems">Целевые элементы</param>
		/// <param name="direction">Направление связи (прямое или обратное)</param>
		/// <returns>Строку для выделения отсоединяемых связей</returns>
		public string FormatDisplayName(DisplayTemplateType templateType, ItemInstance item, ItemInstance[] otherItems, LinkDirection direction)
		{
			var itemName = item.DisplayName;
			var otherItemNames = otherItems.Select(it => it.DisplayName).ToList();
			var otherItemsList = otherItems.ToList();

			// Parent names are added one level at a time while the item's name occurs among the
			// other names or the other names repeat, and stops once any item involved has no
			// parent.
			while ((otherItemNames.IndexOf(itemName) >= 0 || otherItemNames.GroupBy(s => s).Count() < otherItemNames.Count) && item.Parent != null && otherItemsList.All(it => it.Parent != null))
			{
				item = item.Parent;
				itemName = item.DisplayName + "." + itemName;
				// Every other item climbs together with the main item, so all names keep the same
				// depth.
				for (int i = 0; i < otherItemsList.Count; ++i)
				{
					otherItemsList[i] = otherItemsList[i].Parent;
					otherItemNames[i] = otherItemsList[i].DisplayName + "." + otherItemNames[i];
				}
			}

			var otherItemsString = CollectionUtils.GetArrayString(otherItemNames);
			// For a backward link the other items are the source and the item is the target.
			return FormatDisplayName(templateType, direction == LinkDirection.Forward? itemName : otherItemsString, direction == LinkDirection.Forward ? otherItemsString : itemName);
		}

        /// <summary>
        /// Найти в типе связи элемент по направлению и элементу
        /// </summary>
        /// <param name="linkDirection">Направление</param>
        /// <param name="item">Элемент</param>
        /// <param name="otherItem">Другой элемент</param>
        public ExternalItemDef FindExternalItem(LinkDirection linkDirection, ItemInstance item, ItemInstance otherItem)
		{
			if (ExternalItems == null)
				return null;

			return ExternalItems.FirstOrDefault(def => def.LinkDirection == linkDirection);
		}

		/// <summary>
		/// Возвращает обратное направление
		/// </summary>
		public static LinkDirection GetOppositeDirection(LinkDirection linkDirection)
		{
			// Any value other than Backward maps to Backward.
			return linkDirection == LinkDirection.Backward 
				? LinkDirection.Forward 
				: LinkDirection.Backward;
		}

		/// <summary>
		/// Тип шаблона для отображения имени
		/// </summary>
		public enum DisplayTemplateType
		{
			// шаблон установки связи
			ConnectTemplate,
			// шаблон для подсказки (и разрыва связи)
			TooltipTemplate
		}
    }
}

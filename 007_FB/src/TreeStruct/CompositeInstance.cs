/*
 * Base for item instances hosted by a CompositeHostObject. From the supported child references of
 * its type, it decides which child types the host may currently offer and which operations a child
 * allows. Counting existing children goes through HostObject, so the host must have set the
 * back-reference first.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using SelbeLia.Hlp;
using SelbeLiaLib;
using AlvaVio.Library;

namespace FB.TreeStruct
{
	[Serializable]
	public abstract class CompositeInstance : ItemInstance
	{
		/// <summary>
		/// Not serialized; the host restores it in OnLoadComplete and InitObject after
		/// deserialization or creation.
		/// </summary>
		[NonSerialized]
		protected CompositeHostObject _hostObject;

		public CompositeInstance(string typeID)
			: base(typeID)
		{
		}

		/// <summary>
		/// <see cref="ItemInstance.HostObject"/>
		/// </summary>
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public CompositeHostObject HostObject
		{
			get { return _hostObject; }
			set { _hostObject = value; }
		}

		/// <summary>
		/// Проверяет, можно ли выполнить операцию над дочерним объектом
		/// </summary>
		/// <param name="operation">Операция, которая будет выполняться над хост-объектом</param>
		/// <param name="childInstance">Экземпляр объекта, над которым планируется выполнить операцию</param>
		/// <returns>true, если операция допустима.</returns>
		public virtual bool CanPerformOperation(ETreeOperationCode operation, ItemInstance childInstance)
		{
			// An operation is allowed only if some supported reference of the child's kind has
			// MinCount 0. Kinds that are only ever listed as mandatory refuse every operation, as
			// do kinds that are not supported at all.
			foreach (ChildReference reference in CollectionUtils.GetNonNull(Type.SupportedChilds))
			{
				if ((reference.Kind == childInstance.Kind) && (reference.MinCount == 0))
					return true;
			}
			return false;
		}

		public Hashtable GetKindToChildsHashtable()
		{
			ItemType myType = Type;
			Hashtable result = new Hashtable();
			// A null SupportedChilds list is treated as empty. The result maps each child kind to
			// an ArrayList of the concrete ItemTypes that may be added now.
			foreach (ChildReference supportedChild in CollectionUtils.GetNonNull(myType.SupportedChilds))
				//Kind -> {MB_TCP, MB_RTU}
			{
				// Если свойство ProxyChildCategory установлено - значит необходимо создать
				// такой объект ("одного родителя"), насколько я понимаю...
				// И он должен отобразиться не в пользовательском меню,
				// а в соотв. категории дерева настроек.
				// Такие объекты создаются без вызова диалогов свойств,
				// с параметрами, готовыми по умолчанию.
				// (Для CompositeHostObject они, может быть, вызываются
				// в конструкторе XxxHostObject)
				// Сделано временно в виде дополнительной проверки для
				// каждого дочернего элемента в списке...
				if (!Utils.IsEmpty(supportedChild.ProxyChildCategory)) 
					continue; //то пропускаем. Обнаружено в OpcUA клиенте

				// Fixed-count children are skipped, so they never appear in menus. For example,
				// MinCount 1 and MaxCount 1 is skipped, while MinCount 1 and MaxCount 3 is not.
				if ((supportedChild.MinCount > 0) && (supportedChild.MinCount == supportedChild.MaxCount))
					continue;
				
				// A MaxCount of 0 means there is no upper limit. Otherwise the reference is
				// dropped once enough matching children exist; for example, MaxCount 2 with two
				// existing children is skipped.
				if ((supportedChild.MaxCount != 0) && (GetExistingChildsCount(supportedChild) >= supportedChild.MaxCount))
					continue;

				// Each candidate type of the reference's kind must accept this instance as parent
				// and also pass IsValidChild against the reference.
				foreach (ItemType childType in ConfigManager.Instance.GetItemsByKind(supportedChild.Kind))
				{
					if (!childType.IsValidParent(this))
						continue;
					if (!IsValidChild(childType, supportedChild))
						continue;

					if (result[childType.Kind] == null)
					{
						result[childType.Kind] = new ArrayList();
					}
					ArrayList itemsList = (ArrayList) result[childType.Kind];
					itemsList.Add(childType);
				}
			}
			return result;
		}

		public int GetExistingChildsCount(ChildReference childRef)
		{
			int count = 0;
			// Only Group and FuncBlock tree children are counted, and only when they map to an
			// ItemInstance whose type the reference accepts.
			foreach (ITreeObjectHlp childItem in HostObject.HostTreeItem.EnumHlpChilds(TreeItemMask.Group | TreeItemMask.FuncBlock))
			{
				ItemInstance currentChildInstance = FromHostItem(childItem);
				if ((currentChildInstance != null) && childRef.IsValidForType(currentChildInstance.Type))
					count++;
			}
			return count;
		}

		public override string ToString()
		{
			// A hosted instance shows its tree item's name; an instance that is not yet hosted
			// falls back to its type name.
			if ((HostObject != null) && (HostObject.HostTreeItem != null))
				return HostObject.HostTreeItem.Name;
			return Type.Name;
		}
	}
}

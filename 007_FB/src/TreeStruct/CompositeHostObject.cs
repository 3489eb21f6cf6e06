/*
 * Builds a tree node whose insertable children are derived from its CompositeInstance and the
 * ConfigManager catalogue. GetMenuNameToChildsHashtable groups the offered child types under menu
 * captions. AvailableChildTypes and get_AvailableChilds turn those captions into sorted menus, and
 * CreateChild maps the chosen caption and name back to a new host object or a custom action.
 * Before any of this runs, Instance must be assigned; OnLoadComplete and InitObject then give the
 * instance its back-reference to this host. CanPerformOperation and OnInsertInProject apply the
 * instance's child rules to paste, delete and initial population.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace FB.TreeStruct
{
	[Serializable]
	[ComVisible(true), Guid("6A2FFC06-DF81-42e9-9BF6-E9B285A8D9E9")]
	public class CompositeHostObject : VavFolder, IObjectOperationControl
	{
		/// <summary>
		/// Every override here dereferences this field without a null check, so GetPropPages, the
		/// menus and the load hooks all need Instance to be assigned first.
		/// </summary>
		private CompositeInstance _instance;

        public CompositeHostObject()
		{
		}

		public CompositeInstance Instance
		{
			get { return _instance; }
			set { _instance = value; }
		}

		protected override Type[] GetPropPages()
		{
			return _instance.GetPropPages();
		}

		/// <summary>
		/// Resolves a menu choice produced by AvailableChildTypes and get_AvailableChilds, so
		/// bstrType must be one of those captions.
		/// </summary>
		public override object CreateChild(string bstrType, string bstrName)
		{
			var nameToChildsTable = GetMenuNameToChildsHashtable();
			// "$" entries come from two sources: Root-group types keyed as "$Вставить <name>", and
			// custom actions added by AvailableChildTypes.
			if (bstrType.StartsWith("$"))
			{
				if (nameToChildsTable.ContainsKey(bstrType))
				{
					// Only Root-group keys map to a single ItemType rather than an ArrayList, so
					// this cast holds only for keys that are present in the table.
					var availableType = (ItemType) nameToChildsTable[bstrType];
					object childHostObject = availableType.CreateHostObject();
					// Unlike the normal path, Root-group children are inserted here directly and
					// the insert result is returned, instead of the bare host object.
					return HostTreeItem.InsertExistingObject(childHostObject, availableType.Name, null);
				}
				// A "$" caption that is not in the table is a custom action; its name without the
				// "$" goes to the instance. For example, "$Reset" calls DoCustomAction("Reset").
				return _instance.DoCustomAction(bstrType.Substring(1));
			}
			// For an ordinary caption, the value is the ArrayList of candidate types, and bstrName
			// picks one by exact type name.
			foreach (ItemType type in (IEnumerable) nameToChildsTable[bstrType])
			{
				if (type.Name == bstrName)
				{
					return type.CreateHostObject();
				}
			}
			// Thrown when the caption exists but no type in it has the requested name.
			throw new ArgumentException("Имя элемента не найдено");
		}


        /// <summary>
        /// Lists the type names under one menu caption, sorted alphabetically. CreateChild later
        /// receives one of these back as bstrName.
        /// </summary>
        public override object get_AvailableChilds(string bstrChildType)
        {
            //Таблица: IPC_AC_LIB -> {MB_TCP, MB_RTU}
            Hashtable nameToChildTypeHashtable = GetMenuNameToChildsHashtable();
            //Массив {MB_TCP, MB_RTU}
            ArrayList availableChilds = new ArrayList();
            foreach (ItemType item in (IEnumerable) nameToChildTypeHashtable[bstrChildType])
            {
                availableChilds.Add(item.Name);
            }
            availableChilds.Sort();
            return availableChilds.ToArray(typeof (string));
        }

		/// <summary>
		/// The top-level menu: all caption keys sorted together, including the "$Вставить " Root
		/// entries, followed by the instance's custom actions.
		/// </summary>
		public override object AvailableChildTypes
		{
			get
			{
				//Таблица : IPC_AC_LIB -> { MB_TCP, MB_RTU }
				Hashtable kindToChildTypesHashtable = GetMenuNameToChildsHashtable();

				//Массив [IPC_AC_LIB]
				ArrayList childKindsList = new ArrayList();
				foreach (string menuName in kindToChildTypesHashtable.Keys)
				{
					childKindsList.Add(menuName);
				}
				childKindsList.Sort();
				// Custom actions are appended after the sort, so they always follow the captions
				// in the instance's own order. The "$" prefix is what routes them to
				// DoCustomAction in CreateChild.
				foreach (string childKind in _instance.GetCustomActionsList())
				{
					childKindsList.Add("$" + childKind);
				}
				return childKindsList.ToArray(typeof (string));
			}
		}


		/// <summary>
		/// Regroups the instance's kind-to-types table by menu caption. Root-group types each get
		/// their own "$Вставить &lt;type name&gt;" key holding the type itself. Every other type is
		/// listed under the localized display name of its kind, with " " and the MenuGroup appended
		/// when one is set.
		/// </summary>
		public Hashtable GetMenuNameToChildsHashtable()
		{
			//Таблица: SCU_LINK -> {LIB_EXCH_MODBUS_ASCII, LIB_EXCH_PPP_MASTER}
			Hashtable kindToChilds = Instance.GetKindToChildsHashtable();

			//Таблица: IPC_AC_LIB -> { LIB_EXCH_MODBUS_TCP, LIB_EXCH_MODBUS_RTU }
			Hashtable menuCaptionToChildTypes = new Hashtable();
			foreach (ItemKind kind in kindToChilds.Keys)
			{
				foreach (ItemType type in (IEnumerable) kindToChilds[kind])
				{
					//Elem - SCU_LINK, LIB_EXCH_MODBUS_RTU
					if (type.MenuGroup == "Root")
					{
						menuCaptionToChildTypes["$Вставить " + type.Name] = type;
					}
					else
					{
						// Example: a kind displayed as "X" and a type with MenuGroup "Y" go under
						// "X Y"; with an empty MenuGroup they go under "X". Types that share a
						// caption accumulate in one list.
						string menuName = LocalizedEnumConverter.GetDisplayValue(typeof (ItemKind), kind); //Key - IPC_AC_LIB
						if (!Utils.IsEmpty(type.MenuGroup))
						{
							menuName = menuName + " " + type.MenuGroup;
						}
						if (menuCaptionToChildTypes[menuName] == null)
						{
							menuCaptionToChildTypes[menuName] = new ArrayList();
						}
						ArrayList childDefinitionsList = (ArrayList) menuCaptionToChildTypes[menuName]; //IPC_AC_LIB->{ Elem}
						childDefinitionsList.Add(type);
					}
				}
			}
			return menuCaptionToChildTypes;
		}

		/// <summary>
		/// Children are auto-created only when the tree item's Count is at most 1. In that case
		/// each supported child reference yields MinCount new children; for example, MinCount 2
		/// adds two. The instance hook always runs afterwards.
		/// </summary>
		public void OnInsertInProject()
		{
			if (((IFunkBlock) _hostTreeItem.TreeItem).Count <= 1)
			{
				foreach (ChildReference supportedChild in CollectionUtils.GetNonNull(Instance.Type.SupportedChilds))
				{
					for (int i = 0; i < supportedChild.MinCount; i++)
					{
						AddChild(supportedChild);
					}
				}
			}

			Instance.OnInsertInProject();
		}

		protected void AddChild(ChildReference child)
		{
			// The child type is looked up in the catalogue by the reference's kind and TypeID.
			ItemType childType = ConfigManager.Instance.GetItem(child.Kind, child.TypeID);
			object childObject = childType.CreateHostObject();

			// The child is registered under its host class's COM GUID in braced "B" form, e.g.
			// {xxxxxxxx-xxxx-...}, with the type name as its display name.
			_hostTreeItem.TreeItem.InsertExistingObject(childObject, childObject.GetType().GUID.ToString("B"), childType.Name, null);
		}

        /// <summary>
        /// Проверяет возможность выполнения действия над объектом
        /// </summary>
        /// <remarks>
        /// Возможные операции - ETreeOperationCode:
        ///     tocPaste, tocDelete, tocEditAction, tocActionEditor
        /// Переопределенная версия позволяет добавлять новые объекты для контейнеров компонентов 
        /// и отменяет операцию tocPaste
        /// </remarks>
        /// <param name="nOperation">ETreeOperationCode</param>
        /// <param name="bstrTargetCLSID"></param>
        /// <param name="pTargetItem"></param>
        /// <returns></returns>
        public bool CanPerformOperation(ETreeOperationCode nOperation, string bstrTargetCLSID, ITreeObject pTargetItem)
        {
            // With no instance attached, deletion is the only permitted operation, so the node can
            // still be removed.
            if (Instance == null) //Ошибка: объект не существует
                return (nOperation == ETreeOperationCode.tocDelete);

            // A paste is allowed only if the pasted object's kind is among the kinds currently
            // offered. That set already excludes proxy, fixed-count and full child references.
            if (nOperation == ETreeOperationCode.tocPaste)
            {
                if (bstrTargetCLSID == null)
                    throw new ArgumentNullException("bstrTargetCLSID");

                // The CLSID string must parse as a Guid; new Guid throws a FormatException
                // otherwise.
                return
                    (Instance.GetKindToChildsHashtable().ContainsKey(
                        ItemType.GetKindForHostObjectCLSID(new Guid(bstrTargetCLSID))));
            }
            else
            {
                // For other operations the target tree item is mapped back to its ItemInstance.
                // Items without one may only be deleted; everything else goes to the instance's
                // rules.
                var childInstance = ItemInstance.FromHostItem(ITreeObjectHlp.CreateHlp(pTargetItem));
                return (childInstance == null)
                           ? (nOperation == ETreeOperationCode.tocDelete)
                           : Instance.CanPerformOperation(nOperation, childInstance);
            }
        }

        protected override void OnLoadComplete()
        {
            // The back-reference is set before the base hook runs, so the instance can reach its
            // host from the start of base processing.
            _instance.HostObject = this;
            base.OnLoadComplete();
        }

		protected override void InitObject()
		{
			_instance.HostObject = this;
			base.InitObject();
		}
	}
}

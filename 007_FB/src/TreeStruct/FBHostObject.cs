/*
 * COM-visible tree host for a function block that forwards almost every decision to its
 * FBHostInstance. Lifecycle hooks set the instance's back-reference, then run the instance hook,
 * then the base. Pin-map creation, property-page filtering and pin-property changes are all
 * delegated. Child menus are extended with "$"-prefixed custom actions, which CreateChild routes
 * to the instance instead of the base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace FB.TreeStruct
{
	/// <summary>
	/// Создает прокси-каркас объекта дерева, реализующего ФБ
	/// </summary>
	[Serializable]
	[ComVisible(true), Guid("6A2FFC09-DF81-42e9-9BF6-E9B285A8D9E9")]
	public class FBHostObject : FBBase, ISpecifyPropertyPagesForItems
	{
		/// <summary>
		/// Must be assigned before the host is loaded or initialized, because every delegate below
		/// uses it without a null check.
		/// </summary>
		private FBHostInstance _instance;

		public FBHostObject()
		{
		}

		public FBHostInstance Instance
		{
			get { return _instance; }
			set { _instance = value; }
		}

		protected override Type[] GetPropPages()
		{
			return _instance.GetPropPages();
		}

		protected override void OnLoadComplete()
		{
			// The back-reference comes first so the instance's own OnLoadComplete can already use
			// HostObject.
			_instance.HostObject = this;
			_instance.OnLoadComplete();
			base.OnLoadComplete();
		}

		public void PublicFirePinSpaceChanged()
		{
			FirePinSpaceChanged();
		}

		protected override void InitObject()
		{
			_instance.HostObject = this;
			_instance.InitObject();
			base.InitObject();
		}


		protected override void CreatePinMap(bool newObject)
		{
			Instance.CreatePinMap(newObject);
		}

        protected override void PostCreatePinMap(bool newObject)
        {
            Instance.PostCreatePinMap(newObject);
        }

        public bool CanShowPropPage(Guid guid, ITreeObject pItem)
        {
            // The tree object's name relative to the nearest FuncBlock is used to index this
            // block's items, and the page CLSID is resolved to a .NET Type.
            string pathToItem = pItem.get_RelativeName(Utils.Mask((int) TreeItemType.FuncBlock));
            return _instance.CanShowPropPage(Type.GetTypeFromCLSID(guid), this[pathToItem]);
        }

		public override void OnInsertInProject()
		{
			// Unlike the load hooks, the base insert runs before the instance's.
			base.OnInsertInProject();
			Instance.OnInsertInProject();
		}

        public override object get_AvailableChilds(ITreeObject pChildItem)
        {
            string[] baseResult = (string[])base.get_AvailableChilds(pChildItem);
            // Custom actions are added only to the menu of this block's own tree item, and only
            // when the base returned a list.
            if (pChildItem == TreeItemHlp.TreeItem && baseResult != null)
            {
                List<string> list = new List<string>(baseResult);
                foreach (string str in _instance.GetCustomActionsList())
                {
                    list.Add("$" + str);
                }
                return list.ToArray();
            }
            else
                return baseResult;
        }

        public override void CreateChild(ITreeObject pChildItem, string name)
		{
			// A "$" name is treated as a custom action; e.g. "$Reset" calls
			// DoCustomAction("Reset") and creates no child.
			if (name.StartsWith("$"))
			{
				_instance.DoCustomAction(name.Substring(1));
			}
			else
				base.CreateChild(pChildItem, name);
		}


		public virtual void OnPinProprtiesChanged(ItemDef def)
		{
			_instance.OnPinProprtiesChanged(def);
		}
	}
}

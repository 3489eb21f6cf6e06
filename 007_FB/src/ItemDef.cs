/*
 * A named pin or group entry with a packed 32-bit ID: the upper 16 bits hold the host's ID and the
 * lower 16 bits the position within it, with 65535 substituted for a result of zero. Options and
 * visibility are resolved up the parent chain or through a host property. FB, LongName and
 * TreeObject all walk through Parent, so most members need the item to be attached to a group. A
 * change flag marks items that need saving.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Persistence;

using SelbeLia.Hlp;
using AlvaVio.Library;
using SelbeLia.Interfaces;

namespace FB
{
    [Guid("6A2FFC11-DF81-42e9-9BF6-E9B285A8D9E9")]
    [ComVisible(true)]
    public class ItemDef : ItemBase
    {
        public string Name;
        public string ShortName;
        public int ID;

        /// <summary> Признак того, что компонент требует сохранения </summary>
        protected bool _changed = false;

        [XmlIgnore]
        public FBItemOptions CombinedOptions
        {
            get
            {
                // Own options are ORed with every ancestor's; for example, own 1 and parent 2 give
                // 3.
                var options = Options;
                if (Parent != null)
                {
                    options |= Parent.CombinedOptions;
                }
                return options;
            }
        }

        public string VisibleProperty;

        [XmlIgnore]
        public bool Visible
        {
            get
            {
                // Without a VisibleProperty the item is always visible.
                if (VisibleProperty == null)
                {
                    return true;
                }
                return GetPropertyValue<bool>(VisibleProperty);
            }
        }

        public FBItemOptions Options;



        /// <summary> тип пина. перегружается в потомках  </summary>
        public virtual NativePinTypes PTType { get { return NativePinTypes.vt_native_inout; } }

        public int HostID
        {
            get { return GetHost(ID); }
        }

        public int SubItemIndex
        {
            get { return GetSubItemIndex(ID); }
        }

        public static int GetHost(int id)
        {
            // Arithmetic shift: 131075 gives 2, and the sentinel 65535 gives 0.
            return id >> 16;
        }

        public static int GetSubItemIndex(int id)
        {
            // For example, 131075 gives 3. The sentinel 65535 maps back to index 0. A negative ID
            // gives a negative remainder.
            var subId = id % 65536;
            const int invalidSubId = 65535;
            return subId == invalidSubId ? 0 : subId;
        }

        public static int CreateID(int index, int hostID)
        {
            // For example, index 3 and host 2 give 131075, while index 0 and host 0 give 0 and so
            // become 65535. The result stays positive only for hostID below 32768 and index below
            // 65536.
            var id = (hostID << 16) + index;
            // нулевой ID заменяется специальным значением
            return id == 0 ? 65535 : id;
        }

        /// <summary>
        /// Имя используется для создания скриптовой переменной
        /// </summary>
        public static string CorrectName(string name)
        {
            // For example, a.b"c becomes a_b'c.
            return name.Replace('.', '_').Replace('"', '\'');
        }


        /// <summary>
        /// Владеющае
        /// </summary>
        [XmlIgnore]
        public override FBDesignBase FB
        {
            get
            {
                // Throws NullReferenceException when the item has no parent.
                return Parent.FB;
            }
        }

        /// <summary>
        /// Устанавливает признак того, что компонент требует сохранения
        /// </summary>
        protected void OnChanged()
        {
            // The flag is set only once the item is attached, so edits made before attachment do
            // not mark it.
            if (_parent != null)
            {
                _changed = true;
            }
        }

        public virtual bool IsChanged
        {
            get
            {
                return _changed;
            }
            set
            {
                _changed = value;
            }
        }

        /// <summary>
        /// Позволяет покориректно завершить работу с контролом (Доступ к пину производится по запросу,
        /// и должен быть корректно закрыт)
        /// </summary>
        public virtual void ReleaseRTPins()
        {
        }

        /// <summary>
        /// Возвращает "длинное" имя компонента (содержащее все имена родительских групп)
        /// </summary>
        public string LongName
        {
            get
            {
                // The top group yields "", a direct child of it yields just its Name, and deeper
                // items join the names with dots; for example, group G holding pin P gives "G.P".
                if (Parent == null)
                    return "";
                else if (Parent.Parent == null)
                    return Name;
                else
                    return Parent.LongName + "." + Name;
            }
        }

        /// <summary>
        /// Объект дерева
        /// </summary>
        [XmlIgnore]
        public ITreeObjectHlp TreeObject
        {
            get
            {
                // Looks up the tree child by LongName, so it depends on the full parent chain.
                return FB.TreeItemHlp.GetChild(LongName);
            }
        }

        public string SaveToString()
        {
            // Converts the item to its persistence form and serializes that through DynamicObject.
            var simplePersist = global::FB.Persist.PersistItemBase.FromItemDef(this, true, true);
            var dynamicObject = new DynamicObject(simplePersist);
            return dynamicObject.SaveToString();
        }
    }
}

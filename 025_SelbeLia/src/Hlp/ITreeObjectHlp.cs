/*
 * Wraps one project tree object, either an item or a pin, behind a COM-visible helper. The helper
 * caches what it reads from that object, maps named settings onto numbered property categories,
 * and walks the tree to find ancestors of a requested kind. CreateHlp is the entry point: it
 * reuses the wrapper that ItemWrapperManager already holds, or builds a subclass chosen by item
 * type and object type and registers it. Most getters fill a private cache on first read.
 * OnItemNotify drops those caches on a configuration change, an export or a rename, and passes
 * change and delete notices to this object's events and to each ancestor. Several members behave
 * differently at design time and at runtime, as reported by RTManager, SelbeLiaHlp and
 * Project.InRuntime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using AlvaVio.Library;
using AlvaVio.Library.Inheritable;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Network;
using SelbeLia.Common;
using SelbeLia.Common.Hlp;
using SelbeLia.Common.Interfaces;
using SelbeLia.Config;
using SelbeLia.FB;
using SelbeLia.Hlp.Actions;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp.Controllers;
using SelbeLia.Hlp.Settings;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLia.RT.ObjectCall;
using SelbeLia.Services;
using SelbeLia.Services.KKS;
using SelbeLiaLib;
using IPinInternal = SelbeLia.Interfaces.IPinInternal;
#pragma warning disable 169
#pragma warning disable 1591

namespace SelbeLia.Hlp
{
    /// <summary>
    /// Equality is by reference: Equals compares with ==, while GetHashCode and GetKey return ID.
    /// CreateHlp asks ItemWrapperManager before constructing anything, so callers that go through
    /// it get back the wrapper that manager holds for an object rather than a fresh instance.
    /// </summary>
    [Guid("1E4EB060-7AB6-4742-AAA4-0B00CADC3C42")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ITreeObjectHlp : ITreeViewElement, IEquatable<ITreeObjectHlp>, ITreeNodeVisibility
    {
        /// <summary>
        /// Signature of the after-change events ItemChanged and ItemRemoved, which AfterItemNotify
        /// raises with the object and the kind of change.
        /// </summary>
        public delegate void TreeObjectChangeDelegate(ITreeObjectHlp treeObject, EItemWrapperNotifyKind kind);

        /// <summary>
        /// Signature of the before-change events. Handlers receive the notification data, may fill
        /// outData and may set result. OnItemChanging stops as soon as result is no longer
        /// iwnrDoChange and hands that value back, so a handler vetoes a change by altering it.
        /// </summary>
        public delegate void TreeObjectChangingDelegate(ITreeObjectHlp treeObject, EItemWrapperNotifyKind kind, object data,
            ref object outData, ref EItemWrapperNotifyResult result);

        public delegate bool TreeObjectDelegate(ITreeObjectHlp treeObject);

        /// <summary>
        /// Returned when no computer is set. It is the default for the Computer.ID property reads,
        /// and the value EventArchiveProviderId gives when the configured connector cannot be used.
        /// </summary>
        public const Int32 InvalidComputerIndex = -1;
        /// <summary>
        /// Marks the current computer. HostComputerID yields it when the walk up the system tree
        /// reaches the system root before any computer; IsLocalObject, IsCurrentComputerItem and
        /// GetParent(eptHostComputer) test for it.
        /// </summary>
        public const Int32 CurrentComputerIndex = -2;

        /// <summary>
        /// The wrapped COM object, from which every cache below is filled; ID and ApplyChange allow
        /// it to be null.
        /// </summary>
        private readonly ITreeObject _treeObject;

        /// <summary>
        /// Reads and writes the wrapped object's numbered properties by category and property id;
        /// every settings property in this class goes through it.
        /// </summary>
        protected INumPropertiesHlp _numProperties;

        /// <summary>
        /// Lazy caches in which null means not read yet. _id, _rid, _fbid, _objectType and
        /// _treeItemType are never reset once set, except that an otUnknown object type is read
        /// again.
        /// </summary>
        private int? _id;
        private int? _rid;
        private int? _fbid;
        private EObjectType? _objectType;
        private ETreeItemType? _treeItemType;

        /// <summary>
        /// _parent and _project are filled once and OnItemNotify never resets them. The caches from
        /// here down are cleared there on a configuration change, an export or a rename.
        /// </summary>
        private ITreeItemHlp _parent;
        private IProjectHlp _project;
        private string _name;
        private string _displayName;
        private string _fullName;
        private string[] _kksByType;
        private HotRestartSettings _hotRestartSettings;
        private RTPermissionsHlp _rtPermissions;
        private ClassInfoObjectHlp _classInfoObject;
        private string _orderedKey;
        private int? _hostComputerID;
        private int? _hostComputerIDLocal;
        private string _localizedName;
        private bool? _showInTrend;
        private bool? _showInWindow;
        private bool? _showInJournal;
        private bool? _showInInternetClient;

        public static readonly object Null = new object();

        public ITreeObjectHlp(ITreeObject treeObject)
        {
            _treeObject = treeObject;
            _numProperties = new INumPropertiesHlp(_treeObject);
        }

        public ITreeObject TreeObject
        {
            get { return _treeObject; }
        }

        /// <summary>
        /// True unless the bit for ItemType falls inside TreeItemMask.Variable. DescriptionResult
        /// treats every wrapper for which this is false as an ITreePinHlp.
        /// </summary>
        public bool IsTreeItem
        {
            get { return (ItemMask & TreeItemMask.Variable) == 0; }
        }

        public ITreeItemHlp TreeItemHlp
        {
            // Builds a tree item wrapper through ITreeItemHlp.CreateTreeItemHlp on every access;
            // the cast requires the wrapped object to be an ITreeItem.
            get { return ITreeItemHlp.CreateTreeItemHlp((ITreeItem) _treeObject); }
        }

        public PermissionsHlp Permissions
        {
            // A new PermissionsHlp around this wrapper is made on each access; nothing is cached.
            get { return new PermissionsHlp(this); }
        }

        public int ExternalID
        {
            // The setter writes the property without calling ApplyChange, unlike the setters of
            // Description and Comment.
            get { return _numProperties.GetIntProperty(CatID.General, (int)PropID.General.ExternalID, false, 0); }
            set { _numProperties.SetProperty(CatID.General, (int)PropID.General.ExternalID, value); }
        }

        public String Description
        {
            get { return _numProperties.GetProperty<string>(CatID.General, (int)PropID.General.Description, false, ""); }
            set
            {
                // The property is written first, then ApplyChange passes the operation text,
                // expanded with Name and DisplayName, to the tree object.
                _numProperties.SetProperty(CatID.General, (int)PropID.General.Description, value);
                ApplyChange("Изменение описания");
            }
        }

        /// <summary>
        /// Результат любого типа подставновки свойства из других обьектов
        /// </summary>
        public String DescriptionResult
        {
            get
            {
                // Order of resolution: the object's own description comes first. An input pin with
                // none takes the first connected item's description, returned at once with no
                // placeholder substitution. Next comes the parent's description. Last, each {Name}
                // placeholder is replaced.
                var Description = this.Description;

                // The casts assume every wrapper that is not a tree item is an ITreePinHlp.
                if (string.IsNullOrEmpty(Description) && !this.IsTreeItem && ((ITreePinHlp)this).IsPinNotPout)
                {
                    var partner = ((ITreePinHlp)this).FirstConnectedItem;
                    if (!string.IsNullOrEmpty(partner?.Description))
                    {
                        return partner.Description;
                    }
                }

                //Если своего описания нет - то берувзятое у родителя
                if (string.IsNullOrEmpty(Description) && !this.IsTreeItem)
                {
                    // For a pin, the parent is the item that holds it, so the pin takes that
                    // item's text, placeholders included, and they are resolved below against the
                    // same parent's children.
                    Description = this.Parent.Description;
                }


                //Тут попытка интерпритации пометки о подставновки из имени объекта
                //Те если в описании написано '{РОВ_Кнопка_Авто_Трэкинг}' , то мы из DT возьмем рантайм это переменной и выставим ее значение в описание
                if (string.IsNullOrEmpty(Description))
                {
                    return Description;
                }

                // Lazy match from an opening brace to the first closing brace, with no further
                // opening brace inside. Example: "Mode {Auto}, {Limit}" yields {Auto} and {Limit},
                // while "{a{b}" yields only {b}.
                var matchs = Regex.Matches(Description, @"{[^{]+?}");

                if (matchs.Count > 0)
                {
                    foreach (Match m in matchs)
                    {
                        // Any exception while one placeholder is resolved leaves that placeholder
                        // as it is and moves on to the next.
                        try
                        {
                            var FullGrup = m.Value;
                            // Strips the braces, so {Auto} becomes Auto, the child name looked up
                            // under Parent.
                            var Grup = FullGrup.Substring(1, FullGrup.Length - 2);

                            // A placeholder that names no child of Parent, or names a child that
                            // is not a pin, stays in the text unchanged.
                            if (this.Parent.HasChild(Grup))
                            {
                                var fgrup = this.Parent.GetChild(Grup);

                                if (fgrup != null)
                                {
                                    if (fgrup is ITreePinHlp checkFgrup)
                                    {
                                       
                                        // Runtime value of the named pin. When there is no runtime
                                        // pin or no value, the placeholder becomes an empty
                                        // string. Example: with pin Auto holding 1, "Mode {Auto}"
                                        // becomes "Mode 1". Replace substitutes every occurrence,
                                        // so a repeated placeholder is consumed by its first
                                        // match.
                                        var ggrig = checkFgrup.GetRTPin()?.Value?.Value;

                                        Description = Description.Replace(FullGrup, ggrig != null ? ggrig.ToString() : "");
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }

                return Description;
            }
        }

        public string Comment
        {
            get { return _numProperties.GetProperty<string>(CatID.General, (int)PropID.General.Comment, false, ""); }
            set
            {
                _numProperties.SetProperty(CatID.General, (int)PropID.General.Comment, value);
                ApplyChange("Изменение комментария");
            }
        }

        public virtual string Name
        {
            get
            {
                // Cached until a NameChanged notice or the setter clears it.
                if (_name == null) _name = _treeObject.Name;
                return _name;
            }
            set
            {
                // The name is sanitised before renaming; the cache is dropped, so the next read
                // takes the name the object was renamed to.
                _treeObject.Rename(ConvertToValidScadaObjectName(value, ItemType == ETreeItemType.titOBJECT), 1);
                _name = null;
            }
        }

        public virtual string LocalizedName
        {
            get
            {
               
                // With no runtime manager, or in a runtime whose language is not English, this is
                // just Name. In an English runtime the tree object is asked once for its localized
                // raw name, and the result is kept until a rename or a configuration change.
                if (!RTManager.HasInstance || RTManager.Instance.LanguageIndex != LanguageIndex.liEnglish) return Name;
                    return _localizedName ?? (_localizedName = _treeObject.get_KKSOrName(EKKSUsing.kksuseRawName, EItemNameFormat.infLocalizedName));
                
            }
        }
        public int ID
        {
            get
            {
                // A missing tree object yields 0 without filling the cache. Otherwise the first
                // read is kept for the wrapper's lifetime, and GetHashCode and GetKey rely on it.
                if (_id == null)
                {
                    if (_treeObject == null) return 0;
                    _id = _treeObject.Id;
                }
                return _id.Value;
            }
        }

        public string TypeName
        {
            get
            {
                // Value and command variables get fixed Russian labels; every other type takes its
                // name from its class info object.
                switch (ObjectType)
                {
                    case EObjectType.otVariableX:
                        return "Значение";
                    case EObjectType.otVarCmdX:
                        return "Команда";
                    default:
                        return ClassInfoObject.Name;
                }
            }
        }

        /// <summary>
        /// Created once from the tree object's class info and reset on a configuration change or an
        /// export.
        /// </summary>
        public ClassInfoObjectHlp ClassInfoObject => _classInfoObject ?? (_classInfoObject = new ClassInfoObjectHlp(TreeObject.ClassInfoObject));

        public Guid ObjectCLSID => ClassInfoObject.CLSID;

        public BitmapSource Image
        {
            get
            {
                BitmapSource img;
                var clsid = ObjectCLSID;
                // Images are cached per project by CLSID, so all objects of one class share the
                // single bitmap source loaded for the first of them that was asked.
                if (!Project.Images.TryGetValue(clsid, out img))
                {
                    img = ClassInfoObject.ImageSource;
                    Project.Images.Add(clsid, img);
                }
                return img;
            }
        }

        public INumPropertiesHlp Properties
        {
            get { return _numProperties; }
        }

        public virtual string DisplayName
        {
            get
            {
                // Cached until a NameChanged notice; ToString and GetName(infShortName) return
                // this value.
                if (_displayName == null) _displayName = _treeObject.DisplayName;
                return _displayName;
            }
        }

        public bool ContainsAttributes
        {
            get
            {
                // Reads the type straight from the tree object instead of the cached ObjectType;
                // only the computer, controller IO, receptor IO and system root types qualify.
                var type = _treeObject.ObjectType;
                return type == EObjectType.otComputer ||
                       type == EObjectType.otControllerIO ||
                       type == EObjectType.otReceptorIO ||
                       type == EObjectType.otSystemRoot;
            }
        }

        public ITreeItemHlp ParentObject
        {
            // This object itself when it is a root folder or an object item, otherwise the nearest
            // such ancestor; RTCycle reads the cycle id from it.
            get { return GetParent(EParentType.eptParentObject); }
        }

        public virtual EObjectType ObjectType
        {
            get
            {
                // otUnknown is never taken as final: while the tree object reports it, every read
                // asks again, so a type assigned later is picked up.
                if (_objectType == null) _objectType = _treeObject.ObjectType;
                else if (_objectType == EObjectType.otUnknown) _objectType = _treeObject.ObjectType;

                return _objectType.Value;
            }
        }

        public TreeItemMask ItemMask
        {
            // One bit per item type. Example: an ItemType of value 3 gives mask 8. IsTreeItem and
            // GetParent(eptTreeItem) test this bit against TreeItemMask groups.
            get { return (TreeItemMask) ((uint)1 << (int)ItemType); }
        }

        public ETreeItemType ItemType
        {
            get
            {
                // Cached for the wrapper's lifetime; the Name setter uses it to choose the
                // stricter naming rule for object items.
                if (_treeItemType == null) _treeItemType = (ETreeItemType)_treeObject.ItemType;
                return _treeItemType.Value;
            }
        }

        public string FullName
        {
            get
            {
                // Cached until a NameChanged notice clears it.
                if (_fullName == null)
                {
                    _fullName = _treeObject.FullName;
                    //Замечательный костыль. Баг из-за которого родитель в полном имени не тот (остается прошлый)
                    //Баг очень воспроизводим, решается обращением к Parent
                    var check = Parent;
                    if (check != null)
                    {
                        var check2 = check.Childs;
                    }
                   
                }
                return _fullName;
            }
        }

        public string OrderedKey
        {
            get
            {
                if (_orderedKey == null)
                {
                    // Items and pins expose OrderedKey through different interfaces, and anything
                    // that is not an ITreeItem is cast to ITreePin. The value is cached until a
                    // configuration change or an export.
                    if (_treeObject is ITreeItem)
                        _orderedKey = ((ITreeItem)_treeObject).OrderedKey;
                    else
                        _orderedKey = ((ITreePin)_treeObject).OrderedKey;
                }
                return _orderedKey;
            }
        }

        public ITreeItemHlp ArhiveHolder
        {
            get { return GetParent(EParentType.eptArchiveHolder); }
        }

        public IProjectHlp Project
        {
            get
            {
                // When a runtime manager is present, the runtime's project is used; otherwise the
                // project comes from the tree object. In either case the first answer is kept.
                return _project ?? (_project = RTManager.HasInstance
                                                   ? RTManager.Instance.Project
                                                   : IProjectHlp.FromIProject((IProject)_treeObject.Project));
            }
        }

        public uint StateFlags
        {
            get
            {
                // Not cached: each read and each write goes to the COM object, choosing the item
                // or pin interface as OrderedKey does.
                if (_treeObject is ITreeItem)
                    return ((ITreeItem)_treeObject).StateFlags;
                else
                    return ((ITreePin)_treeObject).StateFlags;
            }
            set
            {
                if (_treeObject is ITreeItem)
                    ((ITreeItem)_treeObject).StateFlags = value;
                else
                    ((ITreePin)_treeObject).StateFlags = value;
            }
        }

        public CycleHlp RTCycle
        {
            get
            {
                // A negative cycle id on the parent object means there is no scan cycle, which
                // gives null; GetObject and the state-aware GetRTPin rely on a cycle being
                // present.
                int cycleID = ParentObject.CycleID;
                if (cycleID < 0) return null;
                return Project.ScanManager.get_Cycle(cycleID);
            }
        }

        public virtual ITreeItemHlp HostTreeItem
        {
            get { return GetParent(EParentType.eptTreeItem); }
        }

        public virtual int IndexInCycle
        {
            // A pin takes the cycle index of the tree item that holds it.
            get { return HostTreeItem.IndexInCycle; }
        }

        public virtual object FBObject
        {
            // The base wrapper has no function block object; GetRTPin treats a null FBObject as
            // not being a visual function block and throws.
            get { return null; }
        }

        public virtual bool IsCurrentComputerItem
        {
            get
            {
                // Compares the host tree item's CompIndex with CurrentComputerIndex.
                ITreeItemHlp host = GetParent(EParentType.eptTreeItem);
                return host.CompIndex == CurrentComputerIndex;
            }
        }

        public string FolderPath
        {
            get { return _treeObject.FolderPath; }
        }

        public TimeSpan UpdatePeriod
        {
            get
            {
                int updatePeriodMs = 0;
                // Objects under a flow sheet use the OPC settings: OpcPeriod when OpcScan is on
                // (it defaults to on), otherwise 0 ms. Other objects use Period, multiplied by
                // Interleaving when ByTime is set. Example: Period 500, ByTime true and
                // Interleaving 4 give 2000 ms.
                if (GetParent(EParentType.eptStateStorageDir).ObjectType == EObjectType.otFlowSheet)
                {
                    if (Properties.GetBoolProperty(CatID.Scans, (int)PropID.Scans.OpcScan, true, true))
                    {
                        updatePeriodMs = Properties.GetIntProperty(CatID.Scans, (int)PropID.Scans.OpcPeriod, true, 0);
                    }
                }
                else
                {
                    updatePeriodMs = Properties.GetIntProperty(CatID.Scans, (int)PropID.Scans.Period, true, 0);
                    if (Properties.GetBoolProperty(CatID.Scans, (int)PropID.Scans.ByTime, true, false))
                        updatePeriodMs *=
                            Properties.GetIntProperty(CatID.Scans, (int)PropID.Scans.Interleaving, true, 1);
                }
                return TimeSpan.FromMilliseconds(updatePeriodMs);
            }
        }

        public Inheritable<int> EventArchiveProviderIdInheritable
        {
            get
            {
                // A fresh Inheritable is filled on each read, so each caller gets its own instance
                // to change and assign back through the setter.
                var inheritableEventArchiveProviderId = new Inheritable<int>();
                Properties.GetInheritableProperty(CatID.Archives, (int)PropID.Archives.EventArchiveProviderId,
                    inheritableEventArchiveProviderId);
                return inheritableEventArchiveProviderId;
            }
            set
            {
                Properties.SetInheritableProperty(CatID.Archives, (int)PropID.Archives.EventArchiveProviderId, value);
            }
        }

        public int EventArchiveProviderId
        {
            get
            {
                var inheritableEventArchiveProviderId = EventArchiveProviderIdInheritable;
                // Zero or negative ids come back unchanged. A positive id must name a
                // DBConnectorHlp whose settings enable event archiving. A failed lookup, a failed
                // cast or disabled archiving all end in the catch, which gives
                // InvalidComputerIndex (-1). Example: id 17 naming a connector without event
                // archiving gives -1.
                if (inheritableEventArchiveProviderId.Value <= 0) return inheritableEventArchiveProviderId.Value;
                try
                {
                    var connector = (DBConnectorHlp) Project.ItemByID(inheritableEventArchiveProviderId.Value);
                    if (!connector.Settings.UseForEventArchiving)
                        throw new ArgumentException(
                            $"Не задано архивирование сообщений в {connector}");

                    return inheritableEventArchiveProviderId.Value;
                }
                catch
                {
                    return InvalidComputerIndex;
                }
            }
            // Stores the value as a non-inherited setting of this object.
            set { EventArchiveProviderIdInheritable = new Inheritable<int>() {Inherited = false, Value = value}; }
        }

        public virtual bool DoArchiving
        {
            get { return _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.WriteArchive, true, false); }
        }

        public HotRestartSettings HotRestartSettings
        {
            // Loaded once per wrapper and reset on a configuration change or an export.
            get { return _hotRestartSettings ?? (_hotRestartSettings = HotRestartSettings.Load(this)); }
        }

        public HotRestartElementSettings HotRestartElementSettings
        {
            get
            {
                // The element kind comes from this object's type, and the setting for that kind
                // comes from the host tree item's hot restart settings.
                HotRestartElement element = HotRestartElementSettings.ConvertObjectType(ObjectType);
                return HostTreeItem.HotRestartSettings.GetSetting(element);
            }
        }

        /// <summary>
        /// Если true – объект хранит свои параметры в быстром рестарте.
        /// </summary>
        public bool StoreHotRestart
        {
            get 
            {
                // A true result from the first read, with false as the third argument, wins
                // outright. Otherwise the read with true must give true, and the Store flag of
                // this type's element setting must be true as well. Example: first read false,
                // second read true, element Store false gives false.
                if (Properties.GetBoolProperty(CatID.Scans, (int)PropID.Scans.SaveRestart, false, false))
                    return true;

                return Properties.GetBoolProperty(CatID.Scans, (int)PropID.Scans.SaveRestart, true, false) &&
                       HotRestartElementSettings.Store;
            }
            set { Properties.SetProperty(CatID.Scans, (int)PropID.Scans.SaveRestart, value); }
        }

        public RTPermissionsHlp RTPermissions
        {
            get 
            {
                // At design time, meaning a SelbeLiaHlp instance that is in neither runtime nor
                // prepare mode, this logs a trace and returns null. CheckPermission and
                // TestPermission return true in that mode before they touch this property.
                if (SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.InRuntimeOrPrepareMode)
                {
                    TimedTrace.WriteTimed("ITreeObjectHlp.RTPermissions вызван из DT!");
                    return null;
                }

                // Both the check and the creation happen inside the lock on this wrapper, so
                // concurrent first reads share one RTPermissionsHlp. The cache is reset on a
                // configuration change or an export.
                lock (this)
                {
                    return _rtPermissions ?? (_rtPermissions = new RTPermissionsHlp(_treeObject.Permissions, this));
                }
            }
        }

        public int HostComputerID
        {
            get
            {
                if (_hostComputerID == null)
                {
                    ITreeItemHlp hostItem = HostTreeItem;
                    // Inside the system tree the answer comes from the walk below. Elsewhere it is
                    // the Computer.ID property, read with true as the third argument and
                    // InvalidComputerIndex as the default.
                    if (hostItem.InSystemTree)
                    {
                        ITreeObjectHlp currentObject = this;
                        // Walks upward from this object: the first system root gives
                        // CurrentComputerIndex, and the first computer gives its own ID. Example:
                        // a pin under computer 12 gives 12. If the walk ends without finding
                        // either, 0 is returned and nothing is cached, so the next read walks
                        // again.
                        do
                        {
                            if (currentObject.ObjectType == EObjectType.otSystemRoot)
                            {
                                _hostComputerID = CurrentComputerIndex;
                                break;
                            }

                            if (currentObject.ObjectType == EObjectType.otComputer)
                            {
                                _hostComputerID = currentObject.ID;
                                break;
                            }

                            currentObject = currentObject.Parent;
                        } while (currentObject != null);

                        if (_hostComputerID == null) return 0;
                    }
                    else
                    {
                        _hostComputerID = Properties.GetIntProperty(CatID.Computer, (int)PropID.Computer.ID, true, InvalidComputerIndex);
                    }
                }

                return _hostComputerID.Value;
            }
        }

        public int HostComputerIDLocal
        {
            get
            {
                // The same property as the non-system-tree branch of HostComputerID, but read with
                // false as the third argument; cached until a configuration change or an export.
                return _hostComputerIDLocal ??
                       (_hostComputerIDLocal = Properties.GetIntProperty(CatID.Computer, (int)PropID.Computer.ID, false, InvalidComputerIndex))
                       .Value;
            }
        }

        public bool IsLocalObject => HostComputerID == CurrentComputerIndex;

        public int RID
        {
            get
            {
                // RID and FBID are each fetched once by id type and kept for the wrapper's
                // lifetime; Storage and ShortFileName use RID.
                if (_rid == null) _rid = _treeObject.get_IDByType(EIDType.idtRID);
                return _rid.Value;
            }
        }

        public int FBID
        {
            get
            {
                if (_fbid == null) _fbid = _treeObject.get_IDByType(EIDType.idtFBID);
                return _fbid.Value;
            }
        }

        /// <summary>
        /// Хранилище состояния объекта. Имя папки - RID объекта. Управлять размещением хранищ можна с помощью 
        /// папок-участков. Пример: братьев.Childs.StateStorage.Childs.Add(моя папка).Childs.Add(моё хранилище) 
        /// </summary>
        public virtual StorageContainer Storage
        {
            // The child container is named by the RID in decimal, so RID 42 gives "42". It sits
            // under the storage of the holder that GetParent(eptStorageHolder) picks.
            get { return GetParent(EParentType.eptStorageHolder).Storage.GetChild(RID.ToString()); }
        }

        public ITreeItemHlp Parent
        {
            get
            {
                // A root folder has no parent, so this stays null for it, and GetParentsList and
                // the notification loops stop there. Once found, the parent is kept even across
                // OnItemNotify.
                if (_parent == null && ItemType != ETreeItemType.titROOTFOLDER)
                {
                    _parent = ITreeItemHlp.CreateTreeItemHlp(_treeObject.get_Parent(EParentType.eptTarget));
                    //Замечательный костыль. Баг из-за которого родитель не является родителем для непарсерных объектов
                    //Баг очень воспроизводим, решается обращением к Childs
                    var check = _parent.Childs;

                }
                return _parent;

            }
        }

        public ITreeItemHlp HostComputer
        {
            get { return GetParent(EParentType.eptHostComputer); }
        }

        public bool OwnedByCurrentComputer
        {
            // Outside design time, and when no SelbeLiaHlp instance exists, the object is owned
            // when its host computer is the project's runtime system host. At design time every
            // object counts as owned.
            get { return !SelbeLiaHlp.HasInstance || SelbeLiaHlp.Instance.InRuntimeOrPrepareMode
                   ? HostComputer == Project.RTSystemHost
                   : true; }
        }

        protected IDataServer DataArchiveServer
        {
            // Looked up from the project on each access.
            get { return Project.GetService<IDataServer>(); }
        }

        public bool ShowInWindow
        {
            get
            {
                // While the project runs, the first read is cached until a configuration change or
                // an export. Outside runtime the property is read on every access, so design edits
                // show at once. The setter writes the property but leaves the cache alone, so at
                // runtime a new value appears only after the cache is cleared.
                if (_showInWindow == null || !Project.InRuntime)
                {
                    _showInWindow = GetShowInWindow();
                }

                return _showInWindow.Value;
            }
            set { _numProperties.SetProperty(CatID.General, (int)PropID.General.ShowInWindow, value); }
        }


        public bool ShowInInternetClient
        {
            get
            {
                if (_showInInternetClient == null || !Project.InRuntime)
                {
                    _showInInternetClient = GetShowInInternetClient();
                }
                return _showInInternetClient.Value;
            }
            set { _numProperties.SetProperty(CatID.General, (int)PropID.General.ShowInInternetClient, value); }
        }

        public bool Deleted { get; set; }


        /// <summary>
        /// OnItemChanging raises ItemRemoving and ItemChanging before a change; AfterItemNotify
        /// raises ItemRemoved and ItemChanged after it.
        /// </summary>
        public event TreeObjectChangeDelegate ItemRemoved;
        public event TreeObjectChangeDelegate ItemChanged;
        public event TreeObjectChangingDelegate ItemRemoving;
        public event TreeObjectChangingDelegate ItemChanging;

        public static ITreeObjectHlp CreateHlp(ITreeObject treeObject)
        {
            // A null tree object gives null, and an object that ItemWrapperManager already wraps
            // gets that wrapper back.
            if (treeObject == null) return null;

            ITreeObjectHlp hlpObject = ItemWrapperManager.Instance.GetItem(treeObject);
            if (hlpObject != null) return hlpObject;

            EObjectType type = treeObject.ObjectType;
            TreeItemType itemType = (TreeItemType) treeObject.ItemType;
            // Pins, pouts, parsers and events get pin wrappers; the parser and event object types
            // get their own subclasses.
            if (itemType == TreeItemType.Pin || itemType == TreeItemType.Pout || itemType == TreeItemType.Parser ||
                itemType == TreeItemType.Event)
            {
                if (type == EObjectType.otParser)
                {
                    hlpObject = new ParserHlp((ITreePin) treeObject);
                }
                else if (type == EObjectType.otEvent)
                {
                    hlpObject = new EventHlp((ITreePin) treeObject);
                }
                else
                {
                    hlpObject = new ITreePinHlp((ITreePin) treeObject);
                }
            }
            else
            {
                // A function block or object item whose type is still otUnknown cannot be wrapped,
                // so this throws with its full name.
                if (itemType == TreeItemType.FuncBlock || itemType == TreeItemType.Object)
                {
                    if (type == EObjectType.otUnknown)
                        throw new InvalidOperationException("Не определен тип " + treeObject.FullName);
                }

                // Computers, the system root, database connectors and controllers get dedicated
                // subclasses; any other item gets the plain item wrapper.
                if (type == EObjectType.otComputer)
                {
                    hlpObject = new ComputerHlp((ITreeItem) treeObject);
                }
                else if (type == EObjectType.otSystemRoot)
                {
                    hlpObject = new SystemRootHlp((ITreeItem)treeObject);
                }
                else if (type == EObjectType.otDBConnector)
                {
                    hlpObject = new DBConnectorHlp((ITreeItem) treeObject);
                }
                else if (type == EObjectType.otController)
                {
                    hlpObject = new ControllerHlp((ITreeItem)treeObject);
                }
                else
                {
                    hlpObject = new ITreeItemHlp((ITreeItem) treeObject);
                }
            }

            // The result of AddOrGetItem is what callers receive, which need not be the instance
            // built above.
            return ItemWrapperManager.Instance.AddOrGetItem(treeObject, hlpObject);
        }

        public static string ConvertToValidScadaObjectName(string name, bool isObject)
        {
            // Every name is trimmed and has its double quotes and dots replaced with underscores;
            // object names also lose < > : / \ | ? *. Example: " a.b:c " becomes a_b_c for an
            // object and a_b:c otherwise.
            name = name.Trim();
            name = name.Replace('"', '_');
            name = name.Replace('.', '_');

            if (isObject)
            {
                name = name.Replace('<', '_');
                name = name.Replace('>', '_');
                name = name.Replace(':', '_');
                name = name.Replace('/', '_');
                name = name.Replace("\\", "_");
                name = name.Replace('|', '_');
                name = name.Replace('?', '_');
                name = name.Replace('*', '_');
            }
            return name;
        }


        public static Bitmap GetImage(IClassInfoObject scadaClassInfo, bool isSelected)
        {
            try
            {
                // A null class info gives null. The image stream from the class info becomes a
                // Bitmap, and pure white pixels are made transparent. Any failure is traced and
                // yields null.
                if (scadaClassInfo == null)
                    return null;
                Bitmap bitmap =
                    new Bitmap(COM.ComStream2Stream((UCOMIStream) scadaClassInfo.GetImageStream(isSelected)));
                bitmap.MakeTransparent(Color.FromArgb(255, 255, 255));
                return bitmap;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
            return null;
        }

        public static string GetOrderedKey(ITreeObject treeObject)
        {
            // The same choice OrderedKey makes, but without a cache: the pin interface is tried
            // first, and an object that is neither type gives an empty string.
            var pin = treeObject as ITreePin;
            if (pin != null)
            {
                return pin.OrderedKey;
            }
            var item = treeObject as ITreeItem;
            if (item != null)
            {
                return item.OrderedKey;
            }
            return "";
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public virtual ActionsHlp GetActions()
        {
            return null;
        }

        public virtual PinIDInItem GetPinIDInItem()
        {
            // Default id for an object that is not a pin: this object's ID, index 0, no pin type
            // and direct access.
            return new PinIDInItem(ID, 0, PinTypes.PT_NOTHING, ItemPinType.Direct);
        }

        public virtual RTPinHlp GetRTPin(PinIDInItem pinId)
        {
            // Only visual pins are resolved here. Any other kind, and an external pin that FindPin
            // cannot locate, fall through to the ArgumentException.
            if (pinId.ItemPinType == ItemPinType.Visual)
            {
                ITreeItemHlp vfbHost = GetParent(EParentType.eptVFBHost);
                // With no VFB host ancestor, the pin lives in this object's own visual function
                // block, which must exist or an ArgumentException is thrown.
                if (vfbHost == null)
                {
                    var visObj = FBObject as IVisualFBInternal;
                    if (visObj == null)
                        throw new ArgumentException("Должен быть ВФБ : " + DisplayName);


                    visObj.GetVisualPinSpace(out object visualPinSpace);

                    // A pin space that is an IFB gives the pin directly by index; any other pin
                    // space is browsed as an import.
                    if (visualPinSpace is IFB)
                    {
                        IPinInternal pin = ((IFB) visualPinSpace).GetFBPinByIndex(pinId.IndexInItem);
                        return new RTPinHlp((object) pin);
                    }

                    var visIface = (IBrowseFBImport) visualPinSpace;
                    // BrowseIDs returns an unmanaged array of int ids that is freed with
                    // Marshal.FreeCoTaskMem. The entry at IndexInItem is read first, for example
                    // index 3 at byte offset 12, and the block is freed before the item is fetched
                    // by that id.
                    visIface.BrowseIDs(out _, out IntPtr pPinsIDs);
                    int pinVariableId = Marshal.ReadInt32(pPinsIDs +
                                                          pinId.IndexInItem * Marshal.SizeOf(typeof(int)));
                    Marshal.FreeCoTaskMem(pPinsIDs);

                    visIface.GetItem(pinVariableId, out var _, out object obj);
                    return new RTPinHlp(obj);
                }
                // Внешний ВФБ
                else
                {
                    // For an external VFB host, the host's function block object is a network
                    // controller. The pin is looked up by this object's ID and index, switched to
                    // sending variable changes, and then fetched. A negative index falls through
                    // to the throw.
                    var netController = (INetController)vfbHost.FBObject;
                    int pinIdx = netController.FindPin(ID, pinId.IndexInItem, pinId.PinType, EItemPinType.iptDirect);
                    if (pinIdx >= 0)
                    {
                        netController.SetPinDataMode(pinIdx, EPinDataMode.epdmSendVarChange);
                        return netController.GetRTPin(ID, pinId.IndexInItem, pinId.PinType, EItemPinType.iptDirect);
                    }
                }
            }

            throw new ArgumentException(string.Format("Не найден параметр {0} в {1}", pinId, DisplayName));

        }

        public virtual RTPinHlp GetRTPin(PinIDInItem pinId, long stateId)
        {
            // The function block instance for the given state is taken from the scan cycle first,
            // before the pin kind is checked.
            var obj = GetObject(stateId);

            if (pinId.ItemPinType == ItemPinType.Visual)
            {
                // Same resolution as the stateless overload for the object's own visual function
                // block; this overload has no external-host path.
                if (obj is IVisualFBInternal visObj)
                {
                    visObj.GetVisualPinSpace(out var visualPinSpace);

                    if (visualPinSpace is IFB)
                    {
                        IPinInternal pin = ((IFB) visualPinSpace).GetFBPinByIndex(pinId.IndexInItem);
                        return new RTPinHlp((object) pin);
                    }

                    var visIface = (IBrowseFBImport) visualPinSpace;
                    visIface.BrowseIDs(out _, out IntPtr pPinsIDs);
                    int pinVariableId = Marshal.ReadInt32(pPinsIDs +
                                                          pinId.IndexInItem * Marshal.SizeOf(typeof(int)));
                    Marshal.FreeCoTaskMem(pPinsIDs);

                    visIface.GetItem(pinVariableId, out var _, out object obj_);
                    return new RTPinHlp(obj_);
                }
            }

            throw new ArgumentException(
                $"Не найден параметр {pinId}, stateId = {stateId} в {DisplayName}");
        }

        /// <summary>
        /// Вызывает callback ApplyChange для последовательной валидации и применения изменений
        /// </summary>
        /// <param name="operation">Текстовое описание операции.
        /// Если строка непустая, однострочная и не начинается с точки, то к ней дописывается имя объекта,
        /// а с новой строки - описание операции с отображаемым именем объекта.</param>
        public virtual void ApplyChange(string operation)
        {
            // A wrapper without a tree object ignores changes.
            if (_treeObject == null) return;

            // A non-empty, single-line operation that does not start with a dot is expanded into
            // two lines naming the object. Example: "Rename" on Name P1 with DisplayName "Pump 1"
            // becomes "Rename P1", a line break, then "Rename Pump 1". Text with a newline or a
            // leading dot, and the empty string from the parameterless overload, pass through
            // unchanged.
            if (!String.IsNullOrEmpty(operation) && operation.IndexOf('\n') < 0 && !operation.StartsWith("."))
            {
                operation = operation + " " + Name + "\n" + operation + " " + DisplayName;
            }
            _treeObject.ApplyChange(operation);
        }

        public object GetObject(long stateID)
        {
            // Asks the scan cycle for the function block at this object's cycle index in the given
            // state.
            return RTCycle.GetFB(stateID, IndexInCycle);
        }

        public bool HasStates()
        {
            // Delegated to the project's IOcManager service.
            return Project.GetService<IOcManager>().ObjectHasStates(this);
        }

        public ITreeItemHlp GetParent(EParentType parentType)
        {
            switch (parentType)
            {
                case EParentType.eptTarget:
                    return Parent;
                case EParentType.eptStorageHolder:
                    // Only controller IO and receptor IO objects may keep their storage elsewhere;
                    // all other objects use their parent.
                    if (ObjectType != EObjectType.otControllerIO &&
                        ObjectType != EObjectType.otReceptorIO)
                        return Parent;

                    // The object's own computer id counts only if it is positive and differs from
                    // the parent's own id. Example: an IO object set to 5 under a parent also set
                    // to 5 is treated as unset.
                    int storeComp = Properties.GetIntProperty(CatID.Computer, (int)PropID.Computer.ID, false, InvalidComputerIndex);
                    if (storeComp > 0 && Parent != null &&
                        storeComp == Parent.Properties.GetIntProperty(CatID.Computer, (int)PropID.Computer.ID, false, InvalidComputerIndex))
                        storeComp = InvalidComputerIndex;

                    // A computer found by that id holds the storage. If the id names nothing that
                    // is a tree item, receptor IO falls back to the system tree root and
                    // controller IO to the parent.
                    if (storeComp > 0)
                    {
                        var computer = Project.SafeItemByID(storeComp) as ITreeItemHlp;
                        if (computer != null)
                            return computer;
                    }

                    if (ObjectType == EObjectType.otReceptorIO)
                        return Project.SystemTreeRootItem;

                    return Parent;
                case EParentType.eptTreeItem:
                    // A tree item is its own tree item; a pin answers with its parent.
                    return (ItemMask & TreeItemMask.TreeItem) != 0 ? (ITreeItemHlp) this : Parent;
                case EParentType.eptArchiveHolder:
                    // System roots, controller IO, computers and controllers hold their own
                    // archives; other objects ask up the tree.
                    if (ObjectType == EObjectType.otSystemRoot ||
                        ObjectType == EObjectType.otControllerIO ||
                        ObjectType == EObjectType.otComputer ||
                        ObjectType == EObjectType.otController)
                        return (ITreeItemHlp) this;
                    break;
                case EParentType.eptParentObject:
                    if (ItemType == ETreeItemType.titROOTFOLDER || ItemType == ETreeItemType.titOBJECT)
                        return (ITreeItemHlp) this;
                    break;
                case EParentType.eptStateStorageDir:
                    // A pin is no tree item wrapper: it asks the item that holds it.
                    if (ItemType == ETreeItemType.titROOTFOLDER || ItemType == ETreeItemType.titOBJECT)
                        return (ITreeItemHlp) this;
                    break;
                case EParentType.eptComputer:
                    // These six object types answer for themselves; any other type asks up the
                    // tree.
                    if (ObjectType == EObjectType.otControllerIO ||
                        ObjectType == EObjectType.otFlowSheet ||
                        ObjectType == EObjectType.otReport ||
                        ObjectType == EObjectType.otWorkArea ||
                        ObjectType == EObjectType.otDBConnector ||
                        ObjectType == EObjectType.otScript)
                        return (ITreeItemHlp) this;
                    break;
                case EParentType.eptHostComputer:
                    // Within the system tree, the host is the nearest computer or system root,
                    // found by climbing through the parent.
                    if (HostTreeItem.InSystemTree)
                    {
                        if (ObjectType == EObjectType.otComputer || ObjectType == EObjectType.otSystemRoot)
                        {
                            return (ITreeItemHlp) this;
                        }
                    }
                    else
                    {
                        // Outside the system tree, HostComputerID decides. CurrentComputerIndex
                        // maps to the project's current computer, or in design mode to a computer
                        // with a local IP. A positive id maps to that item, falling back to the
                        // system tree root. Anything else, including a CurrentComputerIndex left
                        // unmatched, gives the system tree root.
                        Int32 computerIndex = HostComputerID;

                        if (computerIndex == CurrentComputerIndex)
                        {
                            if (Project.CurrentComputer != null)
                                return Project.CurrentComputer;

                            if (Project.DesignMode)
                            {
                                var localComputer = Project.FindComputerByIP(IPAddressHlp.IsLocalAddress);
                                if (localComputer != null)
                                    return localComputer;
                            }
                        }

                        if (computerIndex > 0)
                        {
                            var host = Project.SafeItemByID(computerIndex) as ITreeItemHlp;
                            return host ?? Project.SystemTreeRootItem;
                        }

                        return Project.SystemTreeRootItem;
                    }
                    break;
                case EParentType.eptRTActive:
                case EParentType.eptRTStated:
                case EParentType.eptVFBHost:
                default:
                    // These parent kinds and the runtime's own (pt*) kinds are resolved by the tree
                    // object itself, not by walking up here.
                    return (ITreeItemHlp) CreateHlp(_treeObject.get_Parent(parentType));
            }

            // The kinds above that do not match their case ask the parent, so the search climbs
            // until a matching ancestor or null.
            return Parent?.GetParent(parentType);
        }

        public void ApplyChange()
        {
            // Passes an empty operation, which ApplyChange forwards without adding any names.
            ApplyChange(String.Empty);
        }

        /// <summary>
        /// Возвращает полное имя всех элементов начиная со сраты + текущие имя
        /// </summary>
        public string GetRelativeName(TreeItemMask parentTypeMask)
        {
            // Delegated to the tree object, with the mask passed as unsigned bits.
            return _treeObject.get_RelativeName((uint) parentTypeMask);
        }

        public string GetName(EItemNameFormat nameFormat)
        {
            // Each format maps to one of the cached name properties; any other format gives an
            // empty string.
            switch (nameFormat)
            {
                case EItemNameFormat.infShortName:
                    return DisplayName;
                case EItemNameFormat.infFullName:
                    return FullName;
                case EItemNameFormat.infDisplayName:
                    return Name;
                default:
                    return "";
            }
        }

        public string GetKKSOrName(EKKSUsing kksUsing)
        {
            return GetKKSOrName(kksUsing, EItemNameFormat.infShortName);
        }

        public string GetKKSOrName(EKKSUsing kksUsing, EItemNameFormat nameFormat)
        {
            // The KKS code comes first when it is non-empty. Otherwise the name in the requested
            // format is returned; the one-argument overload asks for infShortName, which is
            // DisplayName.
            string val = GetKKS(kksUsing);
            if (!String.IsNullOrEmpty(val)) return val;
            return GetName(nameFormat);
        }

        public string GetKKS(EKKSUsing kksUsing)
        {
            var kksService = Project.GetService<KKSEditorService>();
            // With no KKS editor service, or when the usage maps to the default KKS type, there is
            // no code and an empty string is returned.
            if (kksService != null)
            {
                EKKSType kksType = kksService.GetKKSUsingType(kksUsing);
                if (kksType != EKKSType.KKSTypeDefault)
                    return GetKKS(kksType);
            }
            return string.Empty;
        }

        public string GetKKS(EKKSType kksType)
        {
            // Four slots indexed by KKS type, so the type's value must be 0 to 3. Each slot is
            // looked up once and even an empty answer is kept; only a configuration change or an
            // export clears the array.
            if (_kksByType == null)
                _kksByType = new string[4];
            if (_kksByType[(int)kksType] == null)
            {
                var kksService = Project.GetService<KKSEditorService>();
                _kksByType[(int) kksType] = kksService.GetItemKKS(this, kksType);
            }
            return _kksByType[(int) kksType];
        }

        public bool CheckPermission(Guid guid, object obj, string comment)
        {
            // At design time every permission is granted without consulting RTPermissions, which
            // is null in that mode. Otherwise, including when no SelbeLiaHlp instance exists, the
            // runtime permissions decide.
            return (SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.InRuntimeOrPrepareMode) || 
                   RTPermissions.CheckPermission(guid, obj, comment);
        }

        public bool CheckPermission(Guid guid, object obj, int postID, string comment)
        {
            return (SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.InRuntimeOrPrepareMode) || 
                   RTPermissions.CheckPermission(guid, obj, postID, comment);
        }

        public bool TestPermission(Guid guidRight, object param)
        {
            // Same design-time rule as CheckPermission.
            return (SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.InRuntimeOrPrepareMode) || 
                   RTPermissions.TestPermission(guidRight, param);
        }

        public bool TestPermission(Guid guidRight, object param, int postID)
        {
            return (SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.InRuntimeOrPrepareMode) || 
                   RTPermissions.TestPermission(guidRight, param, postID);
        }

        /// <summary>
        ///  Возвращает список всех родитеей объекта, за иключением самого объекта.
        ///  Для перечисления родителей снизу вверх (стрелки). Полезно для поиска правил
        ///  в некоторых местах.
        /// </summary>
        public IEnumerable<ITreeItemHlp> GetParentsList(bool includeThis = false)
        {
            // With includeThis, the object itself comes first, but only if it is a tree item;
            // ancestors then follow from nearest to root. The sequence is lazy, so Parent is read
            // as it is enumerated.
            if (includeThis)
            {
                if (IsTreeItem)
                {
                    yield return (ITreeItemHlp)this;
                }
            }
            for (var obj = this.Parent; obj != null; obj = obj.Parent)
            {
                yield return obj;
            }
        }

        /// <summary>
        /// Метод вызывается в случае перед тем, как происходит изменения тага объекта.
        /// Метод вызывает ItemChanging.<para/>
        /// Клиентский код обязан сам запускать транзакции. 
        /// </summary>
        /// <param name="kind">Тип изменения.</param>
        public EItemWrapperNotifyResult OnItemChanging(EItemWrapperNotifyKind kind, object varData, uint dwFlags, ref object outData)
        {
            // Starts from iwnrDoChange. A deletion goes to ItemRemoving and then to each
            // ancestor's FireChildItemRemoving, nearest first; other kinds use ItemChanging and
            // FireChildItemChanging. All handlers of one event share the ref result. After each
            // step the first value other than iwnrDoChange is returned at once, so ancestors
            // further up are not asked.
            EItemWrapperNotifyResult result = EItemWrapperNotifyResult.iwnrDoChange;
            if (kind == EItemWrapperNotifyKind.Deleting)
            {
                ItemRemoving?.Invoke(this, kind, varData, ref outData, ref result);
                if (result != EItemWrapperNotifyResult.iwnrDoChange) return result;
                for (ITreeItemHlp parent = Parent; parent != null; parent = parent.Parent)
                {
                    parent.FireChildItemRemoving(this, kind, varData, ref outData, ref result);
                    if (result != EItemWrapperNotifyResult.iwnrDoChange) return result;
                }
            }
            else
            {
                ItemChanging?.Invoke(this, kind, varData, ref outData, ref result);
                if (result != EItemWrapperNotifyResult.iwnrDoChange) return result;
                for (ITreeItemHlp parent = Parent; parent != null; parent = parent.Parent)
                {
                    parent.FireChildItemChanging(this, kind, varData, ref outData, ref result);
                    if (result != EItemWrapperNotifyResult.iwnrDoChange) return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Метод вызывается в случае смены имени, конфигурации и тд.
        /// Метод вызывает ItemChanged.<para/> 
        /// </summary>
        /// <param name="kind">Тип изменения.</param>
        /// <param name="data">Параметр который зависит от вида изменения. Если имя, то имя тэга, если игнорируемый, то флаги.</param>
        /// <param name="flags">Флаги.</param>
        public virtual void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
        {
            switch (kind)
            {
                // A configuration change or an export drops every settings cache, while a rename
                // drops only the name caches. ID, RID, FBID, the types, the parent and the project
                // stay cached in both cases.
                case EItemWrapperNotifyKind.ConfigurationChanged:
                case EItemWrapperNotifyKind.ExportFinished:
                    _kksByType = null;
                    _hotRestartSettings = null;
                    _rtPermissions = null;
                    _classInfoObject = null;
                    _orderedKey = null;
                    _hostComputerID = null;
                    _hostComputerIDLocal = null;
                    _localizedName = null;
                    _showInTrend = null;
                    _showInJournal = null;
                    _showInInternetClient = null;
                    _showInWindow = null;
                    break;
                case EItemWrapperNotifyKind.NameChanged:
                    _name = null;
                    _localizedName = null;
                    _displayName = null;
                    _fullName = null;
                    break;
                default:
                    break;
            }

            // Export end, deletion and library insert end raise no events here; every other kind,
            // including Deleting, goes on to AfterItemNotify.
            switch (kind)
            {
                case EItemWrapperNotifyKind.ExportFinished:
                case EItemWrapperNotifyKind.Deleted:
                case EItemWrapperNotifyKind.LibraryInsertFinished:
                    break;
                default:
                    AfterItemNotify(kind, data, flags);
                    break;
            }


        }

        private void AfterItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
        {
            // Deleting raises ItemRemoved and each ancestor's FireChildItemRemoved; other kinds
            // raise ItemChanged and each ancestor's FireChildItemChanged. Ancestors are visited
            // nearest first, and nothing can stop the walk.
            if (kind == EItemWrapperNotifyKind.Deleting)
            {
                ItemRemoved?.Invoke(this, kind);
                for (ITreeItemHlp parent = Parent; parent != null; parent = parent.Parent)
                {
                    parent.FireChildItemRemoved(this, kind);
                }
            }
            else
            {
                ItemChanged?.Invoke(this, kind);
                for (ITreeItemHlp parent = Parent; parent != null; parent = parent.Parent)
                {
                    parent.FireChildItemChanged(this, kind);
                }
            }

            // An object whose name ends with $ also notifies the sibling whose full name equals
            // its own minus that last character, so Tank.Level$ notifies Tank.Level. That
            // sibling's ItemChanged is raised only when this object's own ItemChanged has
            // subscribers.
            if (kind != EItemWrapperNotifyKind.Deleting && Name.EndsWith("$"))
            {
                string fullName = FullName;
                fullName = fullName.Remove(fullName.Length - 1);
                ITreeObjectHlp parent = Parent.Childs.FirstOrDefault(child => child.FullName == fullName);
                if (parent == null) return;
                if (ItemChanged != null) parent.ItemChanged?.Invoke(parent, kind);
            }
        }

        #region Operations

        public void Delete()
        {
            // Deletion goes through the project, with this object as the only item in the array.
            Project.Project.DeleteItems(new object[] { _treeObject });
        }
      
        #endregion

        #region Versions

        public string ShortFileName
        {
            get
            {
                //Если включен режим по ИДу - то имя файла игнорируем
                if (((int)Project.ProjectOptions & 1) == 0)
                    return PathUtils.ValidateName(Name);

                // Example: with bit 0 of ProjectOptions set and RID 42, the file name is i_42;
                // with the bit clear, Name is passed through PathUtils.ValidateName.
                return string.Format("i_{0}", RID);
            }
        }

        #endregion

        public void ChangeOrder(ITreeObjectHlp prevChild)
        {
            // Removes this object from the sibling list, then inserts it right after prevChild, or
            // first when prevChild is null. Example: [A, this, B, C] with prevChild C becomes [A,
            // B, C, this]. A prevChild that is not a sibling leaves the order untouched.
            List<ITreeObjectHlp> childs = Parent.Childs.Where(c => c != this).ToList();
            int insertPos;
            if (prevChild == null)
                insertPos = -1;
            else
            {
                int index = childs.IndexOf(prevChild);
                if (index == -1) return;
                insertPos = index;
            }

            childs.Insert(insertPos + 1, this);
            Parent.ChangeChildsOrder(childs.ToArray());
        }

        #region AttributeCache

        /// <summary>
        /// Overridable source for ShowInTrend; the getter below caches the result only while the
        /// project is in runtime, as ShowInWindow does.
        /// </summary>
        protected virtual bool GetShowInTrend()
        {
            return _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInTrend, true, false);
        }

        public bool ShowInTrend
        {
            get
            {
                if (_showInTrend == null || !Project.InRuntime)
                {
                    _showInTrend = GetShowInTrend();
                }

                return _showInTrend.Value;
            }

            set { _numProperties.SetProperty(CatID.General, (int)PropID.General.ShowInTrend, value); }
        }

        /// <summary>
        /// Not cached: ShowInOPCUA and AllowWriteInOPCUA read their property on every access.
        /// </summary>
        public bool ShowInOPCUA => _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInOPCUA, true, false);

        public bool AllowWriteInOPCUA => _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.AllowWriteInOPCUA, true, false);

        /// <summary>
        /// Overridable source for ShowInJournal, cached by its getter under the same runtime-only
        /// rule.
        /// </summary>
        protected virtual bool GetShowInJournal()
        {
            return _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInJournal, true, false);
        }

        public bool ShowInJournal
        {
            get
            {
                if (_showInJournal == null || !Project.InRuntime)
                {
                    _showInJournal = GetShowInJournal();
                }

                return _showInJournal.Value;
            }

            set { _numProperties.SetProperty(CatID.General, (int)PropID.General.ShowInJournal, value); }
        }

        /// <summary>
        /// Overridable sources for ShowInInternetClient and ShowInWindow, whose getters apply the
        /// runtime-only cache.
        /// </summary>
        protected virtual bool GetShowInInternetClient()
        {
            return _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInInternetClient, true, false);
        }

        protected virtual bool GetShowInWindow()
        {
            return _numProperties.GetBoolProperty(CatID.General, (int)PropID.General.ShowInWindow, true, false);
        }
        #endregion

        public object GetKey()
        {
            return ID;
        }

        /// <summary>
        /// Tree views show the localized name and treat the object as a leaf with no children.
        /// </summary>
        string ITreeViewElement.Name => LocalizedName;

        List<ITreeViewElement> ITreeViewElement.Childs => null;

        public override bool Equals(object obj)
        {

            // Anything that is not a wrapper becomes null and so compares unequal.
            return Equals(obj as ITreeObjectHlp);
        }

        public bool Equals(ITreeObjectHlp obj)
        {
            // This class declares no == operator, so this is reference equality: two wrappers with
            // the same ID are equal only if they are the same instance.
            return this == obj;
        }

    }
}

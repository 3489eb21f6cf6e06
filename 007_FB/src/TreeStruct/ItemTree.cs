/*
 * Describes the item types of the configuration tree and a COM-visible folder object.
 * ItemReference and ChildReference say which related items a type accepts. Kind must always match,
 * while a null TypeID or Category matches anything. ItemType holds a type's XML-serialized
 * description, checks whether a parent is compatible and creates instances through the object
 * factory by InstanceClass. VavFolder is the base folder object: its IPersistStorage methods keep
 * everything in one "Data" stream and pass the reading and writing to the stream persistence it
 * inherits, and its child members return null unless overridden.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;

using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;
using SelbeLia.Hlp;
using AlvaVio.Library.Persistence;

using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.Config;

using ItemXmlReader = System.Xml.XmlReader;
using ItemXmlWriter = System.Xml.XmlWriter;


namespace FB.TreeStruct
{
  /// <summary>
  /// Matching criteria for a related item, read from XML attributes. Kind is always compared, while
  /// a null TypeID or Category matches any value.
  /// </summary>
  public class ItemReference
  {
    [XmlAttribute]
    public ItemKind Kind;
    [XmlAttribute]
    public string   TypeID;
    [XmlAttribute]
    public string   Category;

    public ItemReference()
    {
    }
  }

  public class ChildReference : ItemReference
  {
    [XmlAttribute]
    public int      MinCount;
    [XmlAttribute]
    public int      MaxCount;
    [XmlAttribute]
    public string ProxyChildCategory;

    /// <summary>
    /// Kind must be equal, and Category and TypeID are compared only when set. For example, a
    /// reference with Kind=Module, Category=null and TypeID="X" accepts any Module whose TypeID is
    /// "X", whatever its category. MinCount and MaxCount play no part in this check.
    /// </summary>
    public bool IsValidForType(ItemType type)
    {
      if ((type.Kind == this.Kind) &&
        (this.Category == null || this.Category == type.Category) &&
        (this.TypeID == null || this.TypeID == type.TypeID) )
        return true;
      else
        return false;
    }      
  }

  // Do not put a constructor here as it breaks XmlSerialization of structures
  public struct ItemTypeCode
  {
    [XmlAttribute]
    public Int16  Type;
    [XmlAttribute]
    public Int16  Model;

    /// <summary>
    /// Type goes into the upper 16 bits and Model into the lower ones; for Type=2 and Model=5 the
    /// result is 0x20005, which is 131077.
    /// </summary>
    public UInt32 Code { get { return (UInt32)((Type << 16) + Model); }}
  }

  /// <summary>
  /// Abstract description of an item type, filled from XML; subclasses fix Kind and supply the host
  /// COM object.
  /// </summary>
  public abstract class ItemType
  {
    public string          TypeID;      // Код модификации. Используется в том числе для создания класса
    public ItemTypeCode    TypeCode;    // Обозначение для пользователя
    public string          Name;
    public string          Description; // Описательная информация
    public string          Category;    // Категория оборудования для представления в дереве структуры (группа для QVA и DCT в дереве структуры)
    public string          MenuGroup;
    public string          InstanceClass;
    public string          RequiredFeature; // Необходимая функциональность для данного типа (напр. "DCT")
    // публичные свойства для сереализации в Xml
    [XmlElement("SupportedParent")]
    public ItemReference[] SupportedParents;
    [XmlElement("SupportedChild")]
    public ChildReference[] SupportedChilds;
    [XmlElement("AvailableType")]
    public string[]        AvailableTypes;
    [XmlElement("Property")]
    public Properties.PropertyType[]       Properties;
    public abstract ItemKind Kind { get; }
    public int Order = 100;

    public abstract object CreateHostObject();

    /// <summary>
    /// Builds the instance through the object factory from the InstanceClass name, with TypeID as
    /// the only constructor argument. The cast throws InvalidCastException if the created object is
    /// not an ItemInstance.
    /// </summary>
    public virtual ItemInstance CreateInstance()
    {
      return (ItemInstance)ObjectFactoryService.Instance.CreateNetObject(InstanceClass, new object[] { TypeID });
    }

    /// <summary>
    /// A type with no SupportedParents accepts any parent. Otherwise the first entry whose Kind
    /// matches, and whose set TypeID and Category equal the parent's, returns true; if no entry
    /// matches, the result is false. The ItemType overload below applies the same rules to a parent
    /// type.
    /// </summary>
    public bool IsValidParent(ItemInstance parent)
    {
      if ((SupportedParents == null) || (SupportedParents.Length <= 0)) return true;
      foreach (var sp in SupportedParents)
      {
        if (sp.Kind != parent.Kind) continue;
        if (sp.TypeID != null && sp.TypeID != parent.TypeID) continue;
        if (sp.Category != null && sp.Category != parent.Category) continue;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Возвращает флаг, показывающий, активирована ли в данный момент функциональность, 
    /// необходимая для создания объектов данного типа.
    /// </summary>
    protected bool IsFeatureActive
    {
      get
      {
        // With no required feature, the type is always available.
        if (string.IsNullOrEmpty(RequiredFeature))
        {
          return true;
        }
        // Enum.Parse throws ArgumentException when RequiredFeature is not the name of an
        // EProgramFeature member, so an unknown name makes the property throw rather than return
        // false.
        EProgramFeature feature = (EProgramFeature)
          Enum.Parse(typeof(EProgramFeature), RequiredFeature);
        bool result = SelbeLia.Config.ProgramFeatures.IsFeatureActive(feature);
        return result;
      }
    }

    public bool IsValidParent(ItemType parentType)
    {
      if ((SupportedParents == null) || (SupportedParents.Length <= 0)) return true;
      foreach (var sp in SupportedParents)
      {
        if (sp.Kind != parentType.Kind) continue;
        if (sp.TypeID != null && sp.TypeID != parentType.TypeID) continue;
        if (sp.Category != null && sp.Category != parentType.Category) continue;
        return true;
      }
      return false;
    }

    // GUID Host сборки
    private static readonly Guid ControllerHostObjectGUID = new Guid("B040E180-D9EA-4BD4-BD2F-F3AC262D30BE");
    private static readonly Guid ModuleHostObjectGUID = new Guid("8E49C6CE-95D1-4370-95C2-5B0ECC2EA6F9");
    private static readonly Guid PortHostObjectGUID = new Guid("AB3DE915-D495-4600-9703-E5A42F8AF143");
    private static readonly Guid DbConnectorHostObjectGUID = new Guid("9243F310-5D47-442a-B2FB-FC687D3E1025");

    /// <summary>
    /// Maps the class ID of one of the four host objects to its item kind; any other ID raises
    /// ArgumentException.
    /// </summary>
    public static ItemKind GetKindForHostObjectCLSID(Guid clsid)
    {
      if (clsid == ControllerHostObjectGUID) return ItemKind.Controller;
      if (clsid == ModuleHostObjectGUID) return ItemKind.Module;
      if (clsid == PortHostObjectGUID) return ItemKind.Port;
      if (clsid == DbConnectorHostObjectGUID) return ItemKind.DbConnector;
      throw new ArgumentException("Не известный объект " + clsid);
    }

    public override string ToString()
    {
      return string.Format("TypeID={0} Name={1}",  TypeID, Name);
    }
  }

  /// <summary>
  /// Папка общего назначения
  /// </summary>
  /// <remarks>
  /// Используется для того, объектов, которые для выполнения своих основных функций не нуждаются в использовании структуры.
  /// Чтобы не разрушать структуру конфигурации в модули и каналы вкладывать ничего не нужно.
  /// </remarks>
  [ComVisible(true)]
  [Serializable]
  [Guid("6A2FFC07-DF81-42e9-9BF6-E9B285A8D9E9")]
  public partial class VavFolder : AlvaVio.Library.Persistence.PersistStreamImpl, IVavFolder, IPersistStorage, ISpecifyPropertyPages
  {
    /// <summary>
    /// Storage-mode flags: Load opens with READ|SHARE_EXCLUSIVE (0x10) and Save with
    /// CREATE|READWRITE|SHARE_EXCLUSIVE (0x1012), so an existing stream is replaced on save.
    /// </summary>
    private const int STGM_READ = 0x00000000;
    private const int STGM_READWRITE = 0x00000002;
    private const int STGM_SHARE_EXCLUSIVE = 0x00000010;
    private const int STGM_CREATE = 0x00001000;

    /// <summary>
    /// Subclasses return the property page types to show; the base folder has none, so GetPages
    /// reports an empty list.
    /// </summary>
    protected virtual Type[] GetPropPages()
    {
      return new Type[0];
    }

    public void GetPages(out CAUUID pPages)
    {
      Type[] propPageTypes = GetPropPages();
      new SpecifyPropertyPages(propPageTypes).GetPages(out pPages);
    }

    /// <summary>
    /// Setting wraps the raw tree item in a helper, and null clears it. The getter and ItemID read
    /// through that helper, so a tree item has to be set before either is used.
    /// </summary>
    object IVavFolder.TreeItem
    {
      get { return _hostTreeItem.TreeItem; }
      set { _hostTreeItem = value == null ? null : ITreeItemHlp.CreateTreeItemHlp((ITreeItem)value);}
    }

    int IVavFolder.ItemID
    {
      get { return _hostTreeItem.ID; }
    }

    /// <summary>
    /// These child members are virtual and return null here, so a subclass can supply its own
    /// available and created children.
    /// </summary>
    public virtual object AvailableChildTypes
    {
      get { return null; }
    }

    public virtual object CreateChild(string bstrType, String bstrName)
    {
      return null;
    }

    public virtual object get_AvailableChilds(String bstrChildType)
    {
      return null;
    }

    /// <summary>
    /// Nothing to do here or in SaveCompleted, because the folder keeps no storage reference
    /// between calls.
    /// </summary>
    void IPersistStorage.HandsOffStorage()
    {
    }

    void IPersistStorage.SaveCompleted(IStorage pStgNew)
    {
    }
    /// <summary>
    /// A new storage initializes the object and marks it as clean.
    /// </summary>
    void IPersistStorage.InitNew(IStorage pstg)
    {
      InitObject();
      _dirty = false;
    }
    void IPersistStorage.GetClassID(out Guid pClassID)
    {
      pClassID = GetType().GUID;
    }
    /// <summary>
    /// The whole state lives in one stream named "Data" inside the storage. Loading passes it to
    /// the inherited stream loader and releases the stream right afterwards.
    /// </summary>
    void IPersistStorage.Load(IStorage pstg)
    {
      UCOMIStream stream = pstg.OpenStream("Data", IntPtr.Zero, STGM_READ | STGM_SHARE_EXCLUSIVE, 0);
      (this as IPersistStreamInit).Load(stream);
      Marshal.ReleaseComObject(stream);
    }
    /// <summary>
    /// COM convention: 0 (S_OK) means there are unsaved changes and 1 (S_FALSE) means there are
    /// none.
    /// </summary>
    int IPersistStorage.IsDirty()
    {
      return _dirty ? 0 : 1;
    }
    /// <summary>
    /// Creates or overwrites the "Data" stream and writes through the stream saver. fSameAsLoad
    /// becomes its clear-dirty flag, so only a save to the storage loaded from asks for the dirty
    /// state to be cleared.
    /// </summary>
    void IPersistStorage.Save(IStorage pStgSave, int fSameAsLoad)
    {
      UCOMIStream stream = pStgSave.CreateStream("Data", STGM_CREATE | STGM_READWRITE | STGM_SHARE_EXCLUSIVE, 0, 0);
      (this as IPersistStreamInit).Save(stream, fSameAsLoad != 0);
      Marshal.ReleaseComObject(stream);
    }

    public SelbeLia.Hlp.ITreeItemHlp HostTreeItem
    {
      get
      {
        return _hostTreeItem;
      }
    }
  }
}

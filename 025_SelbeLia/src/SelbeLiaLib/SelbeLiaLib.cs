/*
 * Declares bit-flag masks and plain enums for connection kinds, pin scan modes and tree item
 * types, with Russian display names shown through a localized converter. TreeItemMask derives each
 * bit from a TreeItemType value, so the two enums must change together.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;

namespace SelbeLiaLib
{
    [Flags]
    [TypeConverter(typeof(LocalizedEnumConverter))]
	public enum EConnectionTypeMask : uint
	{
		[MyDisplayName("Входные")]
		ctGenericPin = 1,
		[MyDisplayName("Выходные")]
		ctGenericPout = 2,
		/// <summary>
		/// ctGeneric is 1 | 2 = 3, ctGenericPin plus ctGenericPout; All = 0xFFFF sets every low 16
		/// bit, covering each flag up to InData = 2048.
		/// </summary>
		[MyDisplayName("Основные")]
		ctGeneric = 1 | 2,
		[MyDisplayName("Документ")]
		ctIConnect = 4,
		ctFBSource = 8,
		[MyDisplayName("Источник")]
		ctParserSource = 16,
		ctDocumentCon = 32,
		[MyDisplayName("Расчет")]
		ctUsedInParser = 64,
		[MyDisplayName("Действие")]
		ctUsedInAction = 128,
		[MyDisplayName("Расписание")]
		ctUsedInShedule = 256,
		InFromPins = 512,
		InFromExternalPins = 1024,
		InData = 2048,
		[MyDisplayName("Все")]
		All = 0xFFFF
	}

    public enum EConnectionTypeMaskSpecial : uint
    {
        /// <summary>
        /// Bit 30 lies outside the 16 bits of EConnectionTypeMask.All, so it never overlaps those
        /// flags.
        /// </summary>
        InternetClientObjects = 0x40000000
    }

  public enum PinScanType
  {
    Scan,
    Constant,
    Imitation,
    ScanCanWrite
  }

  /// <summary>
  /// Флаги для выбора элемента дерева
  /// </summary>
  [Flags]
  public enum TreeItemMask : uint
  {
    /// <summary>
    /// Each bit is shifted by its type value: Object = 1 &lt;&lt; 1 = 2, Group = 1 &lt;&lt; 7 =
    /// 128, Deleted = 1 &lt;&lt; 11 = 2048, with Archives and VisibleObjects at bits 12 and 13;
    /// Variable is 32 | 64 | 512 | 1024 = 1632.
    /// </summary>
    RootObject = (1 << (int)TreeItemType.RootObject),
    Object = (1 << (int)TreeItemType.Object),
    Group = (1 << (int)TreeItemType.Group),
    PinGroup = (1 << (int)TreeItemType.PinGroup),
    PoutGroup = (1 << (int)TreeItemType.PoutGroup),
    FuncBlock = (1 << (int)TreeItemType.FuncBlock),
    Event = (1 << (int)TreeItemType.Event),
    Parser = (1 << (int)TreeItemType.Parser),
    Pin = (1 << (int)TreeItemType.Pin),
    Pout = (1 << (int)TreeItemType.Pout),
    Deleted = (1 << (int)TreeItemType.Deleted),

    ObjectOrFuncBlock = (Object | FuncBlock),
    TreeItem = (Object | Group | FuncBlock | RootObject | PinGroup | PoutGroup),
    Variable = (Pin | Pout | Event | Parser),
    Archives = (1 << 12),
    VisibleObjects = (1 << 13),
    All = 0xFFFF
  }

  /// <summary>
  /// Типы элементов дерева
  /// </summary>
  public enum TreeItemType
  {
    /// <summary>
    /// Values are not in declaration order and 8 is unused, so TreeItemMask has no flag at bit 8.
    /// </summary>
    RootObject = 0,
    Object = 1,
    FuncBlock = 2,
    Group = 7,
    PinGroup = 3,
    PoutGroup = 4,
    Pin = 5,
    Pout = 6,
    Parser = 10,
    Event = 9,
    Deleted = 11,
  }
}

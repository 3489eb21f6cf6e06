/*
 * Identifies one pin of a project item by item id, index within the item, pin type and kind of
 * item pin. These four fields pack into one 64-bit number for binary config and unpack back again.
 */
using System;
using System.Xml.Serialization;
using SelbeLiaLib;

namespace SelbeLia.Hlp;

[Serializable]
public struct PinIDInItem
{
    [XmlAttribute]
    public int ItemID;
    [XmlAttribute]
    public int IndexInItem;
    [XmlAttribute]
    public PinTypes PinType;
    [XmlAttribute]
    public ItemPinType ItemPinType;
    
    public PinIDInItem(int itemID, int indexInItem, PinTypes pinType, ItemPinType itemPinType)
    {
        ItemID = itemID;
        IndexInItem = indexInItem;
        PinType = pinType;
        ItemPinType = itemPinType;
    }

    public PinIDInItem(Int64 uniqueId8)
    {
        // Unpacks the layout built by UniqueId: the low 32 bits are the item id, the next 16 the
        // index, the next 8 the pin type and the top 8 the item pin type. For 8589934597 (5 + 2 <<
        // 32), the item id is 5 and the index is 2.
        ItemID = (int)(uniqueId8 % 4294967296);
        IndexInItem = (int)((uniqueId8 >> 32) % 65536);
        PinType = (PinTypes)((uniqueId8 >> 48) % 256);
        ItemPinType = (ItemPinType)(uniqueId8 >> 56);
    }
    
    /// <summary>
    /// Only ItemID is checked, so Null (all fields default) and any id 0 with other fields set both
    /// count as null.
    /// </summary>
    public bool IsNull => ItemID == 0;

    public static PinIDInItem Null => new PinIDInItem();

    public Int64 UniqueId => ItemID + ((Int64) IndexInItem << 32) + ((Int64)PinType << 48) + ((Int64) ItemPinType << 56);
    
    public override string ToString()
    {
        return $"[ID={ItemID} Index={IndexInItem} {PinType} {ItemPinType}]";
    }

    public void WriteBinaryConfig(System.IO.BinaryWriter w)
    {
        w.Write(UniqueId);
    }
    
    public string ToString(IProjectHlp project)
    {
        if (project == null) return ToString();
        var item = project.SafeItemByID(ItemID);
        if (item == null) return ToString();
        return $"[ID={ItemID} Index={IndexInItem} {PinType} {ItemPinType} Name='{item.FullName}']";
    }
}

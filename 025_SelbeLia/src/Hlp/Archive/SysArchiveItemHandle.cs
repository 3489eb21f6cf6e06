using System;
using System.Globalization;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Archive
{
    /// <summary>
    /// Инфо о канале системного архива
    /// </summary>
    /// <remarks>
    /// <para>Системным архивом считается архив, каналы которого имеют Id внутреннего архива SelbeLia</para>
    /// <para>См. константы в <see cref="SelbeLia.GUI.Expressions.ExpressionConstants"/></para>
    /// </remarks>
    public class SysArchiveItemHandle : IArchiveItemHandle, IEquatable<SysArchiveItemHandle>
    {
        /// <summary>
        /// Базовый Id для комбинированных архивов
        /// </summary>
        /// <remarks>
        /// К нему прибавляется или вычитается Id встроенного архива. Для внутренних обращений
        /// см. <see cref="CombinedArchiveItem"/>
        /// </remarks>
        public const int BaseForCombinedArhiveId = 1000000000;

        public SysArchiveItemHandle(ITreeObjectHlp hostItem, string name, int itemID, Type valueType, long externalID = 0, int providerID = 0)
        {
            HostItem = hostItem;
            ArchiveName = name;
            ItemID = itemID;
            ValueType = valueType;
            ExternalId = externalID;
            ProviderID = providerID;
        }

        /// <summary>
        /// ID провайдера (<see cref="EsmsArchiveItemsProvider"/>), создавшего содержащий данный канал архив
        /// </summary>
        public int ProviderID { get; }

        /// <summary>
        /// Провайдер, создавший содержащий данный канал архив
        /// </summary>
        public object Provider { get; set; }

        /// <summary>
        /// Объект проекта, к которому привязан канал
        /// </summary>
        public ITreeObjectHlp HostItem { get; }

        /// <summary>
        /// Id канала во внутреннем архиве
        /// </summary>
        public int ItemID { get; }

        /// <summary>
        /// Without a host this is the item id alone. With a host but no external id it is
        /// "item.host", for example "5.12". With an external id it is "0.host.external", for
        /// example "0.12.7".
        /// </summary>
        public string UniqueID
        {
            get
            {
                if (HostItem == null) 
                    return ItemID.ToString(CultureInfo.InvariantCulture);
                if(ExternalId == 0)
                    return ItemID + "." + HostItem.ID;
                return "0." + HostItem.ID + "." + ExternalId;
            }
        }

        /// <summary>
        /// ID объекта + ID канала
        /// </summary>
        public string FullId
        {
            // Unlike UniqueID, this always includes the item id and the external id, for example
            // "5.12.0".
            get
            {
                if (HostItem == null)
                    return ItemID.ToString(CultureInfo.InvariantCulture);
                return ItemID + "." + HostItem.ID + "." + ExternalId;
            }
        }

        /// <summary>
        /// Тип значения пина. Нужен скорее для UI, так как тип значения всегда известен
        /// </summary>
        public Type ValueType { get; }

        /// <summary>
        /// Наименование канала во внутреннем архиве
        /// </summary>
        /// <remarks>
        /// Нужно для отображения в GUI
        /// </remarks>
        public string ArchiveName { get; }

        /// <summary>
        /// ID интервала для DGS-пинов
        /// </summary>
        public int IntervalId
        {
            // Returns 0 when the host is not an ITreePinHlp.
            get { return (HostItem as ITreePinHlp)?.IntervalId ?? 0; }
        }

        /// <summary>
        /// Внешний идентификатор, для которого существует пин в архиве
        /// </summary>
        public long ExternalId { get; }
        /// <summary>
        /// Id пина SimCycle для записи значения
        /// </summary>
        public const int ActionPinID = -1;

        /// <summary>
        /// Id пина для контроля состояния избыточности
        /// </summary>
        public const int RedundancyIncompleteSyncPinID = -2;

        public override string ToString()
        {
            return ArchiveName;
        }

        /// <summary>
        /// Equality compares the item id and the host by reference; ExternalId and ProviderID are
        /// not compared.
        /// </summary>
        public bool Equals(SysArchiveItemHandle other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.ItemID == ItemID && ReferenceEquals(other.HostItem, HostItem);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so derived types are never equal to this one.
            if (obj.GetType() != typeof (SysArchiveItemHandle)) return false;
            return Equals((SysArchiveItemHandle)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same fields as Equals, so handles that are equal produce the same hash.
                return (ItemID*397) ^ (HostItem != null ? HostItem.ID : 0);
            }
        }
    }
}

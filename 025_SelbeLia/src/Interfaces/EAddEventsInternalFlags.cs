using System;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Параметры AddEventsInternal.
    /// </summary>
    [Flags]
    public enum EAddEventsInternalFlags
    {
        /// <summary>
        /// Отсылаем события каналам и формируем событие {Запись изменилась}.
        /// </summary>
        SendToChannelsAndFireEvents = 0x00000001,

        /// <summary>
        /// Добавляем в архив, которому принадлежит сервер.
        /// </summary>
        AddToArchive = 0x00000002,

        /// <summary>
        /// Добавляемое событие уже существует в кэше.
        /// Этот флаг ставиться сервером. 
        /// Предполагается использовать в db_es_arcview.
        /// </summary>
        FindNearestEvent = 0x00000004,

        /// <summary>
        /// Разрешить добавления старых событий в базу.
        /// </summary>
        AllowOldAddToArchive = 0x00000008,

        /// <summary>
        /// Обновление данных о запсиях 
        /// в кэше и формирование события {Запись изменилась}.
        /// Применяется только при вычитке событий с клиента 
        /// из активного журнала событий.
        /// </summary>
        FireOnlyOnRecordsChange = 0x00000010,

        /// <summary>
        /// Делать квитирование неактуальных событий.
        /// </summary>
        AckInactualEvents = 0x00000020,

        /// <summary>
        /// Не добавлять в архив.
        /// Порядок флагов:
        /// 1. SendToChannels | FireEvents - аналог EAIF_SENDTOCHANNELS_AND_FIREEVENTS;
        /// 2. AddToArchive - аналог EAIF_ADDTOARCHIVE | EAIF_SENDTOCHANNELS_AND_FIREEVENTS;
        /// 3. AddToArchive | NotAddToArchive - аналог EAIF_ADDTOARCHIVE;
        /// </summary>
        NotAddToArchive = 0x00000040,

        /// <summary>
        /// Принудительно запускать события при добавлении.
        /// Без этого события не будут запускаться при добавлении
        /// т.к. добавляется с одного сервера.
        /// </summary>
        FireEvents = 0x00000080,

        /// <summary>
        /// Флаг используется только при получении событий от других серверов.
        /// Чтобы не циклить события, полученные от серверов.
        /// </summary>
        IgnoreSync = 0x00000100,

        /// <summary>
        /// Заменять содержимое записей в кеше на новые по EventUniqueId.
        /// </summary>
        Replace = 0x00000200
    }
}

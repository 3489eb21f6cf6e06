namespace SelbeLia.Interfaces
{
    // Индексы атрибутов события.
    public enum EEventAttribute
    {
        // Время активного состояния. Чтение. (FILETIME)
        eaActiveTime = 0,
        // Время подтверждения в формате UTC. Чтение, запись. (FILETIME)
        eaAckTime = 1,
        // Комментарий. Чтение, запись. (LPWSTR)
        eaComment = 2,
        // EventIDTimeStamp - временная метка. Чтение. (FILETIME)
        eaEventIDTimeStamp = 3,
        // EventIDIndex - индекс события. Чтение. (UINT)
        eaEventIDIndex = 4,
        // Идентификатор источника. Чтение. (UINT)
        eaSourceID = 5,
        // Идентификатор атрибута состояния объекта { OBJECT_STATE_ATTRIBUTE:: } Чтение. (UINT)
        eaEventIDObjectStateId = 6,
        // Состояния объекта. Чтение/запись. ([COMPLEX_UINT64])
        eaObjectState = 7,

        // Номер на единицу больше последнего используемого индекса атрибута.
        g_nEventAttributeCount = 8
    }
}

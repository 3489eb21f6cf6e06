namespace SelbeLia.Common
{
    /// <summary>
    /// Категории свойств объектов. Имена членов, совпадающие с вложенными перечислениями
    /// <see cref="PropID"/>, дают их тип через PropID.GetPropIDEnumTypeBy; номер категории
    /// хранится вместе со свойством, поэтому значения не меняются.
    /// </summary>
    public enum CatID
    {
        General = 0,
        Control = 1,
        Imitation = 2,
        Scans = 3,
        Mnemo = 4,
        Runtime = 5,
        Channels = 6,
        ChannelsSettings = 7,
        Scale = 8,
        Objects = 9,
        Computer = 10,
        Schedule = 11,
        Archives = 12,
        ActionLog = 13,
        ExtAccess = 14,
        ArchiveExport = 15,
        MaxID = 16,
        common = 17,
        Controller = 18,
        DATA_ARCHIVE = 19,
        DATA_ARCHIVE_CB = 20,
        DATA_ARCHIVE_PIN_SETTINGS = 21,
        ArchiveFile = 22,
        Events = 23,
        EventsObjectType = 24,
        ExtAddress = 25,
        FB = 26,
        MDB_CATID_RUNTIME = 27,
        Object = 28,
        ObjectTaskControl = 29,
        SelbeLia = 30,
        Server = 31,
        Settings = 32,
        System = 33,

        Archive = Archives,
        idCommonCategory = common,
        idDataArchiveCategory = DATA_ARCHIVE,
        idDataArchiveBlockingCategory = DATA_ARCHIVE_CB,
    }
}

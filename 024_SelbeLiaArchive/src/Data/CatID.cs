using System;

namespace SelbeLia.Archive.Data
{
    /// <summary>
    /// Категории свойств архива данных. Приводится к категории проекта (SelbeLia.Common.CatID),
    /// в которой хранятся свойства.
    /// </summary>
    public struct CatID
    {
        /// <summary>
        /// Системные настройки архива данных и прежнее место настроек параметра.
        /// </summary>
        public static readonly CatID DATA_ARCHIVE = new CatID(SelbeLia.Common.CatID.DATA_ARCHIVE);

        /// <summary>
        /// Настройки архивирования параметра; их же пишет страница свойств параметра (CatID.Archive).
        /// </summary>
        public static readonly CatID DATA_ARCHIVE_PIN_SETTINGS = new CatID(SelbeLia.Common.CatID.Archive);

        /// <summary>
        /// Ограничения компонентного (файлового) архива данных.
        /// </summary>
        public static readonly CatID DATA_ARCHIVE_CB = new CatID(SelbeLia.Common.CatID.DATA_ARCHIVE_CB);

        /// <summary>
        /// Ограничения компонентного архива, как их читает исполнение.
        /// </summary>
        public static readonly CatID MDB_CATID_RUNTIME = DATA_ARCHIVE_CB;

        /// <summary>
        /// Файл архива.
        /// </summary>
        public static readonly CatID ArchiveFile = new CatID(SelbeLia.Common.CatID.ArchiveFile);

        private readonly SelbeLia.Common.CatID _category;

        private CatID(SelbeLia.Common.CatID category)
        {
            _category = category;
        }

        public static implicit operator SelbeLia.Common.CatID(CatID catID)
        {
            return catID._category;
        }
    }

    /// <summary>
    /// Категория свойств объекта, в которой хранится выбранный для него архив данных.
    /// </summary>
    public static class CATID
    {
        public const SelbeLia.Common.CatID Default = Persistence.DataArchiveInheritables.DataArchivesCategory;
    }

    public static class PROPID
    {
        public static class Default
        {
            /// <summary>
            /// Идентификатор архива данных (провайдера) объекта.
            /// </summary>
            public const int ARC_PROVIDER = (int)SelbeLia.Common.PropID.Archives.ArchiveProviderId;
        }
    }
}

namespace SelbeLia.Archive.Data.Persistence
{
    public static class DataArchiveInheritables
    {
        /// <summary>
        /// Категория свойств архивов данных объекта (архив по умолчанию, типы архивов).
        /// </summary>
        public const SelbeLia.Common.CatID DataArchivesCategory = SelbeLia.Common.CatID.Archives;
    }

    /// <summary>
    /// Свойства архива данных в категории CatID.DATA_ARCHIVE.
    /// </summary>
    public enum DataArchiveProperties
    {
        SystemSettings = 1,
        ParamType = 2,
        DeadBand = 3,
    }

    /// <summary>
    /// Настройки архивирования параметра в категории CatID.DATA_ARCHIVE_PIN_SETTINGS, под номерами,
    /// под которыми их пишет страница свойств параметра.
    /// </summary>
    public enum DataArchiveValuePinSettings
    {
        DeadBand = (int)SelbeLia.Common.PropID.Archives.ArchiveDeadband,
        ParamType = (int)SelbeLia.Common.PropID.Archives.ArchiveTypeId,
        ValueByChangeModeEnabled = (int)SelbeLia.Common.PropID.Archives.ArchiveWriteByChange,
        PrevValueInPeriodEnabled = (int)SelbeLia.Common.PropID.Archives.ArchiveWritePrePeriodValue,
        ByTimeModeEnabled = (int)SelbeLia.Common.PropID.Archives.ArchiveWriteByTime,
        WritePeriod = (int)SelbeLia.Common.PropID.Archives.ArchivePeriodForceWrite,
    }

    /// <summary>
    /// Ограничения компонентного архива в категории CatID.DATA_ARCHIVE_CB: длительность (сутки) и
    /// объем (Мб).
    /// </summary>
    public enum DataArchiveCBProperties
    {
        MaxDuration = 3,
        MaxSize = 4,
    }

    public static class FilePropDescription
    {
        /// <summary>
        /// Минимальный объем свободного места на диске (Мб).
        /// </summary>
        public const int MinimumFreeSpace = 5;
    }
}

namespace SelbeLia.Archive.Data.Persistence
{
    /// <summary>
    /// Ограничения компонентного архива, как их читает исполнение (CatID.MDB_CATID_RUNTIME); те же
    /// свойства, что DataArchiveCBProperties.
    /// </summary>
    public enum EDataArcProp
    {
        dapMaxArchLenInTime = DataArchiveCBProperties.MaxDuration,
        dapMaxContentLength = DataArchiveCBProperties.MaxSize,
    }
}

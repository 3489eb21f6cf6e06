using System;


using System.Runtime.InteropServices;



namespace SelbeLiaLib

{
    /// <summary>
    /// Типы объектов SelbeLia
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EObjectType")]
    public enum EObjectType

    {

        /// <summary>
        /// Неопределенный тип объекта
        /// </summary>
        otUnknown,



        /// <summary>
        /// Входной параметр ФБ
        /// </summary>
        otFBPin,



        /// <summary>
        /// Выходной параметр ФБ
        /// </summary>
        otFBPout,



        /// <summary>
        /// Параметр-значение
        /// </summary>
        otValue,



        /// <summary>
        /// Параметр-команда
        /// </summary>
        otCommand,



        /// <summary>
        /// Парсер сообщений
        /// </summary>
        otParser,



        /// <summary>
        /// Сообщение
        /// </summary>
        otEvent,



        /// <summary>
        /// Корневой узел дерева системы
        /// </summary>
        otSystemRoot,



        /// <summary>
        /// Корневой узел дерева объектов
        /// </summary>
        otObjectRoot,



        /// <summary>
        /// Папка, общего назначения
        /// </summary>
        otFolder,



        /// <summary>
        /// Библиотечный функциональный блок
        /// </summary>
        otGenericFB,



        /// <summary>
        /// Вычислительный ФБ электронного архива
        /// </summary>
        otVisualFB,



        /// <summary>
        /// Компьютер пользователя
        /// </summary>
        otComputer,



        /// <summary>
        /// Объект ввода-вывода данных моделей OPC
        /// </summary>
        otOPC,



        /// <summary>
        /// Объект ввода-вывода данных посредством SQL-запросов
        /// </summary>
        otDBConnector,



        /// <summary>
        /// Ссылка на SQL-сервер (DataBase Procedures Object)
        /// </summary>
        otDBProc,



        /// <summary>
        /// Контроллерr
        /// </summary>
        otController,



        /// <summary>
        /// OPC-сервер ввода-вывода данных
        /// </summary>
        otExternalModule,



        /// <summary>
        /// Порт контроллера
        /// </summary>
        otPort,



        /// <summary>
        /// Повторитель интерфейса RS-485
        /// </summary>
        otRepeater,



        /// <summary>
        /// Драйвер контроллера (функциональный протокольный блок)
        /// </summary>
        otInternalModule,



        /// <summary>
        /// Объект чтения/записи OPC HDA
        /// </summary>
        otOPCHDA,



        /// <summary>
        /// Функциональный блок контроллерной части, ФБ совместного использования
        /// </summary>
        otResourceFB,



        /// <summary>
        /// Группа параметров
        /// </summary>
        otGroup,



        /// <summary>
        /// Группа входных параметров
        /// </summary>
        otPinGroup,



        /// <summary>
        /// Группа выходных параметров
        /// </summary>
        otPoutGroup,

    }



    /// <summary>
    /// Типы родительского объекта
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EParentType")]
    public enum EParentType

    {

        /// <summary>
        /// Прямой потомок папки
        /// </summary>
        ptDirect,



        /// <summary>
        /// Подключенный потомок папки
        /// </summary>
        ptInherated,



        /// <summary>
        /// Потомок ExternalEvent и его системных объектов
        /// </summary>
        ptTreeItem,



        /// <summary>
        /// Папка
        /// </summary>
        ptFolder,



        /// <summary>
        /// ФБ
        /// </summary>
        ptFB,



        /// <summary>
        /// Архив
        /// </summary>
        ptArchive,



        /// <summary>
        /// Цикл
        /// </summary>
        ptCycle,



        /// <summary>
        /// Компьютер
        /// </summary>
        ptComputer,



        /// <summary>
        /// Контроллер реального времени (на локальном ПК)
        /// </summary>
        ptRTController,



        /// <summary>
        /// Родитель задачи реального времени
        /// </summary>
        ptRTTaskHost,



        /// <summary>
        /// Контроллер
        /// </summary>
        ptController,



        /// <summary>
        /// В качестве родителя задействован "другой" объект (в некоторых случаях, ptDirect)
        /// </summary>
        ptInstanceObject,



        /// <summary>
        /// Явный потомок шаблона объекта
        /// </summary>
        ptTemplateObject,

    }



    /// <summary>
    /// Режимы перевода входных параметров в режим потребления данных.
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EPinDataMode")]
    public enum EPinDataMode

    {

        /// <summary>
        /// не является потребителем данных (устанавливается по-умолчанию).
        /// </summary>
        pdmNotRequired = 0x00,



        /// <summary>
        /// - является потребителем, данные по предкам этого параметра следует вычислять.
        /// </summary>
        pdmRequired = 0x01,



        /// <summary>
        /// - является потребителем (следует вычислять), вычисленные данные сохранять в переменной отладки.
        /// </summary>
        pdmDebug = 0x02,



        /// <summary>
        /// - является потребителем (следует вычислять), вычисленные данные заносить в пин соединения.
        /// </summary>
        pdmTemporary = 0x04,



        /// <summary>
        /// - является потребителем (следует вычислять), вычисленные данные сохранять в переменной отладки.
        /// </summary>
        pdmRequiredDebug = 0x03,



        /// <summary>
        /// - является потребителем (следует вычислять), вычисленные данные сохранять в переменной отладки
        /// и занести в пин соединения.
        /// </summary>
        pdmRequiredDebugTemporary = 0x07,



        /// <summary>
        /// - является потребителем (следует вычислять), вычисленные данные заносить в пин соединения.
        /// </summary>
        pdmRequiredTemporary = 0x05,



        /// <summary>
        /// - для параметров потребляющих ФБ - устанавливает режим "pdmRequired", для параметров-сторон пинов соединений - режим "pdmTemporary".
        /// </summary>
        pdmSetPriorityToParametor = 0x08,



        /// <summary>
        /// - для параметров потребляющих ФБ - устанавливает режим "pdmRequired", для параметров-сторон пинов соединений - режим "pdmTemporary".
        /// </summary>
        pdmRemovePriorityFromParametor = 0x10,



        /// <summary>
        /// - является потребителем только во время однократного вычисления (термин используется только в EPinDataMode).
        /// </summary>
        pdmRequiredOnce = 0x20,

    }

    /// <summary>
    /// Поддерживаемые действия потоков
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EPrepareRuntimeState")]
    public enum EPrepareRuntimeState

    {

        /// <summary>
        /// После создания
        /// </summary>
        prsInitRuntime,



        /// <summary>
        /// Перед преобразованием ФБ
        /// </summary>
        prsBeforePrepareFB,



        /// <summary>
        /// После преобразования ФБ и проверки связей
        /// </summary>
        prsAfterPrepareFB,



        /// <summary>
        /// После установки связей
        /// </summary>
        prsAfterSetConnections,



        /// <summary>
        /// После подготовки архивов
        /// </summary>
        prsAfterPrepareArchives,



        /// <summary>
        /// После подготовки документов
        /// </summary>
        prsAfterPrepareDocuments,



        /// <summary>
        /// Перед запуском
        /// </summary>
        prsBeforeStart,



        /// <summary>
        /// Запуск
        /// </summary>
        prsStartRuntime

    }



    /// <summary>
    /// Устанавливаемые приложению срезы функциональности
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EProgramFeature")]
    public enum EProgramFeature

    {

        /// <summary>
        /// Обычное функционирование
        /// </summary>
        pfNone,



        /// <summary>
        /// Внутренняя версия
        /// </summary>
        pfInternal,



        /// <summary>
        /// Защита по времени (публичная версия)
        /// </summary>
        pfTimeProtection,



        /// <summary>
        /// Защита аппаратным ключом
        /// </summary>
        pfKeyProtection,



        /// <summary>
        /// Демонстрационная версия
        /// </summary>
        pfDemoVersion,



        /// <summary>
        /// Подключения к сети
        /// </summary>
        pfEnableNetwork,



        /// <summary>
        /// Клиент архива
        /// </summary>
        pfNetClient,



        /// <summary>
        /// Система операторского интерфейса
        /// </summary>
        pfNetView,



        /// <summary>
        /// Система резервирования контроллеров
        /// </summary>
        pfUseRedundancy,



        /// <summary>
        /// Проводить метрологическое резервирование
        /// </summary>
        pfMetrology,



        /// <summary>
        /// Members without documentation still take part in the implicit numbering, so inserting or
        /// removing any member shifts every later value.
        /// </summary>
        pfPassport,



        pfASL,



        /// <summary>
        /// HDA
        /// </summary>
        pfOPCHDA,



        /// <summary>
        /// ПЛК
        /// </summary>
        pfPLC,



        /// <summary>
        /// Использовать ограничения на OPC-серверы
        /// </summary>
        pfRestrictToOpcCLSID,



        /// <summary>
        /// SPHERA
        /// </summary>
        pfSPHERA,



        /// <summary>
        /// Почтовый канал sif
        /// </summary>
        pfUseEmailChannel,



        /// <summary>
        /// smsreciver и т.п.
        /// </summary>
        pfUseSmsReceiverFb,



        pfUseLibraryTE,



        /// <summary>
        /// Абстрактный архив
        /// </summary>
        pfUseArchiveServer,



        /// <summary>
        /// Клиент архива
        /// </summary>
        pfUseArchiveClient,



        /// <summary>
        /// Драйвер MySQL
        /// </summary>
        pfUseMySQL,



        /// <summary>
        /// Драйвер MSSQL
        /// </summary>
        pfUseMSSQL,



        /// <summary>
        /// Драйвер Oracle
        /// </summary>
        pfUseOracle,



        /// <summary>
        /// Драйвер Sybase
        /// </summary>
        pfUseSybase,



        /// <summary>
        /// Драйвер InterBase
        /// </summary>
        pfUseInterbase,



        /// <summary>
        /// Тренды
        /// </summary>
        pfUseNewTrend,



        /// <summary>
        /// Экспорт данных из архива
        /// </summary>
        pfUseArchiveExport,



        /// <summary>
        /// Новые отчеты
        /// </summary>
        pfUseNewReport,



        /// <summary>
        /// Ventilation
        /// </summary>
        pfUseLibraryVentilation,



        /// <summary>
        /// Драйвер MasterLinkBase
        /// </summary>
        pfUseMasterLinkBase,



        /// <summary>
        /// Драйвер MasterLinkU
        /// </summary>
        pfUseMasterLinkU,



        /// <summary>
        /// PLC_I7188
        /// </summary>
        pfUsePLC_I7188,



        /// <summary>
        /// PLC_MFC
        /// </summary>
        pfUsePLC_MFC,



        /// <summary>
        /// PLC_LOM
        /// </summary>
        pfUsePLC_LOM,



        /// <summary>
        /// PLC_I8000
        /// </summary>
        pfUsePLC_I8000,



        /// <summary>
        /// PLC_WINCON
        /// </summary>
        pfUsePLC_WINCON,



        /// <summary>
        /// PLC_ADAM
        /// </summary>
        pfUsePLC_ADAM,



        /// <summary>
        /// PLC_ICOP
        /// </summary>
        pfUsePLC_ICOP,



        /// <summary>
        /// PLC_WIN32
        /// </summary>
        pfUsePLC_WIN32,



        /// <summary>
        /// PLC_TECON_P06
        /// </summary>
        pfUsePLC_TECON_P06,



        /// <summary>
        /// PLC_UC7408
        /// </summary>
        pfUsePLC_UC7408,



        /// <summary>
        /// PLC_PLC100
        /// </summary>
        pfUsePLC_PLC100,



        /// <summary>
        /// PLC_OPTION_OTHER_CONTROLLER
        /// </summary>
        pfUsePLC_OPTION_OTHER_CONTROLLER,



        /// <summary>
        /// PLC_OPTION_RESERV
        /// </summary>
        pfUsePLC_OPTION_RESERV,



        /// <summary>
        /// PLC_OPTION_ARCHIVE
        /// </summary>
        pfUsePLC_OPTION_ARCHIVE,



        /// <summary>
        /// PLC_OPTION_HOTRESTART
        /// </summary>
        pfUsePLC_OPTION_HOTRESTART,



        /// <summary>
        /// PLC_OPTION_MODEM
        /// </summary>
        pfUsePLC_OPTION_MODEM,



        /// <summary>
        /// PLC_OPTION_MODEM_INITCALL
        /// </summary>
        pfUsePLC_OPTION_MODEM_INITCALL,



        /// <summary>
        /// PLCDrv_MODBUS_SLAVE
        /// </summary>
        pfUsePLCDrv_MODBUS_SLAVE,



        /// <summary>
        /// PLCDrv_LOGIKA
        /// </summary>
        pfUsePLCDrv_LOGIKA,



        /// <summary>
        /// PLCDrv_PULSAR
        /// </summary>
        pfUsePLCDrv_PULSAR,



        /// <summary>
        /// PLCDrv_MERCURY
        /// </summary>
        pfUsePLCDrv_MERCURY,



        /// <summary>
        /// PLCDrv_DANFOSS
        /// </summary>
        pfUsePLCDrv_DANFOSS,



        /// <summary>
        /// PLCDrv_MASTER
        /// </summary>
        pfUsePLCDrv_MASTER,



        /// <summary>
        /// Драйвер сервера связи "Smart LINK"
        /// </summary>
        pfUsePLCDrv_SMART_LINK,



        /// <summary>
        /// PLCDrv_PROXY_COM
        /// </summary>
        pfUsePLCDrv_PROXY_COM,



        /// <summary>
        /// Драйвер контроллера MITSUBISHI
        /// </summary>
        pfUsePLCDrv_MITSUBISHI,



        /// <summary>
        /// The numeric value of each member is its position in the list; reordering changes values
        /// shared through the COM type identifier.
        /// </summary>
        pfUseMSRT_ASCUE_E,



        /// <summary>
        /// The last letter of this identifier is not a Latin T; it must be typed exactly as it
        /// stands to reference this member.
        /// </summary>
        pfUseMSRT_ASCUE_Т,



        /// <summary>
        /// Ограниченная рантайм-версия
        /// </summary>
        pfRTLimitedVersion,



        /// <summary>
        /// Драйвер контроллера OPTION_SMS
        /// </summary>
        pfUsePLC_OPTION_SMS,



        pfUseLibraryElectricity,



        pfUseMasterLink1,



        /// <summary>
        /// Драйвер контроллера PLC-DIGI
        /// </summary>
        pfUsePLC_PLCDIGI,



        /// <summary>
        /// Драйвер контроллера PLC-TUNE
        /// </summary>
        pfUsePLC_PLCTUNE,



        /// <summary>
        /// pfLast is an alias of the final real member and must be moved whenever a member is
        /// appended after it.
        /// </summary>
        pfLast = pfUsePLC_PLCTUNE

    }



    /// <summary>
    /// Поставщики БД, возможные для указания в контейнере индикаторов при работе с SQL-объектами
    /// (элемент TDBConnector и TDBProcedures).
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EProviderType")]
    public enum EProviderType

    {

        /// <summary>
        /// провайдер MS SQL Server
        /// </summary>
        ptMSSQL,



        /// <summary>
        /// провайдер Oracle
        /// </summary>
        ptOracle,



        /// <summary>
        /// провайдер Sybase
        /// </summary>
        ptSybase,



        /// <summary>
        /// провайдер InterBase
        /// </summary>
        ptInterBase,



        /// <summary>
        /// провайдер MySQL
        /// </summary>
        ptMySQL,



        /// <summary>
        /// провайдер Firebird
        /// </summary>
        ptFirebird

    }

}

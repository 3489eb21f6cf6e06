/*
 * Defines the property identifiers used when properties are registered, as one enum per category
 * nested in PropID. Every member has an explicit number counted from 0, so adding or reordering
 * members does not shift the others, while changing a number changes the ID. GetPropIDEnumTypeBy
 * maps a CatID category to the enum whose name matches it, so the enum names here are lookup keys
 * as well as type names. Most members carry Russian MyDisplayName texts, some carry
 * Inheritance.Comparison attributes that hide them or attach a display converter, and each enum
 * names LocalizedEnumConverter over itself. SettingsID holds a plain constant for a category that
 * has no enum here.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Inheritance;

namespace SelbeLia.Common
{
    /// <summary>
    /// PropID is not partial and holds only nested enums, so the 17 enums below are the only types
    /// GetPropIDEnumTypeBy can return; any category without a same-named enum here yields null.
    /// </summary>
    public class PropID
    {
    #region General const

        /// <summary>
        /// Looks up the nested enum by the CatID value's name, for example a category named Scans
        /// gives "SelbeLia.Common.PropID+Scans". It returns null when no nested type has that
        /// name, so category names must match the enum names here.
        /// </summary>
        public static Type GetPropIDEnumTypeBy(CatID category)
        {
            // The category becomes text through its ToString and follows the "+" that the runtime
            // uses to separate nested type names. Without an assembly name, Type.GetType searches
            // the executing assembly, which holds PropID. The match is case-sensitive: a category
            // named Scans finds PropID.Scans, while Settings gives null because SettingsID is not
            // nested in PropID.
            return Type.GetType(typeof(PropID).FullName + "+" + category);
        }

        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Control>))]
        public enum Control
        {
            /// <summary>
            /// By their display names, 0 and 1 are the lower and upper warning limits, 2 and 3 the
            /// lower and upper alarm limits, 4 the highest rate of change and 5 the deadband; in
            /// each limit pair the lower bound has the even number.
            /// </summary>
            [MyDisplayName("Нижняя предупредительная граница")] MinWarning = 0,
            [MyDisplayName("Верхняя предупредительная граница")] MaxWarning = 1,
            [MyDisplayName("Нижняя аварийная граница")] MinError = 2,
            [MyDisplayName("Верхняя аварийная граница")] MaxError = 3,
            [MyDisplayName("Максимальная скорость изменения")] MaxSpeed = 4,
            [MyDisplayName("Мертвая зона")] ControlDeadband = 5
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Imitation>))]
        public enum Imitation
        {
            /// <summary>
            /// Only Rule, Min and Max (0 to 2) carry display names; SinPeriod through IntType (3 to
            /// 8) have none.
            /// </summary>
            [MyDisplayName("Закон")] Rule = 0,
            [MyDisplayName("Минимум")] Min = 1,
            [MyDisplayName("Максимум")] Max = 2,
            SinPeriod = 3,
            SawPeriod = 4,
            DiscrPeriod = 5,
            IntPeriod = 6,
            DiscrType = 7,
            IntType = 8,
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Scans>))]
        public enum Scans
        {
            /// <summary>
            /// Numbers run without gaps from 0 to 46, so the next free one is 47. InPercent (2) and
            /// DeadbandPerc (5) carry the same display text, so that text alone does not tell them
            /// apart.
            /// </summary>
            [MyDisplayName("Периодический")] ByTime = 0,
            [MyDisplayName("По изменению входов")] ByChange = 1,
            [MyDisplayName("Мертвая зона в процентах")] InPercent = 2,
            /// <summary>
            /// This period is in time, unlike Interleaving at 8, whose display name counts the
            /// period in cycles.
            /// </summary>
            [MyDisplayName("Период")] Period = 3,
            [MyDisplayName("Мертвая зона")] Deadband = 4,
            [MyDisplayName("Мертвая зона в процентах")] DeadbandPerc = 5,
            WriteLog = 6,
            HasCycle = 7,
            [MyDisplayName("Период в тактах")] Interleaving = 8,
            MinPeriod = 9,
            Balance = 10,
            OpcScan = 11,
            OpcPeriod = 12,
            OpcDeadband = 13,
            /// <summary>
            /// By its display name, the object stays enabled even when nothing consumes it.
            /// </summary>
            [MyDisplayName("Включен при отсутствии потребителей")]
            AlwaysEnable = 14,
            CompPeriod = 15,
            OpcPeriodFull = 16,
            /// <summary>
            /// Restore on restart is set here; SaveRestartPeriod, RestartLoadPeriod and
            /// UseRestartLoadPeriod at 21 to 23 carry no display names.
            /// </summary>
            [MyDisplayName("Восстановление при рестарте")]
            SaveRestart = 17,
            OpcFullScanTimeout = 18,
            OpcFullScanSync=19,
            OpcWriteByTime = 20,
            SaveRestartPeriod = 21,
            RestartLoadPeriod = 22,
            UseRestartLoadPeriod = 23,
            UseOpcFullScan = 24,
            OpcFullScanCondition = 25,
            /// <summary>
            /// Scanning by condition; ScanConditionEdge at 37 has no display name.
            /// </summary>
            [MyDisplayName("Опрос по условию")]
            ScanCondition = 26,
            [MyDisplayName("Продолжительность импульса")]
            ImpulsDuration = 27,
            /// <summary>
            /// Turns off passing feedback data back; DisableTransferBackwardDataDuration at 29
            /// holds how long the feedback stays blocked.
            /// </summary>
            [MyDisplayName("Не передавать данные обратной связи")]
            DisableTransferBackwardData = 28,
            [MyDisplayName("Блокировка обратной связи (сек)")]
            DisableTransferBackwardDataDuration = 29,
            SetOPCCurrentTimeStamp = 30,
            OpcReconnectCondition = 31,
            [MyDisplayName("Приоритетный параметр")]
            PriorityParam = 32,
            ControllingParam = 33,
            /// <summary>
            /// The display name states the allowed task priority range as 0 to 255, which fits in
            /// one byte.
            /// </summary>
            [MyDisplayName("Приоритет задачи (0 - 255)")]
            Priority = 34,
            OpcTimeValueUTC = 35,
            OpcNotReadProps = 36,
            ScanConditionEdge = 37,
            [MyDisplayName("Обработка")]
            ScanAggregateValueType = 38,
            [MyDisplayName("Экземпляр")]
            ScanAggregateObjectStateId = 39,
            RTSetFBPoutQualityFromPins = 40,
            RTWorkThreadCount = 41,
            RTObjectCycleTimeout = 42,
            SetNetValidityOnDisconnect = 43,
            RTSeparateWorkThreads = 44,
            RTCommandStateInButton=45,
            ScanInSlave = 46
    }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Mnemo>))]
        public enum Mnemo
        {
            /// <summary>
            /// None of the 30 members, numbered 0 to 29, carries a display name.
            /// </summary>
            ShowSplash = 0,
            VVGraphOnly = 1,
            FileName = 2,
            PopupTitle = 3,
            MainToolbar = 4,
            CallToolbar = 5,
            ShowObjectTree = 6,
            ShowSystemTree = 7,
            HideUnusedPages = 8,
            LoadAllMnemo = 9,
            LoadOptimizedMnemo = 10,
            ShowStatusBar = 11,
            ArchiveBlockSize = 12,
            KeepInMemoryOnClose = 13,
            OpenDocumentsAsWindow = 14,
            CloseHiddenOnOpenWindow = 15,
            NavigateCreatedJournals = 16,
            TooltipSizeScale = 17,
            TooltipTimeScale = 18,
            RTLocaleId = 19,
            RestrictRTKeysList = 20,
            RestrictRTKeysEnable = 21,
            RTActionsLimit = 22,
            ProjectAuthorContacts = 23,
            RestrictRTDuration = 24,
            RestrictRTStopTime = 25,
            StandardWinButtons = 26,
            SaveMnemoRTState = 27,
            LoadAllMnemoNet=28,
            NotShowCrosses=29

        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Runtime>))]
        public enum Runtime
        {
            /// <summary>
            /// Three members, 0 to 2, none with a display name.
            /// </summary>
            Override = 0,
            Save = 1,
            ErrorLogCount = 2
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Archives>))]
        public enum Archives
        {
            /// <summary>
            /// From 1 to 14 the members come in pairs for each archive kind: the odd number is the
            /// time setting and the next even number is the size, for example TrendTime 7 and
            /// TrendSize 8. No member takes 15 to 20, and MaxSize at 22 stands apart from
            /// OldMaxSize at 0.
            /// </summary>
            OldMaxSize = 0,
            DataTime = 1,
            DataSize = 2,
            AlarmsTime = 3,
            AlarmSize = 4,
            MnemoTime = 5,
            MnemoSize = 6,
            TrendTime = 7,
            TrendSize = 8,
            ReportTime = 9,
            ReportSize = 10,
            JournalTime = 11,
            JournalSize = 12,
            SysDataTime = 13,
            SysDataSize = 14,
            FreeSpaceReservedMb = 21,
            MaxSize = 22,
            ArchiveUseControlDeadband = 23,
            /// <summary>
            /// Display name: archived types; the name marks it as a mask of object types.
            /// </summary>
            [MyDisplayName("Архивируемые типы")]
            ArchiveObjectTypesMask = 24,
            [MyDisplayName("Место хранения")]
            ArchiveProviderId = 25,
            _OldArchiveWriteMode = 26,//no more used
            ArchiveDeadband = 27,
            [MyDisplayName("Шаблон")]
            ArchiveTypeId = 28,
            /// <summary>
            /// By its display name, this is the ID in the system tree of the DB connector that
            /// stores this object's message archive, as opposed to ArchiveProviderId at 25 for the
            /// storage place.
            /// </summary>
            [MyDisplayName("ID в дереве системы БД коннектора, используемого для хранения архива сообщений этого объекта")]
            EventArchiveProviderId = 29,
            EventsSpreadOnOtherComputers = 30,
            [MyDisplayName("ID архива контроллера, в который записывать архив элементов")]
            ControllerArchiveId = 31,
            /// <summary>
            /// Members 32 to 35 set how values are written: on change, with step modelling,
            /// periodically, and with the period for that write.
            /// </summary>
            [MyDisplayName("По изменению")]
            ArchiveWriteByChange = 32,
            [MyDisplayName("Моделирование ступеньки")]
            ArchiveWritePrePeriodValue = 33,
            [MyDisplayName("Периодически")]
            ArchiveWriteByTime = 34,
            [MyDisplayName("Период")]
            ArchivePeriodForceWrite = 35,
            [MyDisplayName("Закрывать загруженные при старте сообщения")]
            CloseActiveEvents = 36,
            /// <summary>
            /// This member shares its display text with CloseActiveEvents at 36.
            /// </summary>
            [MyDisplayName("Закрывать загруженные при старте сообщения")]
            PeriodicUpdateEvents = 37,
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Channels>))]
        public enum Channels
        {
            /// <summary>
            /// ChannelsSettings repeats these seven members with the same numbers and display
            /// texts, so casting a value from one enum to the other keeps the same member name.
            /// </summary>
            [MyDisplayName("Окно сообщений")] Popup = 0,
            [MyDisplayName("Строка статуса")] Status = 1,
            [MyDisplayName("Журнал")] Journal = 2,
            [MyDisplayName("Принтер")] Printer = 3,
            [MyDisplayName("Архив")] Archive = 4,
            [MyDisplayName("e-mail")] EMail = 5,
            [MyDisplayName("SMS сообщение")] SMS = 6
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.ChannelsSettings>))]
        public enum ChannelsSettings
        {
            /// <summary>
            /// Member n here must keep the same name as member n in Channels for a cast between the
            /// two to match.
            /// </summary>
            [MyDisplayName("Окно сообщений")] Popup = 0,
            [MyDisplayName("Строка статуса")] Status = 1,
            [MyDisplayName("Журнал")] Journal = 2,
            [MyDisplayName("Принтер")] Printer = 3,
            [MyDisplayName("Архив")] Archive = 4,
            [MyDisplayName("e-mail")] EMail = 5,
            [MyDisplayName("SMS сообщение")] SMS = 6
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Scale>))]
        public enum Scale
        {
            /// <summary>
            /// Interval (1) and DiscrInterval (2) share the display text for a range of change.
            /// Members 3 to 6 are shown as event category, priority, channels and whether
            /// acknowledgment is required, and 7 and 8 have no display names.
            /// </summary>
            [MyDisplayName("Состояния")] Units = 0,
            [MyDisplayName("Диапазон изменения")] Interval = 1,
            [MyDisplayName("Диапазон изменения")] DiscrInterval = 2,
            [MyDisplayName("Категория")] EventCategory = 3,
            [MyDisplayName("Приоритет")] EventSeverity = 4,
            [MyDisplayName("Каналы")] EventChannels = 5,
            [MyDisplayName("Необходимость квитирования")] EventAckRequired = 6,
            EventSoundFile = 7,
            EventMergeSoundCategory = 8
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Objects>))]
        public enum Objects
        {
            /// <summary>
            /// Parser and PermissionsObject at 4 are the only Objects members hidden from
            /// comparisons; numbers run from 0 to 31 without gaps.
            /// </summary>
            [Inheritance.Comparison(Visible = false)]
            Parser = 0,
            ChannelMask = 1,
            OpcIgnoreBadValue = 2,
            Passport = 3,
            [Inheritance.Comparison(Visible = false)]
            PermissionsObject = 4,
            HotKey = 5,
            MetrologySettings = 6,
            [MyDisplayName("Настройки модемов")]
            ModemsSettings = 7,
            [MyDisplayName("Настройки проектов")]
            ProjectSettings = 8,
            [MyDisplayName("Настройки диагностики ОРС")]
            OPCDiagnosticsConfig = 9,
            [MyDisplayName("Настройки подключения к базе данных")]
            DBConnectorSettings = 10,
            [MyDisplayName("Настройки архивирования данных проекта")]
            DataArchiveSystemSettings = 11,
            [MyDisplayName("Настройки архивирования сообщений проекта")]
            EventArchiveSystemSettings = 12,
            [MyDisplayName("Настройки горячего рестарта (какие элемента куда сохраняем)")]
            HotRestartSettings = 13,
            [MyDisplayName("Настройки окон старт")]
            StartupWindowsSettings = 14,
            [MyDisplayName("Настройки отчета об ошибках")]
            ErrorReportSettings = 15,
            [MyDisplayName("Настройки экспорта проекта")]
            ProjectExportSettings = 16,
            [MyDisplayName("Настройки импорта проекта")]
            ProjectImportSettings = 17,
            [MyDisplayName("Настройки глобальных фильтров сообщений")]
            JournalFiltersSettings = 18,
            /// <summary>
            /// A hot key combination kept as a string, separate from HotKey at 5.
            /// </summary>
            [MyDisplayName("Комбинация горячих клавиш (строка)")]
            HotKeySequance = 19,
            [MyDisplayName("Назначение горячих клавиш на действия ФБ")]
            RightAssignmentsSettings = 20,
            [MyDisplayName("Информация о последнем сохранении проекта")]
            ProjectSaveInfo = 21,
            [MyDisplayName("Настройки безопасности системы")]
            SystemSecuritySettings = 22,
            [MyDisplayName("Настройки безопасности компьютера")]
            CompSecuritySettings = 23,
            [MyDisplayName("Настройки назначения горячих клавиш на действия комманд и событий")]
            AssignmentSettings = 24,
            [MyDisplayName("Должности")]
            Posts = 25,
            [MyDisplayName("Операторы")]
            Users = 26,
            [MyDisplayName("Смены")]
            Worktimes = 27,
            [MyDisplayName("Настройки безопасности: общее")]
            CommonSecuritySettings = 28,
            [MyDisplayName("Настройки безопасности: по должностям")]
            PostsSecuritySettings = 29,
            [MyDisplayName("Настройки типизации в системе")]
            OcSystemSettings = 30,
            [MyDisplayName("Настройки ST в системе")]
            StSystemSettings = 31,
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Computer>))]
        public enum Computer
        {
            /// <summary>
            /// ID and ControllerID are shown in comparisons through ConvertItemIdToName; their
            /// display names call them the unique identifiers of the computer and of the
            /// controller.
            /// </summary>
            [MyDisplayName("Уникальный идентификатор компьютера")]
            [Inheritance.Comparison(ConverterToDisplayValue = typeof(ConvertItemIdToName))]
            ID = 0,
            [MyDisplayName("Уникальный идентификатор контроллера")]
            [Inheritance.Comparison(ConverterToDisplayValue = typeof(ConvertItemIdToName))]
            ControllerID = 1,
            [MyDisplayName("Окно по умолчанию")]
            DefaultDocumentKey = 2,
            EnableCompReserve = 3,
            StartupObjectID = 4,
            ConnectionSettings = 5,
        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.MaxID>))]
        public enum MaxID { MaxAlarmCatID = 0, MaxJournalID = 1, MaxWorktimeID = 2, MaxMnemoID = 3 }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.General>))]
        public enum General
        {
            /// <summary>
            /// Numbers run from 0 to 50 without gaps; Comparison with Visible false hides 25 to 34,
            /// 38 to 41, 43 to 45, 49 and 50 from comparisons.
            /// </summary>
            [MyDisplayName("Комментарий")]
            Comment = 0,
            /// <summary>
            /// Placing Comparison twice compiles only because that attribute allows multiple use:
            /// one instance sets Visible false for the FbSubItem context, and the other sets
            /// Visible true with ConvertVarTypeToDisplayValueOfPinValueType and no context.
            /// </summary>
            [MyDisplayName("Тип")]
            [Inheritance.Comparison(Visible = false, Context = ComparisonContext.FbSubItem)]
            [Inheritance.Comparison(Visible = true, ConverterToDisplayValue = typeof(ConvertVarTypeToDisplayValueOfPinValueType))]
            Type = 1,
            PoutID = 2,
            [MyDisplayName("Имитация")]
            Imitation = 3,
            /// <summary>
            /// RedefConst and Const at 5 share the display text for a constant.
            /// </summary>
            [MyDisplayName("Константа")]
            RedefConst = 4,
            [MyDisplayName("Константа")]
            Const = 5,
            [MyDisplayName("Выполнять архивирование")]
            WriteArchive = 6,
            StartupMnemoWindow = 7,
            [MyDisplayName("Значение до опроса")]
            PreValue = 8,
            [MyDisplayName("Использовать значение до опроса")]
            UsePreValue = 9,
            [MyDisplayName("Запрет наследования типа")]
            DisableInhType = 10,
            AccurClass = 11,
            CalibrMethod = 12,
            [MyDisplayName("Отображать в дереве и схеме")]
            LogicTreeVisible = 13,
            UseDefaultName = 14,
            ArchiveInterpolation = 15,
            [MyDisplayName("Внешний идентификатор объекта")]
            ExternalID = 16,
            [MyDisplayName("Название действия")]
            RedefinedPermissionComment = 17,
            [MyDisplayName("Разрешение на просмотр в тренде")]
            ShowInTrend = 18,
            KKSValue = 19,
            KKSFormatObject = 20,
            EventMessagePrefix = 21,
            [MyDisplayName("Наследовать отметку для результата расчета")]
            TimeParamIndex = 22,
            SetExtAccess = 23,
            [MyDisplayName("Описание параметра (может читаться из OPC)")]
            Description = 24,
            [MyDisplayName("Типизированный объект")]
            [Inheritance.Comparison(Visible = false)]
            IsTemplateObject = 25,
            [MyDisplayName("ID типизированного объекта, на основе которого создан данный экземпляр")]
            [Inheritance.Comparison(Visible = false)]
            TemplateObjectID = 26,
            [MyDisplayName("Системная информация типизированного объекта")]
            [Inheritance.Comparison(Visible = false)]
            TemplateObjectSystemInfo = 27,
            [MyDisplayName("Скрывать внутреннюю структуру")]
            [Inheritance.Comparison(Visible = false)]
            HideInstanceContent = 28,
            [MyDisplayName("Скрывать внутреннюю структуру экземпляров")]
            [Inheritance.Comparison(Visible = false)]
            HideInstanceContentDefault = 29,
            [MyDisplayName("Скрывать содержимое")]
            [Inheritance.Comparison(Visible = false)]
            HideObjectContent = 30,
            [MyDisplayName("Скрывать содержимое при помещении в библиотеку")]
            [Inheritance.Comparison(Visible = false)]
            HideObjectContentInLibrary = 31,
            [MyDisplayName("Пароль для сокрытия содержимого")]
            [Inheritance.Comparison(Visible = false)]
            HideObjectContentPassword=32,
            /// <summary>
            /// This member shares its display text with TemplateObjectID at 26.
            /// </summary>
            [MyDisplayName("ID типизированного объекта, на основе которого создан данный экземпляр")]
            [Inheritance.Comparison(Visible = false)]
            TemplateObjectRelativeId = 33,
            [MyDisplayName("Список ключей, в которых может работать скрытый объект")]
            [Inheritance.Comparison(Visible = false)]
            HideObjectContentRTKeys = 34,
            [MyDisplayName("Разрешение на просмотр в интернет-клиенте")]
            ShowInInternetClient = 35,
            [MyDisplayName("Разрешение на просмотр в журнале")]
            ShowInJournal = 36,
            [MyDisplayName("Разрешение на просмотр в окне")]
            ShowInWindow = 37,
            [MyDisplayName("Использовать службу внешних связей")]
            [Inheritance.Comparison(Visible = false)]
            UseExternalLinksService = 38,
            [MyDisplayName("Настройки службы внешних связей")]
            [Inheritance.Comparison(Visible = false)]
            ExternalLinksServiceSettings = 39,
            [MyDisplayName("Настройки службы вызываемых объектов")]
            [Inheritance.Comparison(Visible = false)]
            ObjectCallSystemSettings = 40,
            [MyDisplayName("Настройки вызываемого объекта")]
            [Inheritance.Comparison(Visible = false)]
            ObjectCallSettings = 41,
            [MyDisplayName("Настройки хранения параметра в базе данных")]
            StorePinInDbSettings=42,
            [MyDisplayName("Настройки службы шаблонов и экземпляров")]
            [Inheritance.Comparison(Visible = false)]
            TemplateObjectsSettings = 43,
            [MyDisplayName("Применить фильтрацию")]
            [Inheritance.Comparison(Visible = false)]
            TemplateObjectsApplyFilter = 44,
            [MyDisplayName("Библиотеки C#")]
            [Inheritance.Comparison(Visible = false)]
            CSharpLibrarySettings = 45,
            ShowInOPCUA = 46,
            AllowWriteInOPCUA = 47,
            ExcludeNameFromFullname=48,

            /// <summary>
            /// SecId and ConstId have no display names and are hidden from comparisons.
            /// </summary>
            [Inheritance.Comparison(Visible = false)]
            SecId=49,

            [Inheritance.Comparison(Visible = false)]
            ConstId=50

        }
        //ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.Schedule>))]
        public enum Schedule 
        { 
            /// <summary>
            /// ScheduleObject is hidden from comparisons; UseSystemActions is shown as using the
            /// computer's documents.
            /// </summary>
            [Inheritance.Comparison(Visible=false)]
            ScheduleObject=0,
            [MyDisplayName("Использовать документы компьютера")]
            UseSystemActions=1
        }

        [TypeConverter(typeof(LocalizedEnumConverter<PropID.ActionLog>))]
        public enum ActionLog
        {
            /// <summary>
            /// Two members, 0 and 1, neither with a display name.
            /// </summary>
            OverrideActions = 0,
            SaveActions=1
        }

	    // расширение описателя_ID при регистрации свойств
        [TypeConverter(typeof(LocalizedEnumConverter<PropID.ExtAccess>))]
        public enum ExtAccess
        {
            /// <summary>
            /// Both display names concern Modbus: the address used when it is set explicitly, and a
            /// ban on writing through Modbus.
            /// </summary>
            [MyDisplayName("Адрес Modbus (в случае, если задан явно)")] ExtAccessMBAddress = 0,
            [MyDisplayName("Запрет записи через Modbus")] ExtAccessDisableWrite = 1
        }

        [TypeConverter(typeof(LocalizedEnumConverter<PropID.ArchiveExport>))]
        public enum ArchiveExport { 

            [MyDisplayName("Настройки экспорта данных")] DataExport = 0, //ID конфигурации расширения экспорта для данных
            [MyDisplayName("Настройки экспорта сообщений")] AlarmExport = 1, //ID конфигурации расширения экспорта для сообщений
            [MyDisplayName("Уникальный идентификатор БД-коннектора ")] ArchiveExportConnectorID = 2,//ID БД коннектора для осуществления экспорта
            [MyDisplayName("Имя в БД")] DbName = 3,//Префикс для создания конфигурации в БД или же имя конфигурации связанной с экземпляром объекта в БД (если не совпадает с именем внутри системы)
            /// <summary>
            /// The only ArchiveExport member without a display name.
            /// </summary>
            ArchiveExportUseRussianNames = 4
        }
    #endregion
    }

    /// <summary>
    /// Идентификаторы свойств категории CatID.Settings (номер не задан в дереве: взят первый свободный).
    /// </summary>
    public static class SettingsID
    {
        /// <summary>
        /// Because this is an int constant rather than an enum nested in PropID,
        /// GetPropIDEnumTypeBy finds no type for it, and callers use this value directly.
        /// </summary>
        public const int AS_DBBlocks = 0;
    }
}

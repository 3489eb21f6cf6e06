namespace AlvaVio.Framework.SelbeLia.Common
{
    /// <summary>
    /// Константы составных частей проекта SelbeLia
    /// </summary>
    public class SelbeLiaRefNames
    {
        /// <summary>
        /// Задача
        /// </summary>
        public const string MainTask = "MainTask";
        #region Общие

        /// <summary>
        /// Константы составных частей контроллера
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// Nested classes hold the names of child parts inside the part their class is named
            /// after. A name is unique only among siblings, not across the whole project.
            /// </summary>
            public const string PortGroup = "Port";
        }

        /// <summary>
        /// Системные настройки
        /// </summary>
        public const string SettingsItem = "Settings";

        /// <summary>
        /// Протоколы
        /// </summary>
        public const string ProtocolsItem = "Protocols";

        /// <summary>
        /// Порты ввода-вывода
        /// </summary>
        public const string PortsItem = "IOPorts";

        /// <summary>
        /// Модули ввода-вывода
        /// </summary>
        public const string ModulesItem = "IOModules";

        /// <summary>
        /// Настройки каналов
        /// </summary>
        public const string ChannelsSettings = "ChannelsSettings";

        /// <summary>
        /// Корневые папки
        /// </summary>
        public const string SystemRoot = "SystemRoot";
        /// <summary>
        /// These root folder names are compared as plain strings. Several values repeat elsewhere
        /// in this class, such as "Settings" and "Functions", so the constant name carries the
        /// meaning, not the value.
        /// </summary>
        public const string ObjectRoot = "ObjectRoot";
        public const string LibraryRoot = "LibraryRoot";
        public const string ProjectLibrary = "ProjectLibrary";
        public const string MainLibrary = "MainLibrary";
        public const string HMILibrary = "HMI";
        public const string ObjectResources = "Resources";
        public const string ObjectPrograms = "Programs";
        public const string ObjectFunctionBlocks = "FunctionBlocks";
        public const string ObjectFunctions = "Functions";
        /// <summary>
        /// This has the same value as SettingsItem and Library.Settings. Code that tells these
        /// apart must use the parent item, not the name alone.
        /// </summary>
        public const string ObjectSettings = "Settings";
        public const string Tasks = "Tasks";

        /// <summary>
        /// These reference slots link an item to its controller, archives or task by fixed name.
        /// Renaming one breaks lookups of projects stored with the old name.
        /// </summary>
        public const string ControllerRef = "ControllerRef";
        public const string DataArchiveRef = "DataArchiveRef";
        public const string EventsArchiveRef = "EventsArchiveRef";
        public const string TaskRef = "TaskRef";

        /// <summary>
        /// Алармы системы
        /// </summary>
        public const string Alarms = "Alarms";

        /// <summary>
        /// Корневая папка для архивов
        /// </summary>
        public const string Archives = "Archives";

        /// <summary>
        /// HMI источники данных 
        /// </summary>
        public const string HMIDataSources = "HMIDataSources";

        /// <summary>
        /// Группа всех HMI тегов проекта
        /// </summary>
        public const string GroupHMI = "GroupHMI";

        /// <summary>
        /// Группа безопасности проекта/контроллера
        /// </summary>
        public const string SecurityRoot = "SecurityRoot";
        #endregion

        #region Системные классы проекта SelbeLia - перечисления общих элементов

        /// <summary>
        /// Константы составных частей налаженных каналов
        /// </summary>
        public class Channel
        {
            /// <summary>
            /// These channel part names are fixed identifiers. Input and Output are a pair,
            /// Reference matches ChannelType.Reference, and Reset is a separate part.
            /// </summary>
            public const string Input = "Input";
            public const string Output = "Output";
            public const string Reference = "Reference";
            public const string Reset = "Reset";
        }

        /// <summary>
        /// Константы составных частей Тегов
        /// </summary>
        public class Tag
        {
            /// <summary>
            /// A tag exposes both an incoming value and a current value under these names, so the
            /// two must stay distinct.
            /// </summary>
            public const string InValue = "InValue";
            public const string Value = "Value";
        }

        /// <summary>
        /// Константы составных частей модулей ввода-вывода
        /// </summary>
        public class IOModule
        {
            /// <summary>
            /// These are the standard part names of an IO module for the fault flag, write,
            /// connection and execution.
            /// </summary>
            public const string Fault = "Fault";
            public const string Write = "Write";
            public const string Connect = "Connect";
            public const string Execute = "Execute";
        }

        /// <summary>
        /// Константы составных частей библиотеки
        /// </summary>
        public class Library
        {
            /// <summary>
            /// Папка Классы
            /// </summary>
            public const string Objects = ObjectRoot;

            /// <summary>
            /// Папка Типы
            /// </summary>
            public const string UserTypes = "UserTypes";

            /// <summary>
            /// Папка Функции
            /// </summary>
            public const string Functions = "Functions";

            /// <summary>
            /// Папка Функциональные блоки
            /// </summary>
            public const string FunctionBlocks = "FunctionBlocks";

            /// <summary>
            /// Папка Теги
            /// </summary>
            public const string Tags = "Tags";

            /// <summary>
            /// Папка Контроллеры
            /// </summary>
            public const string Controllers = "Controllers";

            /// <summary>
            /// Папка IO-порты
            /// </summary>
            public const string IOPorts = "IOPorts";

            /// <summary>
            /// Папка Протоколы
            /// </summary>
            public const string Protocols = "Protocols";

            /// <summary>
            /// Папка IO-модули
            /// </summary>
            public const string IOModules = "IOModules";

            /// <summary>
            /// Папка Настройки
            /// </summary>
            public const string Settings = "Settings";

            /// <summary>
            /// Папка Панелей
            /// </summary>
            public const string Panels = "Panels";
        }

        /// <summary>
        /// Константы для категорирования группы протоколов
        /// </summary>
        public class ProtocolParentCategory
        {
            /// <summary>
            /// These category values group protocols by origin. "IOPorts" here has the same value
            /// as the library folder name.
            /// </summary>
            public const string System = "System";
            public const string Internal = "Internal";
            public const string IOPorts = "IOPorts";
        }

        /// <summary>
        /// Константы для категорирования группы протоколов
        /// </summary>
        public class ProtocolSubType
        {
            /// <summary>
            /// Категория - внутренние каналы
            /// </summary>
            public const string InternalChannels = "InternalChannels";
        }

        /// <summary>
        /// Константы составных частей группы безопасности
        /// </summary>
        public class Security
        {
            /// <summary>
            /// Папка с пользователями
            /// </summary>
            public const string Users = "Users";

            /// <summary>
            /// Папка с группами пользователей
            /// </summary>
            public const string UserGroups = "UserGroups";

            /// <summary>
            /// Папка с ссылками на пользовательские группы
            /// </summary>
            public const string Permissions = "Permissions";
        }

        #endregion
    }
}

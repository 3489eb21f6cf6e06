using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library.LanguageService;
using SelbeLia.Report.Common.Databases;
using SelbeLia.Report.Common.Sources;
using SelbeLia.Report.Interfaces;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common
{
    /// <summary>
    /// Помощник отчетов: хранение отчета в свойстве элемента проекта, начальная база данных SCADA,
    /// JSON для исполнительной системы и связи колонок и параметров с элементами дерева объектов.
    /// </summary>
    public static class ReportHlp
    {
        /// <summary>
        /// Имена колонки времени и параметров архивного источника.
        /// </summary>
        public const string TimeName = "Time";
        public const string BeginName = "Begin";
        public const string EndName = "End";
        public const string IntervalName = "Interval";

        private const string DatabaseName = "SelbeLia";
        private const string VariablesName = "Variables";
        private const string ArchiveName = "Archive";
        private const string TypePropertyName = "SelbeLia.Var.Type";
        private const string InitialValuePropertyName = "SelbeLia.Var.InitialValue";
        private const string SystemItemTypeName = "SelbeLia.System.ExternalChannel";

        /// <summary>
        /// Элемент проекта, из которого загружен отчет: по нему связи находят свой проект.
        /// </summary>
        private static readonly ConditionalWeakTable<StiReport, ItemInstance> ReportItems =
            new ConditionalWeakTable<StiReport, ItemInstance>();

        /// <summary>
        /// Пока установлен, объекты отчета пишут JSON для исполнительной системы (SaveToJsonRt).
        /// </summary>
        public static bool IsJsonRt { get; private set; }

        public static bool CurrentLanguageScadaIsRussian
        {
            get { return LanguageService.IsDefaultCulture; }
        }

        #region Хранение отчета

        /// <summary>
        /// Отчет элемента; новый (isNew), когда в элементе отчета еще нет.
        /// </summary>
        public static ScadaReport Load(ItemInstance item, out bool isNew)
        {
            var report = new ScadaReport();
            var text = item.FindPropertyValue(ReportProperties.Report) as string;
            isNew = string.IsNullOrEmpty(text);
            if (!isNew)
                report.LoadFromString(text);
            ReportItems.Remove(report);
            ReportItems.Add(report, item);
            return report;
        }

        public static void Save(ScadaReport report, ItemInstance item)
        {
            item.SetProperty(ReportProperties.Report, report.SaveToString());
        }

        /// <summary>
        /// Записывает отчет элемента в папку в виде JSON для исполнительной системы и возвращает путь
        /// к файлу; у элемента без отчета файл не создается.
        /// </summary>
        public static string SaveToJsonRt(ItemInstance item, string folder)
        {
            var name = item.FindPropertyValue(ReportProperties.ReportName) as string;
            if (string.IsNullOrEmpty(name))
                name = item.DisplayName;
            var path = Path.Combine(folder, name + ".json");

            bool isNew;
            var report = Load(item, out isNew);
            if (isNew)
                return path;

            IsJsonRt = true;
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(path, report.SaveToJsonString());
            }
            finally
            {
                IsJsonRt = false;
            }
            return path;
        }

        public static void InitDatabase(StiReport report)
        {
            ScadaProjectDatabase database;
            ScadaVariableSource variableSource;
            ScadaArchiveSource archiveSource;
            InitDatabase(report, out database, out variableSource, out archiveSource);
        }

        /// <summary>
        /// Добавляет в отчет базу данных проекта с источником переменных и архивным источником.
        /// </summary>
        public static void InitDatabase(StiReport report, out ScadaProjectDatabase database,
            out ScadaVariableSource variableSource, out ScadaArchiveSource archiveSource)
        {
            database = new ScadaProjectDatabase(DatabaseName);
            report.Dictionary.Databases.Add(database);

            var variablesName = StiNameCreationHlp.CorrectName(report, VariablesName, false, true);
            variableSource = new ScadaVariableSource(DatabaseName, variablesName, ScadaSourceBase.VariableSourceName);
            report.Dictionary.DataSources.Add(variableSource);

            var archiveName = StiNameCreationHlp.CorrectName(report, ArchiveName, false, true);
            archiveSource = new ScadaArchiveSource(DatabaseName, archiveName, ScadaSourceBase.ArchiveSourceName);
            report.Dictionary.DataSources.Add(archiveSource);
            archiveSource.InitParameters();
        }

        #endregion

        #region Обновление дизайнера

        /// <summary>
        /// Обновляет сетку свойств дизайнера, в котором открыт отчет объекта (источника, колонки, параметра).
        /// </summary>
        public static void RefreshProperties(object obj)
        {
            var designer = GetReport(obj)?.Designer?.Tag as IReportDesigner;
            designer?.RefreshPropertyGrid();
        }

        /// <summary>
        /// Обновляет словарь дизайнера, в котором открыт отчет источника.
        /// </summary>
        public static void RefreshDictionary(StiDataSource source)
        {
            source?.Dictionary?.Report?.Designer?.InvokeRefreshDictionary();
        }

        private static StiReport GetReport(object obj)
        {
            var source = obj as StiDataSource ?? (obj as StiDataColumn)?.DataSource ?? (obj as StiDataParameter)?.DataSource;
            return source?.Dictionary?.Report;
        }

        #endregion

        #region Связи с элементами

        public static ConnectionInfo CreateConnectionInfo(ItemInstance item, StiDataSource source, bool createName)
        {
            var report = source?.Dictionary?.Report;
            var displayName = createName && report != null
                ? StiNameCreationHlp.CorrectName(report, item.DisplayName, false, true)
                : item.DisplayName;
            var path = IsSystemItemType(item) ? "_Value" : null;
            return new ConnectionInfo(displayName, GetItemType(item), unchecked((int)item.Id), GetItemID(item),
                item.FullName, path);
        }

        public static string GetItemID(ItemInstance item)
        {
            return item.Id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Элемент связи: по номеру, иначе по полному имени, в проекте, из которого загружен отчет.
        /// </summary>
        public static ItemInstance GetItem(StiDataSource source, string id, string name)
        {
            var project = GetProject(source);
            if (project == null)
                return null;
            long number;
            if (!string.IsNullOrEmpty(id) && long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                var item = project.ItemById(number);
                if (item != null)
                    return item;
            }
            return string.IsNullOrEmpty(name) ? null : project.RootItem.FindChildByFullDisplayName(name);
        }

        public static string GetItemName(string id, StiDataSource source)
        {
            return GetItem(source, id, null)?.FullName;
        }

        public static string GetConnectionID(StiDataSource source, string id, string name)
        {
            var item = GetItem(source, id, name);
            return item != null ? GetItemID(item) : id;
        }

        public static void SetConnectionID(StiDataSource source, string id, IConnectedToScada connected)
        {
            Reconnect(connected, GetItem(source, id, null));
        }

        public static string GetConnectionName(StiDataSource source, string id, string name)
        {
            return GetItem(source, id, name)?.FullName ?? name;
        }

        public static void SetConnectionName(StiDataSource source, string name, IConnectedToScada connected)
        {
            Reconnect(connected, GetItem(source, null, name));
        }

        public static string GetInitialValue(StiDataSource source, string id, string name)
        {
            var item = GetItem(source, id, name);
            if (item == null || TypesManager.Instance.GetPropertyType(InitialValuePropertyName) == null)
                return null;
            return item.FindPropertyValue(InitialValuePropertyName) as string;
        }

        /// <summary>
        /// Ссылка для исполнительной системы: полное имя элемента и дополнительный путь через точку.
        /// </summary>
        public static string GetConnectionFullPath(StiDataSource source, string id, string name, string path)
        {
            var itemName = GetConnectionName(source, id, name);
            if (string.IsNullOrEmpty(itemName))
                return null;
            return string.IsNullOrEmpty(path) ? itemName : itemName + "." + path;
        }

        /// <summary>
        /// Системные переменные (каналы) отдают значение, время и признак через пути _Value, _SourceTime, _StatusCode.
        /// </summary>
        public static bool IsSystemItemType(ItemInstance item)
        {
            var type = TypesManager.Instance.GetItemType(SystemItemTypeName);
            return type != null && item.ItemType.Is(type);
        }

        /// <summary>
        /// Тип значения переменной по ее типу МЭК (SelbeLia.Var.Type); object, когда тип не задан или неизвестен.
        /// </summary>
        public static Type GetItemType(ItemInstance item)
        {
            if (TypesManager.Instance.GetPropertyType(TypePropertyName) == null)
                return typeof(object);
            var typeName = (item.FindPropertyValue(TypePropertyName) as string ?? string.Empty).Trim().ToUpperInvariant();
            switch (typeName)
            {
                case "BOOL":
                    return typeof(bool?);
                case "SINT":
                case "INT":
                case "DINT":
                case "USINT":
                case "UINT":
                case "BYTE":
                case "WORD":
                    return typeof(int?);
                case "UDINT":
                case "LINT":
                case "ULINT":
                case "DWORD":
                case "LWORD":
                    return typeof(long?);
                case "REAL":
                case "LREAL":
                    return typeof(double?);
                case "TIME":
                    return typeof(TimeSpan?);
                case "DATE":
                case "TIME_OF_DAY":
                case "TOD":
                case "DATE_AND_TIME":
                case "DT":
                    return typeof(DateTime?);
                case "STRING":
                case "WSTRING":
                    return typeof(string);
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// Значение колонки без данных: значение по умолчанию типа, для ссылочных и Nullable типов null.
        /// </summary>
        public static object GetDefaultValue(Type type)
        {
            if (type == null || !type.IsValueType || Nullable.GetUnderlyingType(type) != null)
                return null;
            return Activator.CreateInstance(type);
        }

        private static void Reconnect(IConnectedToScada connected, ItemInstance item)
        {
            if (item != null)
                connected.Connect(item);
            else
                connected.Disconnect();
        }

        private static ProjectInstance GetProject(StiDataSource source)
        {
            var report = source?.Dictionary?.Report;
            ItemInstance item;
            if (report == null || !ReportItems.TryGetValue(report, out item))
                return null;
            return item.ProjectInstance;
        }

        #endregion
    }
}

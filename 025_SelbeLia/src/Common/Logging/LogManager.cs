using System.Collections.Generic;
using System.Reflection;
using AlvaVio.Library;
using AlvaVio.Library.SelbeLia;
using SelbeLia.Hlp;

namespace SelbeLia.Common.Logging
{
    /// <summary>
    /// Журнал трассировки по категориям. Категория включена, если это задано параметром
    /// "Log.&lt;категория&gt;" в appSettings, а без параметра - по её DefaultValue; общий
    /// выключатель - GlobalEnable (параметр "Log", по умолчанию включено).
    /// Сообщения пишутся в протокол TimedTrace.
    /// </summary>
    public static class LogManager
    {
        private static readonly Dictionary<LogCategories, bool> _configEnabled = new Dictionary<LogCategories, bool>();
        private static bool? _globalEnable;

        public static bool GlobalEnable
        {
            get { return (_globalEnable ?? (_globalEnable = MSSettings.IsOptionEnabled("Log", true))).Value; }
            set { _globalEnable = value; }
        }

        public static bool IsEnabledInConfig(LogCategories category)
        {
            lock (_configEnabled)
            {
                bool result;
                if (!_configEnabled.TryGetValue(category, out result))
                {
                    result = MSSettings.IsOptionEnabled("Log." + category, GetDefaultValue(category));
                    _configEnabled[category] = result;
                }
                return result;
            }
        }

        public static bool IsEnabled(LogCategories category)
        {
            return GlobalEnable && IsEnabledInConfig(category);
        }

        public static void Write(string source, string operation, LogCategories category, string message)
        {
            TimedTrace.WriteTimed("[{0}] {1} {2}: {3}", category, source, operation, message);
        }

        public static void Flush()
        {
            System.Diagnostics.Trace.Flush();
        }

        /// <summary>
        /// Перед запуском исполнения настройки категорий перечитываются, чтобы действовали
        /// параметры, заданные к этому моменту.
        /// </summary>
        public static void ToRuntime(IProjectHlp project)
        {
            lock (_configEnabled)
                _configEnabled.Clear();
            _globalEnable = null;
            TimedTrace.WriteTimed("Runtime: {0}", project != null ? project.Name : "");
        }

        /// <summary>
        /// Журнал исполнения включён (ToRuntime(true, ...)).
        /// </summary>
        public static bool InRuntime { get; private set; }

        /// <summary>
        /// Включение журнала исполнения: категории перечитываются, как в ToRuntime(project), а
        /// протокол трассировки пишется ещё и в XML-файл fileName, если он задан.
        /// </summary>
        public static void ToRuntime(bool inRuntime, string fileName, IProjectHlp project)
        {
            InRuntime = inRuntime;
            if (!inRuntime)
                return;
            if (!string.IsNullOrEmpty(fileName))
                System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.XmlWriterTraceListener(fileName));
            ToRuntime(project);
        }

        private static bool GetDefaultValue(LogCategories category)
        {
            var field = typeof(LogCategories).GetField(category.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                return false;
            var attribute = (DefaultValueAttribute)System.Attribute.GetCustomAttribute(field, typeof(DefaultValueAttribute));
            return attribute != null && attribute.DefaultValue;
        }
    }
}

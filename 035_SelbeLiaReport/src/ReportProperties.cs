/*
 * Caches the two report property types, looked up by name from TypesManager on first access. Init
 * subscribes once to the manager's Unload event; on unload the handler unsubscribes, clears
 * _inited and uses reflection to null every private static field whose type is assignable to
 * TypeBase, so the next getter call resubscribes and looks the types up again.
 */
using System;
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace SelbeLia.Report
{
    /// <summary>
    /// Типы свойств.
    /// </summary>
    public static class ReportProperties
    {
        private static PropertyType _report;
        private static PropertyType _reportName;
        private static bool _inited;

        private static void Init()
        {
            if (_inited)
                return;

            _inited = true;
            TypesManager.Instance.Unload += Instance_Unload;
        }

        private static void Instance_Unload(object sender, EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= Instance_Unload;

            // The bool _inited does not pass the TypeBase filter, which is why it is reset
            // explicitly above.
            var fields = typeof(ReportProperties).GetFields(BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var field in fields.Where(x => typeof(TypeBase).IsAssignableFrom(x.FieldType)))
            {
                field.SetValue(null, null);
            }
        }

        /// <summary>
        /// Отчет.
        /// </summary>
        public static PropertyType Report
        {
            get { Init(); return _report ?? (_report = TypesManager.Instance.GetPropertyType("SelbeLia.Report.Report")); }
        }

        /// <summary>
        /// Имя отчета.
        /// </summary>
        public static PropertyType ReportName
        {
            get { Init(); return _reportName ?? (_reportName = TypesManager.Instance.GetPropertyType("SelbeLia.Report.ReportName")); }
        }

    }
}

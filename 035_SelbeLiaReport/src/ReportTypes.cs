/*
 * Caches the report item types and the designer visual type, each fetched by name from
 * TypesManager on first access through its getter. Every getter calls Init, which subscribes to
 * the manager's Unload event only once; when types unload, the handler detaches itself, clears
 * _inited and nulls the cached type fields by reflection, so later accesses resubscribe and fetch
 * fresh instances.
 */
using System;
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace SelbeLia.Report
{
    /// <summary>
    /// Типы визуумов и объектов.
    /// </summary>
    public static class ReportTypes
    {
        private static ItemType _report;
        private static ItemType _reports;
        private static VisualType _designer;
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

            var fields = typeof(ReportTypes).GetFields(BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var field in fields.Where(x => typeof(TypeBase).IsAssignableFrom(x.FieldType)))
            {
                field.SetValue(null, null);
            }
        }

        /// <summary>
        /// Отчет.
        /// </summary>
        public static ItemType Report
        {
            // A lookup that returns null is not cached, so it is repeated on each access until a
            // non-null type comes back.
            get { Init(); return _report ?? (_report = TypesManager.Instance.GetItemType("SelbeLia.Report")); }
        }

        /// <summary>
        /// Конфигурация отчетов.
        /// </summary>
        public static ItemType Reports
        {
            get { Init(); return _reports ?? (_reports = TypesManager.Instance.GetItemType("SelbeLia.Reports")); }
        }

        /// <summary>
        /// Дизайнер отчетов.
        /// </summary>
        public static VisualType Designer
        {
            get { Init(); return _designer ?? (_designer = TypesManager.Instance.GetVisualType("SelbeLia.Report.UI.Designer")); }
        }
    }
}

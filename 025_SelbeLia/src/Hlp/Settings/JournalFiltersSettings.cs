/*
 * Holds the journal filter collection for a system root and writes it out when the collection
 * changes. Load binds the settings to the root and hooks the collection's events, and the Filters
 * setter moves those hooks when the collection is replaced. The change handler saves into the
 * project properties in design mode and into an XML file at run time.
 */
using System.IO;
using System.Xml.Serialization;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Hlp.Events;
using SelbeLiaHlp = SelbeLia.Hlp.SelbeLiaHlp;

namespace SelbeLia.Hlp.Settings
{
    public class JournalFiltersSettings : SettingsBase
    {
        #region Сохранение/загрузка
        public static JournalFiltersSettings Load(SystemRootHlp root)
        {
            var settings = (JournalFiltersSettings)Load(root, new JournalFiltersSettings(), CatID.Objects, (int)PropID.Objects.JournalFiltersSettings);
            // Parent must be set before any change arrives, because the run-time save takes its
            // storage folder from it.
            settings.Parent = root;
            settings.AddChangeNotify(settings.Filters);
            return settings;
        }

        [XmlIgnore]
        internal SystemRootHlp Parent { get; private set; }
        #endregion

        #region Filters Collection
        private FilterCollection _filters;

        public FilterCollection Filters
        {
            get
            {
                if (_filters == null)
                    Filters = new FilterCollection();
                return _filters;
            }
            set
            {
                // Unhooking the old collection first stops it from triggering saves once it is
                // replaced. The lazy getter goes through this setter, so a newly created
                // collection is hooked too.
                ClearChangeNotify(_filters);
                _filters = value;
                AddChangeNotify(_filters);
            }
        }

        void ClearChangeNotify(FilterCollection filters)
        {
            if (filters != null)
            {
                filters.FiltrCollectionChanged -= _filters_FiltrCollectionChanged;
                filters.BeforeFiltrCollectionUpdated -= _filters_FiltrCollectionUpdated;
            }
        }

        void AddChangeNotify(FilterCollection filters)
        {
            if (filters != null)
            {
                filters.FiltrCollectionChanged += _filters_FiltrCollectionChanged;
                filters.BeforeFiltrCollectionUpdated += _filters_FiltrCollectionUpdated;
            }
        }

        void _filters_FiltrCollectionChanged(object sender, EventFilterArgs e)
        {
            // _item is set only by SettingsBase.Load, so settings not obtained that way are never
            // saved.
            if (_item == null)
                return;

            if (SelbeLiaHlp.Instance.DesignMode)
            {
                Save(true, "Изменение фильтров журналов");
                return;
            }

            // Сохраняем сразу, т.к. настройки привязаны только к JournalView
            string folder = Parent.Storage.GetFolder("JournalSettings").FullPath;
            Directory.CreateDirectory(folder);

            // File.CreateText overwrites any earlier RTFilters.xml, so the file holds only the
            // latest filters.
            string filePath = folder + @"\RTFilters.xml";
            using (var sw = File.CreateText(filePath))
            {
                var data = XmlSerializerCache.SaveToString(this);
                sw.Write(data);
            }
        }

        void _filters_FiltrCollectionUpdated(object sender, EventFilterArgs e)
        {

        }

        #endregion
    }
}

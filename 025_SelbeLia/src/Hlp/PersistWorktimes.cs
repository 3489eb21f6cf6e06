/*
 * Serializes a set of worktimes that can inherit entries from parent settings. The constructor
 * keeps only the worktimes defined locally and skips those marked as inherited. Load later merges
 * the parent's worktimes back in by name, so the runtime list holds both kinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using SelbeLia.Hlp;
using AlvaVio.Library;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;
using SelbeLia.Config;

namespace SelbeLia.Hlp
{
    [Property("PropID", (int)SelbeLia.Common.PropID.Objects.Worktimes)]
    [SerializationType(SerializationType.Xml)]
    public class PersistWorktimes : ItemInheritableSettingsBase<PersistWorktimes>
    {
        [XmlArray] public List<PersistWorktime> WorktimesList;

        public PersistWorktimes()
        {
        }

        public PersistWorktimes(WorktimesHlp worktimesHlp)
        {
            var list = worktimesHlp.WorktimesList;
            WorktimesList = new List<PersistWorktime>(list.Count);
            foreach (var worktime in list)
            {
                // Inherited entries are skipped so that a save never copies the parent's worktimes
                // into the local settings.
                if (!worktime.Inherated)
                    WorktimesList.Add(new PersistWorktime(worktime));
            }
        }

        /// <summary>
        /// Does nothing without parent settings. Parent worktimes whose Name matches no local one
        /// are marked Inherated and placed ahead of the local ones, so a local worktime overrides a
        /// parent worktime of the same name. A parent with A and B plus a local B gives the
        /// parent's A followed by the local B.
        /// </summary>
        public void Load()
        {
            if (_parentSettings == null) return;
            if (WorktimesList == null)
                WorktimesList = new List<PersistWorktime>();

            var list = new List<PersistWorktime>();
            foreach (var worktime in _parentSettings.WorktimesList)
                if (!WorktimesList.Any(x => x.Name == worktime.Name))
                {
                    // The flag is set on the parent's own objects, which are added to the list by
                    // reference.
                    worktime.Inherated = true;
                    list.Add(worktime);
                }

            // When nothing is inherited, the local list is kept unchanged.
            if (list.Count < 1) return;

            list.AddRange(WorktimesList);
            WorktimesList = list;
        }

        /// <summary>
        /// Clears only the local entries; a null list stays null.
        /// </summary>
        public void RestoreDefaults() => WorktimesList?.Clear();

        [SerializationType(SerializationType.Xml)]
        public class PersistWorktime
        {
            [XmlAttribute]
            public int ID;

            [XmlAttribute]
            public string Name;

            [XmlAttribute]
            public string BeginTimeStr;

            [XmlAttribute]
            public string EndTimeStr;

            /// <summary>
            /// Defaults to all days when the attribute is absent from the XML.
            /// </summary>
            [XmlAttribute]
            public DaysOfWeek DaysOfWeek = DaysOfWeek.All;

            /// <summary>
            /// Runtime-only marker that is not written to XML; Load sets it and the owning
            /// constructor reads it.
            /// </summary>
            [XmlIgnore]
            public bool Inherated { get; set; }

            [XmlIgnore]
            public DateTime BeginTime => TimeHlp.TryParseDateTime(BeginTimeStr);

            [XmlIgnore]
            public DateTime EndTime => TimeHlp.TryParseDateTime(EndTimeStr);

            public PersistWorktime()
            {
            }

            public PersistWorktime(WorktimesHlp.WorktimeHlp worktime)
            {
                ID = worktime.ID;
                Name = worktime.Name;
                BeginTimeStr = worktime.BeginTime.ToString(CultureInfo.InvariantCulture);
                EndTimeStr = worktime.EndTime.ToString(CultureInfo.InvariantCulture);
                DaysOfWeek = worktime.DaysOfWeek;
            }
        }
    }
}

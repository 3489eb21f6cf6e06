/*
 * Persisted XML form of ImportProjectSettings, attached to a tree item through the inheritable
 * settings base class. Each inheritable value is stored as a string and left null when it is
 * inherited. Load turns these strings back into Inheritable values and pairs each own value with
 * the parent settings' value. Where the parent is missing or has no value, it uses false, null or
 * None. The old attribute form of FoldersForSync is read for compatibility and moved into the
 * array form on Load.
 */
#region Using directives

using System;
using System.Xml.Serialization;
using AlvaVio.Library.Inheritable;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;
using SelbeLia.Config;

#endregion

namespace SelbeLia.Hlp.Settings
{
    /// <summary>
    ///   Сохраняемые настройки для импорта проекта.
    /// </summary>
    /// <remarks>
    ///   Данный класс должен находиться в том же ассемблее, что и <see cref = "ImportProjectSettings" />.
    /// </remarks>
    [SerializationType(SerializationType.Xml), Property("PropID", 0x11)]
    public class PersistImportProjectSettings : ItemInheritableSettingsBase<PersistImportProjectSettings>
    {
        /// <summary>
        ///   Значение свойства <see cref = "ImportProjectSettings.IsProjectServer" />.
        /// </summary>
        [XmlAttribute]
        public bool IsProjectServer;

        /// <summary>
        ///   Значение свойства <see cref = "ImportProjectSettings.DisableSync" />.
        /// </summary>
        [XmlAttribute]
        public bool DisableSync;

        /// <summary>
        ///   Значение свойства <see cref = "ImportProjectSettings.FoldersForSync" />.
        /// </summary>
        [XmlArray("FoldersForSyncNew")]
        public string[] FoldersForSync;

        /// <summary>
        ///  Для обратной совместимости со старыми проектами.
        /// </summary>
        [XmlAttribute("FoldersForSync")]
        public string[] FoldersForSyncOld;

        /// <summary>
        ///   Значение свойства <see cref = "ImportProjectSettings.Dir" />.
        /// </summary>
        [XmlAttribute]
        public string Dir;

        /// <summary>
        ///   Значение свойства <see cref = "ImportProjectSettings.ImportRTFiles" />.
        /// </summary>
        [XmlAttribute]
        public string ImportRTFiles;

        /// <summary>
        ///   Значение свойства <see cref = "ImportProjectSettings.ImportProgram" />.
        /// </summary>
        [XmlAttribute]
        public string ImportProgram;

        /// <summary>
        /// Тип синхронизации для проектов "обратного" подключения серверов
        /// </summary>
        [XmlAttribute]
        public string AutoSyncType;

        /// <summary>
        /// Возвращает значение AutoSyncType в виде ImportProjectAutoSyncType
        /// </summary>
        [XmlIgnore]
        private ImportProjectAutoSyncType AutoSyncTypeValue
        {
            get
            {
                // Empty or null text means None. Other text is parsed by name, case-sensitively,
                // so a name that is not in ImportProjectAutoSyncType throws ArgumentException out
                // of Load.
                return String.IsNullOrEmpty(AutoSyncType)
                    ? ImportProjectAutoSyncType.None
                    :(ImportProjectAutoSyncType) Enum.Parse(typeof(ImportProjectAutoSyncType), AutoSyncType);
            }
        }

        public PersistImportProjectSettings()
        {
        }

        public PersistImportProjectSettings(ImportProjectSettings obj)
        {
            IsProjectServer = obj.IsProjectServer;
            DisableSync = obj.DisableSync;
            // The array is taken by reference, not copied.
            FoldersForSync = obj.FoldersForSync;
            // An inherited value is stored as null, which Load reads as inherited. An own bool is
            // stored as True or False, which bool.Parse reads back.
            ImportRTFiles = obj.ImportRTFiles.Inherited ? null : obj.ImportRTFiles.Value.ToString();
            ImportProgram = obj.ImportProgram.Inherited ? null : obj.ImportProgram.Value.ToString();
            Dir = obj.Dir.Inherited ? null : obj.Dir.Value;
            AutoSyncType = obj.AutoSyncType.Inherited ? null : obj.AutoSyncType.Value.ToString();
        }

        public ImportProjectSettings Load()
        {
            // Data from old projects in the attribute form replaces the array form, and the old
            // field is cleared so only the array form remains on this object.
            if (FoldersForSyncOld != null)
            {
                FoldersForSync = FoldersForSyncOld;
                FoldersForSyncOld = null;
            }

            var res = new ImportProjectSettings
            {
                IsProjectServer = IsProjectServer,
                DisableSync = DisableSync,
                FoldersForSync = FoldersForSync
            };


            // _parentSettings comes from the base class. Without a parent an empty instance is
            // used, so every parent value resolves to null, which gives false for the flags and
            // None for the sync type.
            if (_parentSettings == null)
            {
                _parentSettings = new PersistImportProjectSettings();
            }

            // Example: own value null with parent True builds the one-argument form from true. Own
            // False with parent True pairs own false with parent true. With no parent value, the
            // parent side is false.
            res.ImportRTFiles = string.IsNullOrEmpty(ImportRTFiles)
                                  ? new Inheritable<bool>(bool.Parse(_parentSettings.ImportRTFiles ?? "false"))
                                  : new Inheritable<bool>(bool.Parse(ImportRTFiles),
                                                          bool.Parse(_parentSettings.ImportRTFiles ?? "false"));

            // For Dir the parent value is passed as is and may be null.
            res.Dir = string.IsNullOrEmpty(Dir)
                          ? new Inheritable<string>(_parentSettings.Dir)
                          : new Inheritable<string>(Dir, _parentSettings.Dir);

            res.ImportProgram = string.IsNullOrEmpty(ImportProgram)
                                  ? new Inheritable<bool>(bool.Parse(_parentSettings.ImportProgram ?? "false"))
                                  : new Inheritable<bool>(bool.Parse(ImportProgram),
                                                          bool.Parse(_parentSettings.ImportProgram ?? "false"));

            // The parent's AutoSyncTypeValue is evaluated in both branches, so unparseable parent
            // text throws here even when this level has its own value.
            res.AutoSyncType = string.IsNullOrEmpty(AutoSyncType)
                                   ? new Inheritable<ImportProjectAutoSyncType>(_parentSettings.AutoSyncTypeValue)
                                   : new Inheritable<ImportProjectAutoSyncType>(AutoSyncTypeValue, _parentSettings.AutoSyncTypeValue);

            return res;
        }
    }
}

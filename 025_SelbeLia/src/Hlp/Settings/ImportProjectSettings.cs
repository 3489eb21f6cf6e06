#region Using directives

using AlvaVio.Library.Inheritable;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;
using SelbeLia.Config;

#endregion

namespace SelbeLia.Hlp.Settings
{
    /// <summary>
    ///   Настройки для импорта проекта.
    /// </summary>
    public class ImportProjectSettings
    {
        /// <summary>
        /// Является сервером проектов.
        /// </summary>
        public bool IsProjectServer { get; set; }

        /// <summary>
        /// Блокировка автосинхронизации.
        /// </summary>
        public bool DisableSync { get; set; }

        /// <summary>
        ///    Перечень папок на компьютере сервера проекта, которые доступны 
        /// для дистанционного редактирования при включении сервера. 
        /// </summary>
        public string[] FoldersForSync { get; set; }
        
        /// <summary>
        /// Путь к папке проекта.
        /// </summary>
        public Inheritable<string> Dir { get; set; }

        /// <summary>
        /// Признак того, что выполняется синхронизация файлов с расширением .rt 
        /// и файлов с путями субпапок, указанных списком FoldersForSync.
        /// </summary>
        public Inheritable<bool> ImportRTFiles { get; set; }

        /// <summary>
        /// Признак того, что выполняется синхронизация носителей.
        /// </summary>
        public Inheritable<bool> ImportProgram { get; set; }

        /// <summary>
        /// Kept as inheritable; saved as null when inherited.
        /// </summary>
        public Inheritable<ImportProjectAutoSyncType> AutoSyncType { get; set; }

        /// <summary>
        /// Converted to the persisted form, which writes inherited values as null.
        /// </summary>
        public void SaveToItem(ITreeObjectHlp hostItem)
        {
            var obj = new PersistImportProjectSettings(this);
            obj.SaveToItem(hostItem);
        }
    }
}

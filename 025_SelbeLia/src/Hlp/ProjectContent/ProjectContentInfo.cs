/*
 * Collects, keyed by path relative to a root folder, a record of size, UTC write time, content
 * hash, file type and RT flag for each file of the program folder or of a project folder. The
 * constructors fill FilesMap by walking fixed subfolders, the project trees and user folders under
 * _filesPath. When two steps produce the same relative name, the later entry replaces the earlier
 * one. The map is written to and read from XML through the Files array, because the serializer
 * ignores FilesMap itself. UpdateRtProjectFiles and UpdateUserProjectFiles refresh changed entries
 * and drop vanished ones, and GetContentHashCode folds a chosen subset into one MD5 digest for
 * comparing contents.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.IO;

#endregion

namespace SelbeLia.Hlp.ProjectContent
{
    /// <summary>
    ///   Сведения о содержимом проекта.
    /// </summary>
    [Serializable]
    public class ProjectContentInfo
    {
        #region Constants and Fields

        /// <summary>
        /// Files looked for inside the folder of a trend document attribute; rt.xml is recorded as
        /// an RT file, content.xml is not.
        /// </summary>
        public const string RTTrendDocFile = "rt.xml";
        public const string DTTrendDocFile = "content.xml";

        /// <summary>
        /// Names of the XML cache files written by the Save methods and read by the Load methods;
        /// the encrypted project list is itself recorded as a Security entry of the project.
        /// </summary>
        public const string ProgramFilesList = "ProgramFilesList.xml";
        public const string ProgramFilesListEncrypted = "ProgramFilesListEncrypted.txt";
        public const string ProjectFilesList = "ProjectFilesList.xml";
        public const string ProjectFilesListEncrypted = "ProjectFilesListEncrypted.txt";

        /// <summary>
        /// Database file names used by UpdateDatabases, which copies each _DT file over the
        /// matching name without that suffix.
        /// </summary>
        public const string ObjectCallDb = "OCDB.FDB";
        public const string ObjectCallDbDt = "OCDB_DT.FDB";
        public const string ObjectCallStoreDataDb = "SDDB.FDB";
        public const string ObjectCallStoreDataDbDt = "SDDB_DT.FDB";

        public const string SettingsDb = "SETTINGS.FDB";

        /// <summary>
        /// Root folder that every relative entry name is resolved against; set only by the two
        /// filling constructors, copied by Clone, and not written to the cache.
        /// </summary>
        [NonSerialized]
        private string _filesPath;

        /// <summary>
        /// Project the map was built from; kept with the instance and carried over by Clone.
        /// </summary>
        [NonSerialized]
        private IProjectHlp _project;

        /// <summary>
        ///   Список файлов со сведениями: имя содержимого и информация о файле.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, ProjectFileInfo> FilesMap = new Dictionary<string, ProjectFileInfo>();

        #endregion

        #region Constructors and Destructors

        /// <summary>Создает экземпляр <see cref="ProjectContentInfo" /> . </summary>
        public ProjectContentInfo()
        {
        }

        /// <summary>Создает экземпляр <see cref="ProjectContentInfo" /> . </summary>
        public ProjectContentInfo(bool includeClientFiles)
        {
            // Program mode: entries are relative to the program folder. Client files are added
            // after program files, so a client file whose bare name equals a root program file
            // replaces that entry.
            _filesPath = ApplicationHlp.ProgramFolder;
            AddProgramFiles();
            if (includeClientFiles)
            {
                AddClientFiles();
            }
        }

        /// <summary>Создает экземпляр <see cref="ProjectContentInfo" /> </summary>
        public ProjectContentInfo(IProjectHlp project, string[] userFolders)
        {
            // Project mode: the order of the calls below matters only where two steps yield the
            // same relative name, in which case the later step's entry wins.
            _filesPath = project.Path;
            _project = project;

            AddFile(string.Empty, project.Name, FileTypes.Project);
            // The companion file with the project name and a .msrt extension is added only if it
            // exists, as with every AddFile call.
            AddFile(string.Empty, Path.ChangeExtension(project.Name, ".msrt"), FileTypes.Project);

            AddFile(string.Empty, ProjectFilesListEncrypted, FileTypes.Security);

            // User folders are added as RT entries of type User, and a failure in one folder is
            // logged and skipped. In the other steps an error from AddInfo propagates out of the
            // constructor.
            AddUserProjectFiles(userFolders);

            AddConfigProjectFiles();

            // Both project trees are walked from the root with an empty relative folder, so each
            // item's files are keyed under its chain of short file names.
            AddItemFiles(project.SystemTreeRootItem, string.Empty);
            AddItemFiles(project.ObjectTreeRootItem, string.Empty);

            // The whole Res folder tree is added as resources.
            AddFiles("Res", FileTypes.Resource, "*", true);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Полный набор информаций (для удобства работы с классом).
        /// </summary>
        [XmlIgnore]
        public ICollection<ProjectFileInfo> AllFiles
        {
            // Live view of the map values, not a copy.
            get { return FilesMap.Values; }
        }

        /// <summary>
        ///   Полный набор информаций (для удобства сериализации).
        /// </summary>
        public ProjectFileInfo[] Files
        {
            // Serializer entry point: the getter returns a fresh array snapshot, so changing that
            // array does not touch the map.
            get { return FilesMap.Values.ToArray(); }

            set
            {
                // The setter rebuilds the map keyed by each entry's Name, and a later entry with a
                // duplicate name replaces an earlier one.
                FilesMap.Clear();
                foreach (ProjectFileInfo info in value)
                {
                    FilesMap[info.Name] = info;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///   Загружает кэш информации о программных файлах.
        /// </summary>
        public static ProjectContentInfo LoadProgramCache()
        {
            // Returns null both when the cache file is absent and when loading fails; a failure is
            // only logged.
            string cacheFile = Path.Combine(ApplicationHlp.ProgramFolder, ProgramFilesList);
            if (!File.Exists(cacheFile))
            {
                return null;
            }

            try
            {
                // The loaded instance is filled through the Files setter; its root folder and
                // project are not restored, since neither is serialized.
                return XmlSerializerCache.Load<ProjectContentInfo>(cacheFile);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e, cacheFile);
            }

            return null;
        }

        /// <summary>
        ///   Загружает кэш информации о файлах проекта.
        /// </summary>
        /// <param name="path">Путь к папке проекта.</param>
        public static ProjectContentInfo LoadProjectCache(string path)
        {
            // Same contract as LoadProgramCache, but for the project list inside the given project
            // folder.
            string cacheFile = Path.Combine(path, ProjectFilesList);
            if (!File.Exists(cacheFile))
            {
                return null;
            }

            try
            {
                return XmlSerializerCache.Load<ProjectContentInfo>(cacheFile);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e, cacheFile);
            }

            return null;
        }

        /// <summary>
        ///   Сохранение кэша информации о программных файлах.
        /// </summary>
        public void SaveProgramCache()
        {
            try
            {
                // Written under _filesPath; any error is logged and swallowed, so the caller gets
                // no sign of a failed save.
                XmlSerializerCache.Save(this, Path.Combine(_filesPath, ProgramFilesList));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        ///   Сохранение кэша информации о файлах проекта.
        /// </summary>
        public void SaveProjectCache()
        {
            try
            {
                // Saves into _filesPath; the overload below takes the folder explicitly. Errors
                // are logged, not rethrown.
                XmlSerializerCache.Save(this, Path.Combine(_filesPath, ProjectFilesList));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        ///   Сохранение кэша информации о файлах проекта.
        /// </summary>
        /// <param name="path">Путь к папке проекта.</param>
        public void SaveProjectCache(string path)
        {
            try
            {
                XmlSerializerCache.Save(this, Path.Combine(path, ProjectFilesList));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        ///   Удаление кэша информации о программных файлах.
        /// </summary>
        public static void DeleteProgramCache()
        {
            // A missing cache is not an error; a failed delete is logged and ignored.
            string file = Path.Combine(ApplicationHlp.ProgramFolder, ProgramFilesList);
            if (!File.Exists(file))
            {
                return;
            }

            try
            {
                File.Delete(file);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        ///   Удаление кэша информации о файлах проекта.
        /// </summary>
        /// <param name="path">Путь к папке проекта.</param>
        public static void DeleteProjectCache(string path)
        {
            string file = Path.Combine(path, ProjectFilesList);
            if (!File.Exists(file))
            {
                return;
            }

            try
            {
                File.Delete(file);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        ///    Обновление файлов проекта RT. 
        /// </summary>
        public void UpdateRtProjectFiles(string[] userFolders)
        {
            // ConfigValues.xml entries under Config and all files of the user folders are
            // refreshed first, so newly appeared files are already in the map before the removal
            // pass below.
            UpdateRtProjectFilesInternal();
            UpdateUserProjectFilesInternal(userFolders);

            // Удаление несуществующих RT файлов.
            foreach (ProjectFileInfo info in FilesMap.Values.ToArray())
            {
                // The loop runs over a snapshot array because removing from a Dictionary while
                // enumerating its Values would throw. Any RT entry, of any type, whose Path does
                // not name an existing file is dropped, including RT entries that neither refresh
                // above visited.
                if (info.IsRTFile && !File.Exists(info.Path))
                {
                    FilesMap.Remove(info.Name);
                }
            }
        }

        /// <summary>
        ///    Обновление пользовательских файлов проекта. 
        /// </summary>
        public void UpdateUserProjectFiles(string[] userFolders)
        {
            // Unlike UpdateRtProjectFiles, Config is not rescanned and only User-type entries are
            // pruned.
            UpdateUserProjectFilesInternal(userFolders);

            // Удаление несуществующих пользовательских файлов.
            foreach (ProjectFileInfo info in FilesMap.Values.ToArray())
            {
                if ((info.FileType == FileTypes.User) && !File.Exists(info.Path))
                {
                    FilesMap.Remove(info.Name);
                }
            }
        }


        #endregion

        #region Methods

        /// <summary>
        ///   Добавление информации о файле.
        /// </summary>
        private void AddInfo(string name, FileInfo file, FileTypes fileType, bool isRTFile)
        {
            try
            {
                // The constructor reads size and UTC write time from the FileInfo and computes the
                // hash through FileHlp.GetHashCode on the full path, so each added entry costs a
                // hash of that file.
                var info = new ProjectFileInfo(name, file, fileType, isRTFile);
                // Indexer assignment, so an existing entry with the same relative name is replaced
                // rather than duplicated.
                FilesMap[info.Name] = info;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, name, file.FullName);
                // Logged with the name and full path, then rethrown, so one unreadable file aborts
                // the caller's whole scan unless that caller catches it.
                throw;
            }
        }

        /// <summary>
        ///   Добавление информации о файле.
        /// </summary>
        private void AddInfo(FileInfo file, string subDir, FileTypes fileType, bool isRTFile)
        {
            // Key is the relative folder joined with the file name, for example folder
            // Config\Report and file a.mrt give Config\Report\a.mrt. With an empty folder the key
            // is just the name.
            AddInfo(Path.Combine(subDir, file.Name), file, fileType, isRTFile);
        }

        private void AddFile(string subDir, string name, FileTypes fileType, bool isRTFile = false)
        {
            // Three-part combine: an empty subDir leaves _filesPath joined with name. Missing
            // files are skipped without notice.
            string file = Path.Combine(_filesPath, subDir, name);
            if (File.Exists(file))
            {
                AddInfo(new FileInfo(file), subDir, fileType, isRTFile);
            }
        }

        private void AddFiles(string subDir, FileTypes fileType, string searchPattern, bool recursive)
        {
            // A missing folder adds nothing.
            var dirInfo = new DirectoryInfo(Path.Combine(_filesPath, subDir));
            if (!dirInfo.Exists)
            {
                return;
            }

            // The pattern filters only files; when recursive, every subfolder is still entered, so
            // a pattern such as *.xaml is applied at each level.
            foreach (FileInfo info in dirInfo.EnumerateFiles(searchPattern))
            {
                AddInfo(info, subDir, fileType, false);
            }

            if (!recursive)
            {
                return;
            }

            foreach (DirectoryInfo subDirInfo in dirInfo.EnumerateDirectories())
            {
                // Recursion passes the relative path, which keeps keys relative to _filesPath.
                AddFiles(Path.Combine(subDir, subDirInfo.Name), fileType, searchPattern, true);
            }
        }

        private void AddRtFiles(string subDir, FileTypes fileType)
        {
            // Non-recursive: only files directly in the folder are added, all of them flagged as
            // RT.
            var dirInfo = new DirectoryInfo(Path.Combine(_filesPath, subDir));
            if (!dirInfo.Exists)
            {
                return;
            }

            foreach (FileInfo info in dirInfo.EnumerateFiles())
            {
                AddInfo(info, subDir, fileType, true);
            }
        }

        private void AddRtFilesRecursive(string subDir, FileTypes fileType)
        {
            // Recursive variant used for user folders: every file at every depth is added as RT.
            var dirInfo = new DirectoryInfo(Path.Combine(_filesPath, subDir));
            if (!dirInfo.Exists)
            {
                return;
            }

            foreach (FileInfo info in dirInfo.EnumerateFiles())
            {
                AddInfo(info, subDir, fileType, true);
            }

            foreach (DirectoryInfo subDirInfo in dirInfo.EnumerateDirectories())
            {
                AddRtFilesRecursive(Path.Combine(subDir, subDirInfo.Name), fileType);
            }
        }

        private void UpdateRtInfo(FileInfo file, string subDir, FileTypes fileType)
        {
            // Same key scheme as AddInfo, so a scanned file finds the entry that an earlier add or
            // a loaded cache made for it.
            string key = Path.Combine(subDir, file.Name);
            ProjectFileInfo info;
            if (FilesMap.TryGetValue(key, out info))
            {
                // Unchanged size and UTC write time count as an unchanged file and skip rehashing;
                // the entry is left as is, including its Path.
                if ((info.Size == file.Length) && (info.FileTime == file.LastWriteTimeUtc))
                {
                    return;
                }

                // Only size, time, path and hash are refreshed; the type and RT flag of an
                // existing entry stay as they were.
                info.Size = file.Length;
                info.FileTime = file.LastWriteTimeUtc;
                info.Path = file.FullName;
                info.Hash = FileHlp.GetHashCode(info.Path);
                return;
            }

            // Files not yet in the map are added as RT entries of the given type.
            AddInfo(key, file, fileType, true);
        }

        private void UpdateRtFilesRecursive(string subDir, FileTypes fileType, string searchPattern)
        {
            // Mirrors AddRtFilesRecursive but updates in place, filtering files by the pattern at
            // each level while entering every subfolder.
            var dirInfo = new DirectoryInfo(Path.Combine(_filesPath, subDir));
            if (!dirInfo.Exists)
            {
                return;
            }

            foreach (FileInfo info in dirInfo.EnumerateFiles(searchPattern))
            {
                UpdateRtInfo(info, subDir, fileType);
            }

            foreach (DirectoryInfo subDirInfo in dirInfo.EnumerateDirectories())
            {
                UpdateRtFilesRecursive(Path.Combine(subDir, subDirInfo.Name), fileType, searchPattern);
            }
        }

        /// <summary>
        ///   Добавление файлов программы.
        /// </summary>
        private void AddProgramFiles()
        {
            // Root folder: the two named files, plus every file matching each extension pattern,
            // without descending into subfolders.
            AddFile(string.Empty, "SelbeLia.Config.xml", FileTypes.Program);
            AddFile(string.Empty, "SelbeLia.exe.local", FileTypes.Program);
            AddFiles(string.Empty, FileTypes.Program, "*.dll", false);
            AddFiles(string.Empty, FileTypes.Program, "*.exe", false);
            AddFiles(string.Empty, FileTypes.Program, "*.bat", false);
            AddFiles(string.Empty, FileTypes.Program, "*.config", false);
            AddFiles(string.Empty, FileTypes.Program, "*.ocx", false);

            // Whole subtrees with any file name are taken for these folders.
            AddFiles("Addins", FileTypes.Program, "*", true);

            AddFiles("Config\\DynamicFBConfig", FileTypes.Program, "*", true);

            AddFiles("Config\\Images", FileTypes.Program, "*", true);
            AddFiles("Config\\MasterLogic", FileTypes.Program, "*", true);
            AddFiles("Config\\Metrology", FileTypes.Program, "*", true);
            AddFiles("Config\\Report", FileTypes.Program, "*", true);
            // Styles, Templates and ThemeColors are scanned twice, once per extension, so only
            // XAML and BAML files at any depth are taken from them.
            AddFiles("Config\\Styles", FileTypes.Program, "*.xaml", true);
            AddFiles("Config\\Templates", FileTypes.Program, "*.xaml", true);
            AddFiles("Config\\ThemeColors", FileTypes.Program, "*.xaml", true);
            AddFiles("Config\\Styles", FileTypes.Program, "*.baml", true);
            AddFiles("Config\\Templates", FileTypes.Program, "*.baml", true);
            AddFiles("Config\\ThemeColors", FileTypes.Program, "*.baml", true);
            AddFiles("data", FileTypes.Program, "*", true);
            AddFiles("firebird", FileTypes.Program, "*", true);
            AddFiles("Localization", FileTypes.Program, "*", true);
            AddFiles("ru", FileTypes.Program, "*", true);
            AddFiles("StimulsoftThemes", FileTypes.Program, "*", true);
        }

        /// <summary>
        ///   Добавление файлов клиента.
        /// </summary>
        private void AddClientFiles()
        {
            // Only files directly in ClientFiles are taken, and each is keyed by its bare name
            // without the folder.
            string path = Path.Combine(_filesPath, "ClientFiles");
            if (!Directory.Exists(path))
            {
                return;
            }

            var dirInfo = new DirectoryInfo(path);
            foreach (FileInfo info in dirInfo.EnumerateFiles())
            {
                AddInfo(info.Name, info, FileTypes.Client, false);
            }
        }

        /// <summary>
        ///   Добавление файлов конфигурации проекта
        /// </summary>
        /// <param name="subDir">Ссылка на Каталог</param>
        private void AddConfigProjectFiles(string subDir = "Config")
        {
            // Walks Config recursively; subDir is the relative path of the folder being scanned.
            var dirInfo = new DirectoryInfo(Path.Combine(_filesPath, subDir));
            if (!dirInfo.Exists)
            {
                return;
            }

            foreach (FileInfo info in dirInfo.EnumerateFiles())
            {
                // Файл ConfigValues.xml, считается RT файлом, т.к. должен копироваться в случаных синхронизациях, 
                // если файл отсутствует (но не перезаписываться).
                AddInfo(info, subDir, FileTypes.Config, info.Name == "ConfigValues.xml");
            }

            foreach (DirectoryInfo subDirInfo in dirInfo.EnumerateDirectories())
            {
                // Only the DB folder directly under Config gets the special filter; a folder named
                // DB deeper in the tree is walked like any other.
                if ((subDir == "Config") && (subDirInfo.Name == "DB"))
                {
                    // Из папки Config\DB будем забирать только "разработческие" файлы. 
                    foreach (FileInfo info in subDirInfo.EnumerateFiles())
                    {
                        // Only development copies are kept, matched case-insensitively. For
                        // example, OCDB_DT.FDB is added as a Database entry, OCDB.FDB is skipped,
                        // and subfolders of DB are not entered.
                        if (info.Name.EndsWith("_DT.FDB", StringComparison.OrdinalIgnoreCase))
                        {
                            AddInfo(info, "Config\\DB", FileTypes.Database, false);
                        }
                    }
                }
                else
                {
                    AddConfigProjectFiles(Path.Combine(subDir, subDirInfo.Name));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Обновление файлов проекта RT
        /// </summary>
        private void UpdateRtProjectFilesInternal()
        {
            // Only files named ConfigValues.xml are refreshed, at any depth under Config, which
            // matches the one Config file that AddConfigProjectFiles marks as RT.
            UpdateRtFilesRecursive("Config", FileTypes.Config, "ConfigValues.xml");
        }

        /// <summary>
        /// Добавление файлов проекта доступных для изменения в пользовательской работе 
        /// </summary>
        public void AddUserProjectFiles(string[] userFolders)
        {
            // A null list and empty entries are ignored; each folder is taken relative to
            // _filesPath.
            if (userFolders == null)
            {
                return;
            }

            foreach (string folder in userFolders)
            {
                if (string.IsNullOrEmpty(folder))
                {
                    continue;
                }

                try
                {
                    // Errors in one folder are logged and the next folder is still processed;
                    // files already added from the failing folder stay in the map.
                    AddRtFilesRecursive(folder, FileTypes.User);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e, folder);
                }
            }
        }

        /// <summary>
        /// Обновление файлов проекта доступных для изменения в пользовательской работе 
        /// </summary>
        private void UpdateUserProjectFilesInternal(string[] userFolders)
        {
            if (userFolders == null)
            {
                return;
            }

            foreach (string folder in userFolders)
            {
                if (string.IsNullOrEmpty(folder))
                {
                    continue;
                }

                try
                {
                    // Pattern * refreshes every file of the folder tree; removing vanished files
                    // is left to the public callers.
                    UpdateRtFilesRecursive(folder, FileTypes.User, "*");
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e, folder);
                }
            }
        }

        private void AddItemFiles(ITreeItemHlp item, string subDir)
        {
            string name;
            try
            {
                // An item whose short name cannot be combined is logged and skipped together with
                // its whole subtree, because the method returns before visiting children.
                name = Path.Combine(subDir, item.ShortFileName);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteTimed("AddItemFiles: " + ex.Message + " subDir='" + subDir + "'. item.ShortFileName='" + item.ShortFileName + "'");
                return;
            }

            switch (item.ObjectType)
            {
                case SelbeLiaLib.EObjectType.ModuleRT:
                case SelbeLiaLib.EObjectType.Module:
                    // Module items contribute all files directly in their own folder as Fb RT
                    // entries.
                    AddRtFiles(name, FileTypes.Fb);
                    break;

                default:
                    break;
            }

            if (item.ContainsAttributes)
            {
                foreach (IAttributeHlp attr in item.Attributes)
                {
                    string docName = attr.DocFile;
                    if (string.IsNullOrEmpty(docName))
                    {
                        continue;
                    }

                    // Only the last segment of DocFile is used under the item's folder, for
                    // example item path A\B and a DocFile ending in Trend1 give docPath
                    // A\B\Trend1.
                    string docPath = Path.Combine(name, Path.GetFileName(docName));

                    switch (attr.Type)
                    {
                        case SelbeLiaLib.EDocType.dtTrend:
                        case SelbeLiaLib.EDocType.TrendExt:
                            // Existence is checked on DocFile exactly as given, while the entries
                            // are looked up at docPath under _filesPath.
                            if (Directory.Exists(docName))
                            {
                                AddFile(docPath, RTTrendDocFile, FileTypes.Document, true);
                                AddFile(docPath, DTTrendDocFile, FileTypes.Document);
                            }

                            break;

                        case SelbeLiaLib.EDocType.dtReport:
                            if (Directory.Exists(docName))
                            {
                                // Файлы не кэшируем, т.к. отчеты зачастую будут отключаться.
                                // Делаем вид, что это не RT файлы, чтобы impot постоянно копировал.
                                AddFile(docPath, "mrt.mgs", FileTypes.Document);
                                AddFile(docPath, "mrts.mgs", FileTypes.Document);
                                AddFile(docPath, "image.bmp", FileTypes.Resource);
                                AddFile(docPath, "resources.xml", FileTypes.Resource);
                                // Only the top level of the report's Res folder is added.
                                AddFiles(Path.Combine(docPath, "Res"), FileTypes.Resource, "*", false);
                            }

                            break;

                        default:
                            // A plain document file is keyed under the item's folder by its file
                            // name; a document folder contributes its top-level files.
                            if (File.Exists(docName))
                            {
                                AddFile(name, Path.GetFileName(docName), FileTypes.Document);
                            }
                            else if (Directory.Exists(docName))
                            {
                                AddFiles(docPath, FileTypes.Document, "*", false);
                            }

                            break;
                    }
                }
            }

            // Собираем файлы нижестоящих папок и объектов.
            foreach (ITreeItemHlp subItem in item.EnumHlpChilds(SelbeLiaLib.TreeItemMask.ObjectOrFuncBlock))
            {
                // Children matching the object or function block mask are walked with this item's
                // relative path as their folder.
                AddItemFiles(subItem, name);
            }
        }

        /// <summary>
        /// Same live view as AllFiles.
        /// </summary>
        public IEnumerable<ProjectFileInfo> GetFiles()
        {
            return FilesMap.Values;
        }

        public IEnumerable<ProjectFileInfo> GetFiles(bool isIncludeRtFiles, bool isIncludeUserFiles)
        {
            // With RT files included, the user flag has no effect and every entry is returned.
            // Otherwise RT entries are dropped, except User-type ones when isIncludeUserFiles is
            // set. In that case a User RT file is kept, but the RT ConfigValues.xml entry of type
            // Config is not.
            if (isIncludeRtFiles)
            {
                return FilesMap.Values;
            }

            if (!isIncludeUserFiles)
            {
                return FilesMap.Values.Where(info => !info.IsRTFile);
            }

            return FilesMap.Values.Where(info => !info.IsRTFile || info.FileType == FileTypes.User);
        }

        /// <summary>
        /// Возвращает хеш кода содержимого
        /// </summary>
        /// <param name="isIncludeRtFiles">Учитывать или нет файлы RT</param>
        public string GetContentHashCode(bool isIncludeRtFiles, bool isIncludeUserFiles)
        {
            // Each entry's UTF-8 name bytes and then its ASCII hash bytes are appended with no
            // separator, in the map's enumeration order, so the digest depends on that order as
            // well as on the contents.
            var crc = new List<byte>();
            foreach (ProjectFileInfo info in GetFiles(isIncludeRtFiles, isIncludeUserFiles))
            {
                crc.AddRange(Encoding.UTF8.GetBytes(info.Name));
                crc.AddRange(Encoding.ASCII.GetBytes(info.Hash));
            }

            // The result is the 16-byte MD5 in BitConverter text form: uppercase hex pairs joined
            // by dashes, 47 characters.
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(crc.ToArray());
                return BitConverter.ToString(hash);
            }
        }

        public ProjectContentInfo Clone()
        {
            // Private fields can be set in the initializer because this runs inside the class. The
            // map is new and every entry is copied, so changes to the clone's entries do not reach
            // this instance, while the project reference is shared.
            var other = new ProjectContentInfo
                        {
                            _filesPath = _filesPath, 
                            _project = _project, 
                            FilesMap = new Dictionary<string, ProjectFileInfo>(FilesMap.Count)
                        };

            foreach (var item in FilesMap.Values)
            {
                other.FilesMap[item.Name] = new ProjectFileInfo(item);
            }

            return other;
        }

        /// <summary>
        /// Обновляет основные файлы баз данных по файлам для разработки 
        /// </summary>
        public static void UpdateDatabases(string projectPath)
        {
            try
            {
                // Each development copy, if present, overwrites the main database of the same name
                // without _DT. A missing folder or missing file means nothing is copied.
                string dbFolder = Path.Combine(projectPath, @"Config\DB");
                if (!Directory.Exists(dbFolder))
                {
                    return;
                }

                string dbFile = Path.Combine(dbFolder, ObjectCallDbDt);
                if (File.Exists(dbFile))
                {
                    File.Copy(dbFile, Path.Combine(dbFolder, ObjectCallDb), true);
                }

                dbFile = Path.Combine(dbFolder, ObjectCallStoreDataDbDt);
                if (File.Exists(dbFile))
                {
                    File.Copy(dbFile, Path.Combine(dbFolder, ObjectCallStoreDataDb), true);
                }
            }
            catch (Exception e)
            {
                // An error in the first copy is logged and the second copy is not attempted.
                TimedTrace.WriteException(false, e);
            }
        }


        #endregion
    }
}

using System;
using System.IO;
using System.Linq;

namespace AlvaVio.Library.IO
{
    /// <summary>
    /// Members of DirectoryHlp whose callers are outside 048; the class itself stands in
    /// 048_SolreVel/src/AlvaVio/Library/IO/DirectoryHlp.cs, compiled into this library.
    /// </summary>
    public partial class DirectoryHlp
    {
        public static void Copy(string source, string dest)
        {
            Copy(source, dest, null);
        }

        /// <summary>
        /// Создает каталог файла path (или сам каталог path, если isDirectory), если его нет.
        /// </summary>
        public static void CheckDirectory(string path, bool isDirectory = false)
        {
            var dir = isDirectory ? path : Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Удаляет файлы каталога по маске (без подкаталогов); нет каталога - ничего не делает.
        /// </summary>
        public static void RemoveFiles(string path, string searchPattern = "*")
        {
            if (!Directory.Exists(path))
                return;
            foreach (var file in Directory.GetFiles(path, searchPattern))
            {
                RemoveReadonly(file);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Удаляет каталог со всем содержимым, снимая атрибут "только чтение"; keepDirectory
        /// оставляет сам (пустой) каталог.
        /// </summary>
        public static void DeleteReadOnly(string path, bool keepDirectory)
        {
            if (!Directory.Exists(path))
                return;
            var dirInfo = new DirectoryInfo(path);
            foreach (var info in dirInfo.GetFileSystemInfos("*", SearchOption.AllDirectories))
                info.Attributes &= ~FileAttributes.ReadOnly;
            if (keepDirectory)
            {
                foreach (var file in dirInfo.GetFiles())
                    file.Delete();
                foreach (var dir in dirInfo.GetDirectories())
                    dir.Delete(true);
            }
            else
            {
                dirInfo.Attributes &= ~FileAttributes.ReadOnly;
                dirInfo.Delete(true);
            }
        }

        /// <summary>
        /// Делает каталог пустым: удаляет его с содержимым (или только содержимое, keepDirectory)
        /// и создает заново.
        /// </summary>
        public static void RecreateDir(string path, bool keepDirectory)
        {
            DeleteReadOnly(path, keepDirectory);
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Новый пустой каталог с уникальным именем во временной папке.
        /// </summary>
        public static string GetTemporaryDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Самое позднее время изменения (UTC) файлов по маске в каталоге и его подкаталогах;
        /// DateTime.MinValue, если файлов или каталога нет.
        /// </summary>
        public static DateTime GetLastFileModifiedTime(string path, string searchPattern)
        {
            if (!Directory.Exists(path))
                return DateTime.MinValue;
            var files = Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
            return files.Length == 0 ? DateTime.MinValue : files.Max(f => File.GetLastWriteTimeUtc(f));
        }
    }
}

/*
 * Path and file-name helpers: replacing forbidden characters, building timestamp names, creating
 * missing folders, locating the running program, and testing folder nesting by string comparison
 * alone.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace AlvaVio.Library
{
    public class PathUtils
    {
        #region Имена каталогов и файлов

        public static readonly char[] InvalidChars = new[] { '<', '>', ':', '/', '\\', '|', '?', '*' };

        public static string ValidateName(string name)
        {
            // Each listed character becomes '_', so "a:b?c" gives "a_b_c".
            foreach (var C in InvalidChars)
                name = name.Replace(C, '_');
            return name;
        }

        private static string AddingZeroBeforeIfNeed(int time)
        {
            // Pads single digits, so 7 gives "07"; values of 10 and up are returned as they are.
            if (time < 10) return string.Format("0{0}", time);
            return time.ToString();
        }

        public static string CreateNameOnTime(string ext)
        {
            // Produces local-time names shaped YYYY-MM-DD HH_MM_SS, which sort by time as text;
            // ext is appended as given, so include its dot. Two calls in the same second give the
            // same name.
            var dateTime = DateTime.Now;
            return String.Format(
                "{0}-{1}-{2} {3}_{4}_{5}{6}",
                dateTime.Year,
                AddingZeroBeforeIfNeed(dateTime.Month),
                AddingZeroBeforeIfNeed(dateTime.Day),
                AddingZeroBeforeIfNeed(dateTime.Hour),
                AddingZeroBeforeIfNeed(dateTime.Minute),
                AddingZeroBeforeIfNeed(dateTime.Second),
                ext);
        }

        /// <summary>
        /// Проверить наличие требуемого каталога, если его нет то создать
        /// </summary>
        /// <param name="path">путь к каталогу</param>
        /// <returns>Переданный путь</returns>
        public static string CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        public static void CheckFileDirectory(string fileName)
        {
            // Null or empty names and bare file names with no directory part are skipped.
            if (!String.IsNullOrEmpty(fileName))
                if (!String.IsNullOrEmpty(Path.GetDirectoryName(fileName)) && !Directory.Exists(Path.GetDirectoryName(fileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        }

        /// <summary>
        /// Каталог запущенной программы (входной сборки; без нее - базовый каталог домена).
        /// </summary>
        public static string ExecutableDirectory
        {
            get
            {
                var entry = System.Reflection.Assembly.GetEntryAssembly();
                // When there is no entry assembly or its Location is empty, the domain base
                // directory is used without its trailing separator.
                if (entry != null && !string.IsNullOrEmpty(entry.Location))
                    return Path.GetDirectoryName(entry.Location);
                return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        public static string GetAssemblyDirectory(Type type)
        {
            return Path.GetDirectoryName(type.Assembly.Location);
        }

        /// <summary>
        /// Проверить является ли child дочерним каталогом parent
        /// </summary>
        public static bool IsChildDir(string parent, string child)
        {
            // Case-insensitive after normalizing slashes, with no path resolution: "c:/a/b" is a
            // child of "C:\A", but "C:\AB" is not, because a separator is appended to parent.
            parent = parent.Trim().ToUpper().Replace('/', '\\');
            child = child.Trim().ToUpper().Replace('/', '\\');
            return child == parent || child.StartsWith(parent.TrimEnd('\\') + "\\");
        }

        #endregion
    }
}

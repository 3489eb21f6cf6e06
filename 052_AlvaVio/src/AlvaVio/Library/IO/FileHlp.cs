/*
 * Static file helpers: reading and writing text in code page 1251, reading raw bytes, computing an
 * MD5 hex string, clearing read-only and pruning a folder to a maximum file count. Each method
 * opens and closes its own stream, and no state is shared between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AlvaVio.Library.IO
{
    public class FileHlp
    {

        public static void RemoveReadonly(string fileName)
        {
            // Attributes are read again when setting, so only the ReadOnly bit is cleared and
            // every other attribute is kept.
            if ((File.Exists(fileName)) && ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0))
                File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
        }

        public static void DeleteIfExists(string fileName)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);
        }

        public static string ReadFile(string fileName)
        {
            // Reading and writing both use code page 1251, so text written by WriteFile reads back
            // unchanged only for characters that page can represent.
            using (var fileReader = new StreamReader(fileName, Encoding.GetEncoding(1251))) 
            {
               return fileReader.ReadToEnd();
            }
        }

        public static void WriteFile(string fileName, string s)
        {
            using (var fileWriter = new StreamWriter(fileName, false, Encoding.GetEncoding(1251)))
            {
                fileWriter.Write(s);
            }
        }

        public static string GetHashCode(string fileName)
        {
            string s;
            using (var fileReadStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var bytes = new byte[fileReadStream.Length];
                fileReadStream.Read(bytes, 0, (int)fileReadStream.Length);
                // The result is the 16 hash bytes as uppercase hex pairs joined by dashes: 32 hex
                // digits plus 15 dashes, 47 characters.
                s = BitConverter.ToString(MD5.Create().ComputeHash(bytes));
            }
            return s;
        }

        /// <summary>
        /// читает бинарное содеражимое файла
        /// </summary>
        /// <param name="fileName">полный имя файла</param>
        /// <returns>бинарное содеражимое файла</returns>
        public static byte[] ReadBinary(string fileName)
        {
            using (var fileReadStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var bytes = new byte[fileReadStream.Length];
                fileReadStream.Read(bytes, 0, (int)fileReadStream.Length);
                return bytes;
            }
        }

        public static void CleanupFolder(string folder, string filter, int maxCount)
        {
            try
            {
                string[] files = Directory.GetFiles(folder, filter);
                // Folders with fewer than maxCount matching files are left alone.
                if (files.Length < maxCount) return;
                // Files are sorted by name and the first Length - maxCount are deleted: with 12
                // files and maxCount 10, the two lowest names go.
                Array.Sort(files);

                for (int i = 0; i < files.Length - maxCount; i++)
                    File.Delete(files[i]);
            }
            catch (Exception)
            {
                /* do nothing */
            }
        }

        public static long GetFileSize(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            return fileInfo.Length;
        }
    }
}

/*
 * Copies a directory's files into a destination directory, creating the destination first if
 * needed, and can copy subdirectories the same way. It skips files whose names appear in a
 * pipe-separated exclusion list and can filter files by a search pattern. The three-argument
 * overload copies all files recursively. When a copy throws, RemoveReadonly clears the read-only
 * attribute on the destination file and the copy is tried once more; a second failure propagates
 * to the caller.
 */
using System;
using System.IO;
using System.Linq;

namespace AlvaVio.Library.IO
{
    public partial class DirectoryHlp
    {
        public static void Copy(string source, string dest, string excludeFiles)
        {
            Copy(source, dest, excludeFiles, null, true);
        }
        public static void Copy(string source, string dest, string excludeFiles, string searchPattern, bool recursive)
        {
            if (!Directory.Exists(dest))
            {
                Directory.CreateDirectory(dest);
            }
            DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(source);
            foreach (FileInfo fileInfo in string.IsNullOrEmpty(searchPattern) ? sourceDirectoryInfo.GetFiles() : sourceDirectoryInfo.GetFiles(searchPattern))
            {
                // Names are matched exactly and case-sensitively against each pipe-separated
                // entry, at every level of recursion; for example, "a.txt|b.log" skips only files
                // named a.txt or b.log.
                if (string.IsNullOrEmpty(excludeFiles) || !excludeFiles.Split('|').Contains(fileInfo.Name))
                {
                    string destFileName = Path.Combine(dest, fileInfo.Name);
                    try
                    {
                        fileInfo.CopyTo(destFileName, true);
                    }
                    catch (Exception)
                    {
                        RemoveReadonly(destFileName);
                        fileInfo.CopyTo(destFileName, true);
                    }
                }
            }

            // Copying subdirectories
            if (recursive)
                foreach (DirectoryInfo subdir in sourceDirectoryInfo.GetDirectories())
                    Copy(subdir.FullName, Path.Combine(dest, subdir.Name), excludeFiles, searchPattern, recursive);
        }

        public static void RemoveReadonly(string fileName)
        {
            // Only the ReadOnly bit is cleared and other attributes are kept; a missing file is
            // left alone, so the retried copy can still fail for other reasons.
            if (File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0)
                File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
        }
    }
}

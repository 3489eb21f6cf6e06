/*
 * Provides file helpers for setup builds: reading the value of a "#define" line from a text file,
 * clearing the read-only attribute, and copying a directory tree. The two IsConfigOptionDefined
 * overloads share one scan that stops at the first matching line. The two Copy overloads share one
 * recursive method. That method creates each destination folder, copies matching files with
 * overwrite after clearing read-only on the target, then descends into every subfolder.
 */
using System;
using System.IO;

namespace WixSetupLibrary.WixCommon
{
    class Share
    {
        public static bool IsConfigOptionDefined(string option, string file, out string value)
        {
            value = "";
            using (StreamReader reader = File.OpenText(file))
            {
                string line = "";

                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    // The scan returns at the first trimmed line that starts with "#define" and
                    // contains the option text anywhere. A bare "#define NAME" still returns true,
                    // with an empty value.
                    if (line.StartsWith("#define") && line.Contains(option))
                    {
                        // Skips the name plus one separator, e.g. for `#define VERSION "1.2"`
                        // IndexOf gives 8, plus 7 plus 1 gives 16, so Substring(16) yields "1.2"
                        // once quotes are trimmed.
                        int start = line.IndexOf(option) + option.Length + 1;
                        if (line.Length > start)
                        {
                            value = line.Substring(start).Trim(new char[] {' ', '\"', '\t'});
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsConfigOptionDefined(string option, string file)
        {
            string value;

            return IsConfigOptionDefined(option, file, out value);
        }

        public static void RemoveReadonly(string fileName)
        {
            if (File.Exists(fileName))
            {
                if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0)
                {
                    File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
                }
            }
        }

        public static void Copy(string source, string dest, string excludeFile = null)
        {
            Copy(source, dest, excludeFile, null, true);
        }

        public static void Copy(string source, string dest, string excludeFile, string searchPattern, bool recursive)
        {
            if (!Directory.Exists(dest))
            {
                Directory.CreateDirectory(dest);
            }

            var sourcedir = new DirectoryInfo(source);

            foreach (FileInfo fi in string.IsNullOrEmpty(searchPattern) ? sourcedir.GetFiles() : sourcedir.GetFiles(searchPattern))
            {
                // The exclusion compares the bare file name exactly and applies at every depth of
                // the recursion.
                if (string.IsNullOrEmpty(excludeFile) || fi.Name != excludeFile)
                {
                    string filename = Path.Combine(dest, fi.Name);

                    // CopyTo with overwrite fails on a read-only destination, so the flag is
                    // cleared first; RemoveReadonly does nothing when the target does not exist
                    // yet.
                    RemoveReadonly(filename);

                    fi.CopyTo(filename, true);
                }
            }

            if (recursive)
            {
                // The search pattern filters files only; every subfolder is still visited.
                foreach (DirectoryInfo sourceinfo in sourcedir.GetDirectories())
                {
                    Copy(sourceinfo.FullName, Path.Combine(dest, sourceinfo.Name), excludeFile, searchPattern, recursive);
                }
            }
        }
    }
}

/*
 * Static helpers for converting values, formatting objects and sequences that may be null,
 * trimming suffixes, formatting time stamps, and copying or clearing folders recursively. The
 * methods are independent of each other. Among the folder helpers only CopyFolderContents catches
 * errors, reporting them as false; the others let System.IO exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace AlvaVio.Library.Extensions
{
    public static class SharpExtensions
    {
        /// <summary>
        /// The value as the given type: itself when it already is one, else through the type converter of
        /// the target type or of the value (invariant culture); null stays null.
        /// </summary>
        public static object ConvertWithTypeConverter(this object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var targetConverter = System.ComponentModel.TypeDescriptor.GetConverter(type);
            // The target-side converter is tried first, so the string "12" going to int passes
            // through the Int32 converter.
            if (targetConverter.CanConvertFrom(value.GetType()))
                return targetConverter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            var sourceConverter = System.ComponentModel.TypeDescriptor.GetConverter(value);
            if (sourceConverter.CanConvertTo(type))
                return sourceConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, type);
            // When neither converter applies, Convert.ChangeType is the last attempt; it needs
            // IConvertible and throws if no conversion exists.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The type is Nullable&lt;T&gt; (e.g. int?).
        /// </summary>
        public static bool IsNullableType(this Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        #region Model to string





        public static string ToSomeString(this object obj)
        {
            if (obj == null)
            {
                return "null";
            }

            return obj.ToString();
        }

        /// <summary>
        /// A null sequence yields "empty", not "0". Otherwise Count() enumerates the whole sequence
        /// unless it is a collection.
        /// </summary>
        public static string ToCountString<T>(this IEnumerable<T> collection)
        {
            if (collection == null)
            {
                return "empty";
            }

            return collection.Count().ToString();
        }

        public static T[] ToSomeArray<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                return new T[0];
            }

            return enumerable.ToArray();
        }


        /// <summary>
        /// Removes one occurrence of the suffix, so "file.txt.txt" with ".txt" gives "file.txt". A
        /// null input or suffix returns the input unchanged, and an empty suffix matches but
        /// removes nothing.
        /// </summary>
        public static string TrimEnd(this string input, string suffixToRemove, StringComparison comparisonType)
        {
            if (input != null && suffixToRemove != null && input.EndsWith(suffixToRemove, comparisonType))
            {
                return input.Substring(0, input.Length - suffixToRemove.Length);
            }

            return input;
        }




        public static bool CopyFolderContents(string SourcePath, string DestinationPath)
        {
            // Both paths get a trailing backslash so the recursive call can append a subfolder
            // name directly.
            SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
            DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";
            try
            {

                if (Directory.Exists(SourcePath))
                {
                    if (Directory.Exists(DestinationPath) == false)
                    {
                        Directory.CreateDirectory(DestinationPath);
                    }

                    foreach (var fls in Directory.GetFiles(SourcePath))
                    {
                        FileInfo flinfo = new FileInfo(fls);
                        // Existing destination files with the same name are overwritten.
                        flinfo.CopyTo(string.Format(@"{0}\{1}", DestinationPath, flinfo.Name), true);
                    }

                    foreach (var drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo drinfo = new DirectoryInfo(drs);

                        // Each subfolder is copied by recursion into a same-named folder under the
                        // destination. The first failing subtree stops the walk and returns false,
                        // and whatever was already copied is left in place.
                        if (CopyFolderContents(drs, DestinationPath + drinfo.Name) == false)
                        {
                            return false;
                        }
                    }
                }

                // A missing source folder is not an error: nothing is copied and the result is
                // true.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Gives e.g. 14:03:07.250. The invariant culture keeps the separators fixed whatever the
        /// thread culture.
        /// </summary>
        public static string ToTimeStringWithMilliseconds(this DateTime dateTime)
        {
            return dateTime.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public static string ToDateTimeStringWithMilliseconds(this DateTime dateTime)
        {
            return dateTime.ToString("dd.MM.yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Deletes the files, then each subfolder with Delete(true), but keeps the directory
        /// itself. Any IO error propagates.
        /// </summary>
        public static void DeleteDirectoryContents(DirectoryInfo directory)
        {
            FileInfo[] files = directory.GetFiles();
            DirectoryInfo[] dirs = directory.GetDirectories();

            foreach (FileInfo file in files)
            {
                file.Delete();
            }

            foreach (DirectoryInfo subDirectory in dirs)
            {
                subDirectory.Delete(true);
            }
        }

        /// <summary>
        /// Reaches the same result as DeleteDirectoryContents by walking depth-first: each
        /// subfolder is emptied by recursion and then deleted while empty.
        /// </summary>
        public static void ClearFolder(string folderName)
        {
            DirectoryInfo dir = new DirectoryInfo(folderName);

            foreach (FileInfo fi in dir.GetFiles())
            {
                fi.Delete();
            }

            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                ClearFolder(di.FullName);
                di.Delete();
            }
        }

        #endregion
    }
}

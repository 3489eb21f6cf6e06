/*
 * String extensions that turn a stored settings path into a concrete folder path. The
 * %ApplicationData% placeholder is swapped for a real special-folder path and trailing backslashes
 * are trimmed; other helpers add exactly one trailing backslash or turn %20 into spaces.
 * LocationHelper chains them when it builds log folder paths.
 */
using System;

namespace SoltaRio.Shared.WithWixSetupLibrary
{
    /// <summary>
    /// Расширения для класса <see cref="ApplicationExtSettings"/> 
    /// </summary>
    public static class ExtSettingsHelper
    {
        /// <summary>
        /// Вставить конечный путь для AppDataPath
        /// </summary>
        /// <param name="path">Должен содержать <see cref="ApplicationExtSettings.AppDataPath"/></param>
        public static string InsertAppData(this string path, bool isClientVersion = false)
        {
            // The default false picks the machine-wide CommonApplicationData folder; true picks
            // the per-user roaming ApplicationData folder.
            var appDataFolder = (!isClientVersion)
                ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // Replace is case-sensitive, so a path without the exact placeholder comes back
            // unchanged apart from trimmed trailing backslashes; "%ApplicationData%\\X\\" becomes
            // "<CommonAppData>\\X".
            return path.Replace("%ApplicationData%", appDataFolder).TrimEnd(new[] { '\\' });
        }

        public static string ToProgramDataPath(this string path)
        {
            return path.InsertAppData();
        }

        public static string ToAppDataRoamingPath(this string path)
        {
            return path.InsertAppData(true);
        }


        public static string EnsureSlash(this string folder)
        {
            // All trailing backslashes are trimmed first, so "C:\\a\\\\" and "C:\\a" both become
            // "C:\\a\\".
            return $"{folder.TrimEnd(new [] { '\\' })}" + @"\";
        }

        public static string Replace20Percent(this string inputstr)
        {
            // Only %20 is decoded; any other percent escape stays as it is.
            return inputstr.Replace("%20", " ");
        }


    }
}

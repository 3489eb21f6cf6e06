/*
 * Resolves and creates the folders for setup and monitor logs. Each public method reads
 * AppDataPath.cryptxt from an install or executables folder, decrypts it with CryptoConsts.Key,
 * expands it against the roaming AppData folder, appends a FolderNames subfolder and creates it.
 * Try swallows every failure, and the two getters fall back to a fixed folder via Ensure when no
 * path was built.
 */
using System;
using System.IO;

namespace SoltaRio.Shared.WithWixSetupLibrary
{
    public class LocationHelper
    {
        /// <summary>
        /// Получить путь к исполняемым файлам потребителя - 
        /// </summary>
        public static string GetExecutablesPath(bool trimEnd = true)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // TrimEnd() with no arguments strips trailing whitespace only; a trailing backslash on
            // BaseDirectory stays.
            return (trimEnd) ? baseDirectory.TrimEnd() : baseDirectory;
        }

        public static string GetAndCreate_CustomActionsLogFolder_Trimmed(string installDir)
        {
            var path = string.Empty;

            // An exception before path is assigned leaves it empty, so Ensure returns the
            // fallback; one thrown by CreateDirectory still returns the computed path even though
            // the folder may not exist.
            Try(() =>
            {
                var appDataPath = StringCipher.Decrypt(File.ReadAllText($"{installDir.TrimEnd('\\')}\\{KeyNames.AppDataPath.DotCryptxt()}"), CryptoConsts.Key);
                // The roaming ApplicationData folder is used here, not ProgramData, and %20 is
                // then turned into spaces.
                path = $"{appDataPath.ToAppDataRoamingPath()}\\{FolderNames.CustomActionsLogs}".Replace20Percent();

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            });

            return Ensure(path);
        }

        /// <summary>
        /// folderOnly names the subfolder to create and defaults to Temp.
        /// </summary>
        public static string GetAndCreate_MonitorFolder_Trimmed(string folderOnly = FolderNames.Temp)
        {
            var path = string.Empty;

            Try(() =>
            {
                var appDataPath = StringCipher.Decrypt(File.ReadAllText(GetExecutablesPath() + "\\" + KeyNames.AppDataPath.DotCryptxt()), CryptoConsts.Key); //не путать с MonitorAppDataPath
                path = $"{appDataPath.ToAppDataRoamingPath()}\\{folderOnly}".Replace20Percent();
                
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            });
            
            return Ensure(path);
        }

        public static void CreateAllLogsDirectories()
        {
            Try(() =>
            {
                var appDataPath = StringCipher.Decrypt(File.ReadAllText(GetExecutablesPath() + "\\" + KeyNames.AppDataPath.DotCryptxt()), CryptoConsts.Key);

                // A failure inside the loop ends it, so folders after the failing one are not
                // created.
                foreach (var item in FolderNames.Enumerate())
                {
                    var path = $"{appDataPath.ToAppDataRoamingPath()}\\{item}".Replace20Percent();//не путать с MonitorAppDataPath

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
            });


        }

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
            }
        }

        private static string Ensure(string path)
        {
            // Ensure does not create this fallback folder; callers get the path only.
            return string.IsNullOrWhiteSpace(path) ? $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).TrimEnd('\\')}\\AlvaVio\\SelbeLia4DSetupLogsEnsured" : path;
        }
    }
}

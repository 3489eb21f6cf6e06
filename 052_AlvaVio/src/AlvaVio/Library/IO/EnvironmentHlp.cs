/*
 * Resolves special folder paths by mapping each storage enum value to a shell folder identifier,
 * filled once in the static constructor, then passing that identifier to the native shell32 call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices; // Required for DLL import.
using System.Text;

namespace AlvaVio.Library.IO
{
    public static class EnvironmentHlp
    {
        private const int CSIDL_APPDATA = 0x1a;
        private const int CSIDL_COMMON_APPDATA = 0x23;
        private const int CSIDL_COMMON_DOCUMENTS = 0x2e;

        /// <summary>
        /// Enum values not added here make GetStorage throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<EnvironmentStorages, int> EnvironmentStorage;

        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);
      
        static EnvironmentHlp()
        {
            EnvironmentStorage = new Dictionary<EnvironmentStorages, int>();
            EnvironmentStorage.Add(EnvironmentStorages.CommonDocuments, CSIDL_COMMON_DOCUMENTS);
            EnvironmentStorage.Add(EnvironmentStorages.ApplicationData, CSIDL_APPDATA);
            EnvironmentStorage.Add(EnvironmentStorages.CommonApplicationData, CSIDL_COMMON_APPDATA);
        
        }

    public static string GetStorage(EnvironmentStorages type)
        {
            // Create string builder that can store a 1000 characters.
            var sb = new StringBuilder(1000);

            // The native call's boolean result is not checked, and passing false for fCreate asks
            // the shell not to create a missing folder.
            SHGetSpecialFolderPath(IntPtr.Zero, sb, EnvironmentStorage[type], false);
                return sb.ToString();
        }
    }
}

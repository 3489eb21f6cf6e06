/*
 * Names of settings keys. DotCryptxt appends ".cryptxt" to a key, which gives the file name under
 * which LocationHelper expects that key's encrypted value, such as "AppDataPath.cryptxt".
 */
using System;

namespace SoltaRio.Shared.WithWixSetupLibrary
{
    public static class KeyNames
    {
        public const string Suffix = "Suffix";
        public const string Version = "Version";
        public const string AppDataPath = "AppDataPath";

        public const string ServiceName = "ServiceName";
        public const string EnableService = "EnableService";

        /// <summary>
        /// Превращает путь в путь зашифрованного файла
        /// </summary>
        public static string DotCryptxt(this string key)
        {
            return key + ".cryptxt";
        }
    }
}

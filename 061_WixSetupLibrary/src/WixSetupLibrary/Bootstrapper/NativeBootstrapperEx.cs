using System;
using System.Diagnostics;
using System.IO;

namespace WixSetupLibrary.Bootstrapper
{
    /// <summary>
    /// Собирает setup.exe: пакет-предварительное условие (PrerequisiteFile) ставится, если
    /// значения реестра из PrerequisiteRegKeyValue нет, затем запускается PrimaryFile (msi).
    /// Сборку выполняет nbsbuilder.exe из папки инструментов, переданной в конструктор.
    /// </summary>
    public class NativeBootstrapperEx
    {
        private readonly string _toolsFolder;

        public string PrimaryFile;
        public string PrerequisiteFile;
        public string OutputFile;
        public string PrerequisiteRegKeyValue;

        public NativeBootstrapperEx(string toolsFolder)
        {
            _toolsFolder = toolsFolder;
        }

        /// <summary>
        /// Ждёт сборщик не дольше timeout мс; по истечении или при ненулевом коде выхода бросает
        /// исключение.
        /// </summary>
        public void Build(int timeout)
        {
            if (!File.Exists(PrimaryFile))
                throw new FileNotFoundException("No file " + PrimaryFile);
            if (!File.Exists(PrerequisiteFile))
                throw new FileNotFoundException("No file " + PrerequisiteFile);

            using (var process = Process.Start(new ProcessStartInfo
            {
                FileName = Path.Combine(_toolsFolder, "nbsbuilder.exe"),
                Arguments = "\"" + PrimaryFile + "\" \"" + PrerequisiteFile + "\" \"" + OutputFile + "\" \"" + PrerequisiteRegKeyValue + "\"",
                UseShellExecute = false,
                CreateNoWindow = true
            }))
            {
                if (!process.WaitForExit(timeout))
                {
                    process.Kill();
                    throw new TimeoutException("Bootstrapper build exceeded " + timeout + " ms");
                }
                if (process.ExitCode != 0)
                    throw new Exception("Bootstrapper build failed with code " + process.ExitCode);
            }
        }
    }
}

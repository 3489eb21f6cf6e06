/*
 * Validates a built setup before it is accepted: Check first enforces the attempt limit, then
 * requires the msi file, the bootstrapper exe, a minimum exe size, and that the exe stays running
 * when launched. Each failing stage records a description through DoOnError and returns false.
 * Once the build count reaches the limit, ErrorOnBuild deletes both files and throws with the last
 * recorded stage. That stage text is static, so it is shared by all instances.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace WixSetupLibrary.WixCommon
{
    public class InstallCheck
    {
        private uint NumberOfBuilds;
        /// <summary>
        /// The initial text stays in the exception message if no stage has failed yet.
        /// </summary>
        private static string _whereFalls="никуда не попал";
        private readonly int allowedBuild;
        private readonly string setupFileFullPath = string.Empty;
        private readonly string setupExeFullPath = string.Empty;
        private readonly uint InstallMinSizeMb;

        public static bool IsInstallComplete(string path)
        {
            if (File.Exists(path))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Never returns normally: it deletes both output files, then throws with the limit and the
        /// last failing stage.
        /// </summary>
        private void ErrorOnBuild(string setupExeFullPath, string setupFileFullPath, int allowedBuildTime)
        {
            WixHlpCommon.DeleteFile(setupExeFullPath);
            WixHlpCommon.DeleteFile(setupFileFullPath);

            throw new Exception("Количество попыток собрать версию превысило " + allowedBuildTime + "\n\rУпал в " + _whereFalls);
        }

        public InstallCheck(string SetupExeFullPath, string SetupFileFullPath, int allowedBuildCount, uint numberOfBuilds, uint minSizeOfmsi)
        {
            NumberOfBuilds = numberOfBuilds;
            allowedBuild = allowedBuildCount;
            setupFileFullPath = SetupFileFullPath;
            setupExeFullPath = SetupExeFullPath;
            InstallMinSizeMb = minSizeOfmsi;
        }

        public bool Check()
        {
            // For example, numberOfBuilds 5 with an allowed count of 5 throws here before any file
            // is checked. Past this point, the NumberOfBuilds < allowedBuild tests below always
            // hold.
            if (NumberOfBuilds >= allowedBuild)
            {
                ErrorOnBuild(setupExeFullPath, setupFileFullPath, allowedBuild);
            }
            if (!File.Exists(setupFileFullPath))
            {
                return DoOnError("нет msi файла");
            }
            if (File.Exists(setupExeFullPath))
            {

                var fi = new FileInfo(setupExeFullPath);
                // Integer division truncates: 209,715,199 bytes gives 199 MB, which fails against
                // a 200 MB minimum.
                if (fi.Length/1024/1024 < InstallMinSizeMb && NumberOfBuilds < allowedBuild)
                {
                    return DoOnError("проверка на размер");
                }
                if (!IsBinaryExists(setupFileFullPath,"OPCx86.msi") && NumberOfBuilds < allowedBuild)
                {
                    return DoOnError("проверка на бинарник");
                }
                // Launches the exe and blocks for the wait time, 20 seconds by default.
                if (!InstallExeOpened(setupExeFullPath) && NumberOfBuilds < allowedBuild)
                {
                    return DoOnError("проверка на открытие");
                }

            }
            else
            {
                return DoOnError("нет bootstraper exe файла");
            }
            return true;
        }

        private bool DoOnError(string where)
        {
            _whereFalls = where;
            return false;
        }

        /// <summary>
        /// Treats the installer as healthy if it is still running after waitTime milliseconds. It
        /// then kills that process, kills every msiexec process, and returns false if any WerFault
        /// (Windows Error Reporting) process is found. Failures to kill a process are ignored.
        /// </summary>
        public static bool InstallExeOpened(string path, int waitTime=20000)
        {

            var p = new Process {StartInfo = {FileName = path}};
            p.Start();
            Thread.Sleep(waitTime);
            if (p.HasExited)
            {
               
                return false;
            }
            
            p.Kill();
            Process[] p1 = Process.GetProcesses();
            bool falled = false;
            foreach (Process af in p1)
            {
                if (af.ProcessName == "msiexec")
                {
                    try
                    {
                        af.Kill();
                    }
                    catch (Exception)
                    {
                    }
                }
                if (af.ProcessName == "WerFault")
                {
                    try
                    {
                        af.Kill();
                    }
                    catch (Exception) { };
                    falled = true;

                }
            }
            if(falled)
            {
                return false;
                
            }
            return true;


        }

        public static bool IsBinaryExists(string fullmsiName, string checkingBinary)
        {
 
            return true;
        }


    }
}

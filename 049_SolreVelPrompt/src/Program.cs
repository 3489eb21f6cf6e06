/*
 * Console entry point that picks an action from its lowercased first argument, such as service
 * install, uninstall, start or stop, config writing, tests or an emergency HMI launch, and then
 * ends the process with an exit code. Main opens a setup log before the switch, so the helpers
 * here and in WinServiceInstaller can write through SetupLog.IfCreated while it runs. Helpers that
 * set a result pass it back to Main through the exitCode reference.
 */
namespace SolreVel.Prompt
{
    using SoltaRio.Shared.WithWixSetupLibrary;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    internal class Program
    {
        /// <summary>
        /// MonitorExe is joined to the executables folder to find which instance to kill; Monitor
        /// is the same name without extension, as GetProcessesByName expects.
        /// </summary>
        public const string MonitorExe = "SolreVel.exe";
        public const string Monitor = "SolreVel";
        public const string WinServiceExe = "SoltaRio.Topshelf.exe";

        private static void Main(string[] args)
        {
            // Starts as failure and changes only in branches that assign it, so install,
            // uninstall, killthismonitor, runhmi and unknown commands end with 1.
            var exitCode = 1;

            string firstArg;
            string secondArg = null;
            if ((args == null) || (args.Length < 1))
            {
                firstArg = "default";
            }
            else
            {
                // Only the command is lowercased; secondArg is passed on as typed, except for
                // testexitcode.
                firstArg = args[0].ToLower();
                secondArg = args.Length > 1 ? args[1] : null;
            }

            // The log stays open for the whole switch and is disposed before the exit code is
            // applied.
            using (var setupLog = SetupLog.Create(LocationHelper.GetAndCreate_MonitorFolder_Trimmed("PromptLogs"), Console.WriteLine))
            {
                switch (firstArg)
                {
                    case "killthismonitor":
                        KillThisMonitor();
                        break;
                    case "install":
                    case "i":
                        // The path is the executables folder, a backslash and the service exe
                        // name; the installer's boolean result is not read here.
                        WinServiceInstaller.Install(LocationHelper.GetExecutablesPath(true) + @"\" + WinServiceExe);
                        break; 
                    case "uninstall":
                    case "u":
                        WinServiceInstaller.Uninstall(LocationHelper.GetExecutablesPath(true) + @"\" + WinServiceExe);
                        break;
                    case "startorrestartservice":
                        exitCode = WinServiceTool.StartOrRestartService(secondArg) ? 0 : 1;
                        break;
                    case "installstartservice":
                        InstallStartService(args, ref exitCode);
                        break;
                    case "stopuninstallservice":
                        StopUninstallService(args, ref exitCode);
                        break;
                    case "configclient":
                        ConfigHelper.TryInsertParamsClientVersion();
                        break;
                    case "testexitcode":
                        // The ?. operator passes null when no second argument was given, which
                        // reaches the default case and returns 0.
                        exitCode = ExitCodeTester.GetExitCodeForTest(secondArg?.ToLower());
                        break;
                    case "testinsertparams": 
                        string insertedManagerPort;
                        // The port produced by the insert is discarded; only the success flag sets
                        // the exit code.
                        exitCode = ConfigHelper.TryInsertParams(out insertedManagerPort) ? 0 : 1;
                        break;
                    case "logtest":
                        var currentFolder = new FileInfo(AppDomain.CurrentDomain.BaseDirectory).Directory.FullName;
                        SetupLog.IfCreated.WriteLine("logtest");
                        Console.WriteLine(currentFolder);
                        Console.WriteLine(Environment
                            .GetFolderPath(Environment.SpecialFolder.ApplicationData).TrimEnd('\\') + @"\AlvaVio\SelbeLia4DSetupLogsEnsured"
                        );
                        Console.ReadLine();
                        break;
                    case "runhmi":
                        // Without a second argument Start uses its default instance count of "0".
                        if (secondArg != null)
                        {
                            RunHmiHelper.Start(secondArg);
                        }
                        else
                        {
                            RunHmiHelper.Start();
                        }

                        break;
                    default:
                        break;
                }
            }

            Console.WriteLine("Нажмите Enter для закрытия консольного приложения.");
            Console.WriteLine("Если  консольное приложение вызвано из SolreVel то он не сможет продолжить работу до закрытия.");
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// Kills at most one monitor process, and only one whose main module path exactly equals
        /// the monitor exe in this install's executables folder, so monitors run from other folders
        /// keep running. Any exception, such as one from reading MainModule of a process that
        /// cannot be inspected, is printed and swallowed.
        /// </summary>
        private static void KillThisMonitor()
        {
            Console.WriteLine("Closing Monitor instance");
            try
            {
                var folder = LocationHelper.GetExecutablesPath(true);
                Console.WriteLine("folder= " + folder);
                // TrimEnd stops a doubled backslash when the folder already ends with one.
                var fileName = folder.TrimEnd('\\') + @"\" + MonitorExe;
                Console.WriteLine("fileName= " + fileName);

                var instances = Process.GetProcessesByName(Monitor);
                if (instances == null)
                {
                    return;
                }

                Console.WriteLine("Found instances:");
                foreach (var instance in instances)
                {
                    Console.WriteLine("  - " + instance.MainModule.FileName);
                }

                Console.WriteLine("Comparing with:   - " + fileName);
                // With several instances the first matching one is killed, and with none matching
                // instance is null and nothing happens; with zero instances neither branch runs.
                if (instances.Length > 1)
                {
                    Console.WriteLine("Case: > 1 instanses: ");
                    var instance = instances.FirstOrDefault(x => x.MainModule.FileName == fileName);
                    Console.WriteLine("Match found == " + (instance != null));
                    Console.WriteLine("Closing if true...");
                    instance?.Kill();
                    Console.WriteLine("Seemingly closed...");
                }
                else if (instances.Length == 1)
                {
                    Console.WriteLine("Case: == 1 instanses: ");
                    var instance = instances[0];
                    Console.WriteLine("Comparing with:  - " + instance.MainModule.FileName);
                    var fileNameInstance = instance.MainModule.FileName;
                    Console.WriteLine("Match found == " + (fileNameInstance == fileName));
                    if (fileNameInstance == fileName)
                    {
                     Console.WriteLine("Closing...");
                        instance.Kill();
                        Console.WriteLine("Seemingly closed...");
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error:");
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Takes the manager port from the second argument when exactly two are given, or else from
        /// ConfigHelper.TryInsertParams; a failed insert is logged but install still goes on with
        /// the port it returned. More than two arguments logs and returns, leaving exitCode at 1.
        /// </summary>
        private static void InstallStartService(string[] args, ref int exitCode)
        {
            string managerPort;
            var sucessFlag = false;
            if (args.Length == 2)
            {
                managerPort = args[1];
            }
            else if (args.Length == 1)
            {
                sucessFlag = ConfigHelper.TryInsertParams(out managerPort);
                if (!sucessFlag)
                {
                    SetupLog.IfCreated.WriteLine("unsuccessfull try to write params to config files");
                }
            }
            else
            {
                SetupLog.IfCreated.WriteLine("args problem for installstartservice (args.Length > 2)");
                return;
            }

            // Tries the service exe at its full path first and, on failure, again by bare file
            // name; exitCode becomes 0 if either attempt succeeds.
            sucessFlag = WinServiceTool.InstallStartService(managerPort, LocationHelper.GetExecutablesPath(true) + @"\" + WinServiceExe);
            if (!sucessFlag)
            {
                sucessFlag = WinServiceTool.InstallStartService(managerPort, WinServiceExe);
            }

            exitCode = sucessFlag ? 0 : 1;
        }

        /// <summary>
        /// With only the command given, the service name comes from ConfigHelper.TryGetServiceName,
        /// and if that lookup fails the method returns before touching the service, leaving
        /// exitCode at 1.
        /// </summary>
        private static void StopUninstallService(string[] args, ref int exitCode)
        {
            // With more than two arguments neither branch assigns, so this initial text is what
            // gets passed on.
            var serviceName = "null";
            var sucessFlag = false;
            if (args.Length == 2)
            {
                serviceName = args[1];
            }
            else if (args.Length == 1)
            {
                sucessFlag = ConfigHelper.TryGetServiceName(out serviceName);
                if (!sucessFlag)
                {
                    SetupLog.IfCreated.WriteLine("unsuccessfull try get service name");
                    return;
                }
            }

            // Same full-path-then-bare-name retry as in InstallStartService.
            sucessFlag = WinServiceTool.StopUninstallService(serviceName, LocationHelper.GetExecutablesPath(true) + @"\" + WinServiceExe);
            if (!sucessFlag)
            {
                sucessFlag = WinServiceTool.StopUninstallService(serviceName, WinServiceExe);
            }

            exitCode = sucessFlag ? 0 : 1;
        }
    }
}

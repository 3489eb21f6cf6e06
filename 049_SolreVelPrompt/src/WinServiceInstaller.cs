/*
 * Installs or uninstalls a service executable through ManagedInstallerClass.InstallHelper, the
 * installer behind installutil, and logs the start and end of each run. Both methods report
 * failure by returning false instead of throwing.
 */
namespace SolreVel.Prompt
{
    using SoltaRio.Shared.WithWixSetupLibrary;
    using System;
    using System.Configuration.Install;
    using System.IO;

    public class WinServiceInstaller
    {
        public static bool Install(string serviceExePath)
        {
            try
            {
                SetupLog.IfCreated.WriteLine(@"Starting install: " + serviceExePath);
                // A missing file is turned into an exception so that it is logged and reported
                // through the same catch path as installer failures.
                if (!File.Exists(serviceExePath))
                {
                    throw new Exception("alvavio exception - service file not exists");
                }

                ManagedInstallerClass.InstallHelper(new string[]
                {
                    serviceExePath
                });
                SetupLog.IfCreated.WriteLine(@"Install done: " + serviceExePath);
            }
            catch (Exception e)
            {
                // Every exception, the installer's own included, is logged with the path and
                // swallowed.
                SetupLog.IfCreated.WriteException(e);
                SetupLog.IfCreated.WriteLine(@"Install error: " + serviceExePath);
                return false;
            }

            return true;
        }

        public static bool Uninstall(string serviceExePath)
        {
            try
            {
                SetupLog.IfCreated.WriteLine(@"Starting uninstall: " + serviceExePath);
                if (!File.Exists(serviceExePath))
                {
                    throw new Exception("alvavio exception - service file not exists");
                }

                // The /u switch makes InstallHelper run the uninstall actions of the installers in
                // the given assembly.
                ManagedInstallerClass.InstallHelper(new string[]
                {
                    "/u",
                    serviceExePath
                });
                SetupLog.IfCreated.WriteLine(@"Uninstall done: " + serviceExePath);
            }
            catch (Exception e)
            {
                SetupLog.IfCreated.WriteException(e);
                SetupLog.IfCreated.WriteLine(@"Uninstall error: " + serviceExePath);
                return false;
            }

            return true;
        }
    }
}

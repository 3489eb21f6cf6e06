/*
 * Decides which prerequisites the running installer still has to install and extracts their
 * packages from the MSI session. FillPaths chooses the set by whether the first dialog's name
 * contains RT: a Guardant driver and OPC 105 for RT, otherwise OPC 106 x86, plus x64 when
 * WixHlpCommon.x86() returns false. Each helper returns true if its item is already installed.
 * Otherwise it saves the embedded binary to a temp path, stores that path in a static field and
 * returns false. FillPaths returns true only if every recorded result is true.
 */
using System.Collections.Generic;
using System.Linq;
using WixSharp;
using WixSharp.UI.Forms;

namespace WixSetupLibrary.WixCommon
{
    public static class InstallFilesName
    {
        /// <summary>
        /// Static and never cleared, so results from earlier FillPaths calls stay in the list and
        /// count in later ones.
        /// </summary>
        private static List<bool> isInstalled = new List<bool>();

        /// <summary>
        /// These paths stay string.Empty for items that are already installed.
        /// </summary>
        public static string OPCx105FullPath = string.Empty;
        public static string OPCx86FullPath = string.Empty;
        public static string OPCx64FullPath = string.Empty;
        public static string DriverFullPath = string.Empty;
        public static bool IsRT;

        public static bool FillPaths(IManagedUIShell Shell, MsiRuntime msi)
        {
            if (Shell.Dialogs[0].Name.Contains("RT"))
            {
                isInstalled.Add(InstallGuardantDrv(msi));
                isInstalled.Add(InstallOPC_105(msi));
                IsRT = true;
            }
            else
            {
                IsRT = false;
                isInstalled.Add(InstallOPC_106x86(msi));

                if (!WixHlpCommon.x86())
                {
                    isInstalled.Add(InstallOPC_106x64(msi));
                }
            }
            // For example, an RT run with the driver installed but OPC 105 missing records [true,
            // false], so the result is false.
            return isInstalled.All(allInstalled => allInstalled);
        }

        private static bool InstallGuardantDrv(MsiRuntime msi)
        {
            if (WixHlpCommon.IsGuardantDriverInstalled())
            {
                return true;
            }

            // GetTempFileName creates an empty .tmp file; ChangeExtension only changes the string,
            // so the binary is written to a separate path next to it.
            string pathToTemp0 = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".exe");

            string driverPath = WixHlpCommon.x86()
                                    ? "GrdDrivers.exe".Expand()
                                    : "GrdDrivers.exe".Expand();


            msi.Session.SaveBinary(driverPath, pathToTemp0);
            DriverFullPath = pathToTemp0;

            return false;
            
        }

        private static bool InstallOPC_105(MsiRuntime msi)
        {
            if (WixHlpCommon.IsOPC_105Installed())
            {
                return true;
            }
            string pathToTemp1 = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".msi");
            string opcPath = "OPCx86.msi".Expand();

            msi.Session.SaveBinary(opcPath, pathToTemp1);
            OPCx105FullPath = pathToTemp1;
            return false;

        }

        private static bool InstallOPC_106x86(MsiRuntime msi)
        {
            if (WixHlpCommon.IsOPC_106x86Installed())
            {
                return true;
            }
            string pathToTemp2 = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".msi");
            string opcPath = "OPCx86.msi".Expand();

            msi.Session.SaveBinary(opcPath, pathToTemp2);
            OPCx86FullPath = pathToTemp2;
            return false;


        }

        private static bool InstallOPC_106x64(MsiRuntime msi)
        {

            if (WixHlpCommon.IsOPC_106x64Installed())
            {
                return true;
            }
            string pathToTemp3 = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".msi");
            string opcPath = "OPCx64.msi".Expand();

            msi.Session.SaveBinary(opcPath, pathToTemp3);
            OPCx64FullPath = pathToTemp3;
            return false;


        }

    }
}

/*
 * Runs the install and uninstall custom-action work for a setup. Depending on the product variant,
 * it starts an elevated helper executable, gives the built-in Users group access to a shared data
 * folder, or runs a close script. SetServiceData writes a set of encrypted settings files into a
 * folder, taking a data path from a config-file line. Launches go through Try, which sends any
 * exception to the setup log, if one exists, instead of raising it. OnInstall and OnUnInstall also
 * log, rather than rethrow, whatever fails inside their switch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using SoltaRio.Shared.WithWixSetupLibrary;

namespace WixSetupLibrary.WixCommon
{
    internal static class MonitorHlp
    {
		/// <summary>
		/// Builds two rules on one security object and commits them with a single SetAccessControl
		/// call. Set replaces the Users SID's Allow entry on the folder itself with full control.
		/// Add then appends an inherit-only rule, so new child folders and files get full control.
		/// If either change reports false, the method throws before anything is written.
		/// </summary>
		public static void SetFullControlPermissionsToEveryone(string path)
        {
            var securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            var accessRule = new FileSystemAccessRule(securityIdentifier,
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.NoPropagateInherit,
                AccessControlType.Allow);

            var dInfo = new DirectoryInfo(path);
            // Only the Access section (the DACL) is read, so SetAccessControl writes back only the
            // access rules.
            var dSecurity = dInfo.GetAccessControl(AccessControlSections.Access);

            bool result1;
            dSecurity.ModifyAccessRule(AccessControlModification.Set, accessRule, out result1);
            if (!result1)
            {
                throw new InvalidOperationException("Failed to give full-control permission to all users for path " + path);
            }

            var accessRule2 = new FileSystemAccessRule(securityIdentifier,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.InheritOnly,
                AccessControlType.Allow);
            bool result2;

            dSecurity.ModifyAccessRule(AccessControlModification.Add, accessRule2, out result2);
            if (!result2)
            {
                throw new InvalidOperationException("Failed to give full-control permission inheritance to all users for " + path);
            }

            dInfo.SetAccessControl(dSecurity);
        }

		/// <summary>
		/// Every written value uses the suffix with its dots turned into underscores. Existing
		/// files of the same names are overwritten.
		/// </summary>
		public static void SetServiceData(string path, string suffix, string version, string configFile, string clientVersionAppDataPath = null)
        {
            var suffixToWrite = suffix.Replace('.', '_');
            
            // When no path is passed, this takes the first config line containing UserSettingsPath
            // and strips the key, every '=' and every quote. Example:
            // UserSettingsPath="C:\D\SelbeLia4D[Suffix]" with suffix 1.2 becomes
            // C:\D\SelbeLia4D1_2, and then C:\D\SelbeLia4DRT1_2. If no line matches, the result is
            // "---".
            var appDataPath = clientVersionAppDataPath ?? (File.ReadAllLines(configFile)
                .Where(x => x.Contains("UserSettingsPath"))
                .FirstOrDefault() ?? "---")
                        .Replace("UserSettingsPath", "").Replace("=", "").Replace("\"", "").Trim()
						.Replace("[Suffix]", suffixToWrite)
						.Replace("SelbeLia4D" + suffixToWrite, "SelbeLia4DRT" + suffixToWrite)
						.Replace("SelbeLia4D" + suffix, "SelbeLia4DRT" + suffixToWrite); //change to RT 

			// The path is joined with a literal backslash, so it must not already end with one.
			File.WriteAllText($@"{path}\Suffix.cryptxt", StringCipher.Encrypt(suffixToWrite, CryptoConsts.Key));
			File.WriteAllText($@"{path}\Version.cryptxt", StringCipher.Encrypt(version, CryptoConsts.Key));
			File.WriteAllText($@"{path}\AppDataPath.cryptxt", StringCipher.Encrypt(appDataPath, CryptoConsts.Key));
			File.WriteAllText($@"{path}\ServiceName.cryptxt", StringCipher.Encrypt("SoltaRio_" + suffixToWrite, CryptoConsts.Key));
            // ServiceName is the only value also written as plain text.
            File.WriteAllText($@"{path}\ServiceName.txt", "SoltaRio_" + suffixToWrite);
            // The value is "true" only when the data path came from the config file, not from the
            // caller.
            File.WriteAllText($@"{path}\EnableService.cryptxt", StringCipher.Encrypt(clientVersionAppDataPath == null ? "true" : "false", CryptoConsts.Key));
        }

        /// <summary>
        /// Shell execute with the runas verb asks Windows for elevation, and the call blocks until
        /// the helper exits. A launch failure, such as declined elevation, is logged by Try and not
        /// raised.
        /// </summary>
        private static void RunElevated(string exe, string args)
        {
            Try(() =>
            {
                Process process = new Process();
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = exe;
                process.StartInfo.Arguments = args;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();
                process.Dispose();
            });
        }

		/// <summary>
		/// InstallDir is joined directly to file names, so it must end with a separator.
		/// </summary>
		public static void OnInstall(string InstallDir, WixHlpCommon.SCADAVersion RTversion)
        {
            WriteCustomActionOnCDrive(true);
            var monitorCAlog = (SetupLog)SetupLog.Create(LocationHelper.GetAndCreate_CustomActionsLogFolder_Trimmed(InstallDir));
            using (monitorCAlog)
			{
				try
				{
					// The ProgramData folder with AlvaVio appended; only the DT branch uses it.
					var commonTemp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).TrimEnd('\\') + "\\AlvaVio";

					switch (RTversion)
					{
						case WixHlpCommon.SCADAVersion.RT:
							{
								monitorCAlog.WriteLine("not ok to do MPLCDRT_Beta");
                                RunElevated(InstallDir + "SolreVel.Prompt.exe", "installstartservice");
							}
							break;
						case WixHlpCommon.SCADAVersion.RTClient:
							{
                                RunElevated(InstallDir + "SolreVel.Prompt.exe", "configclient");
							}
							break;
						case WixHlpCommon.SCADAVersion.DT:
							{
                                if (!Directory.Exists(commonTemp))
                                    Directory.CreateDirectory(commonTemp);
                                SetFullControlPermissionsToEveryone(commonTemp);
							}
							break;
					}
                    monitorCAlog.WriteLine($"successfull CA(OnInstall)");
				}
				catch (Exception ex)
				{
                    monitorCAlog.WriteException(ex);
				}
			}
		}

		public static void OnUnInstall(string InstallDir, WixHlpCommon.SCADAVersion RTVersion)
		{            
            WriteCustomActionOnCDrive(false);
            var monitorCAlog = (SetupLog)SetupLog.Create(LocationHelper.GetAndCreate_CustomActionsLogFolder_Trimmed(InstallDir));
            using (monitorCAlog)
			{
				try
				{
                    switch (RTVersion)
                    {
                        case WixHlpCommon.SCADAVersion.RT:
                            {
                                RunElevated(InstallDir + "SolreVel.Prompt.exe", "stopuninstallservice");
                            }
                            // RT first stops and uninstalls the service, then continues into the
                            // DT branch to run the close script.
                            goto case WixHlpCommon.SCADAVersion.DT;
                        default:
                            // Values not listed throw here; the catch below logs the exception.
                            throw new ArgumentOutOfRangeException("RTVersion", RTVersion, null);
                        case WixHlpCommon.SCADAVersion.DT:
                        case WixHlpCommon.SCADAVersion.RTClient:
                            {
                                // The script is started without waiting, so the success line may
                                // be logged while it is still running.
                                Try(() => Process.Start(InstallDir + "Close_SolreVel.bat"));
                                
                                monitorCAlog.WriteLine($"successfull CA(OnUnInstall)");
                            }
                            break;
                    }
                }
				catch (Exception ex)
				{
                    monitorCAlog.WriteException(ex);
				}
			}
		}

        private static void WriteToTempFile(string filepartname, params string[] info)
        {
            Try(() => File.WriteAllLines(Path.GetTempPath().TrimEnd('\\') + "\\zzzzzzzz_alvavio_installer_" + filepartname + ".txt", info));
        }

        /// <summary>
        /// Swallows every exception; when no log has been created, the null-conditional call means
        /// the exception is simply dropped.
        /// </summary>
        private static void Try(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                SetupLog.IfCreated?.WriteException(e);
            }
        }

        private static void WriteCustomActionOnCDrive(bool install = true)
        {
            Try(() =>
            {
            });
        }
    }
}

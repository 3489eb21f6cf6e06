using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using SoltaRio.Shared;
using SoltaRio.Shared.CommonSettings;
using SoltaRio.Shared.CommonSettings.Common;
using Endpoints = SoltaRio.Shared.CommonSettings.Endpoints;
using SoltaRio.Shared.Ensuring;
using SoltaRio.Shared.WithWixSetupLibrary;

namespace SolreVel.Prompt
{
    public class ConfigHelper
    {
        public static bool TryInsertParams(out string serviceName)
        {
            serviceName = "SoltaRio_null";

            try
            {
                LocationHelper.CreateAllLogsDirectories();

                var execPath = LocationHelper.GetExecutablesPath(true) + @"\";

                var suffix = StringCipher.Decrypt(File.ReadAllText(execPath + "Suffix.cryptxt"), CryptoConsts.Key);
                var version = StringCipher.Decrypt(File.ReadAllText(execPath + "Version.cryptxt"), CryptoConsts.Key);
                var appDataPath = StringCipher.Decrypt(File.ReadAllText(execPath + "AppDataPath.cryptxt"), CryptoConsts.Key);

                serviceName = "SoltaRio_" + suffix;

                #region создать bat-файлы

                try
                {
                    var filePathInstallStart = execPath + "InstallStart_SoltaRio.bat";
                    if (File.Exists(filePathInstallStart))
                        File.Delete(filePathInstallStart);

                    File.WriteAllLines(
                        filePathInstallStart,
                        new[] { "\"" + execPath + "SolreVel.Prompt.exe\" installstartservice", "PAUSE" });

                    var filePathStopUninstall = execPath + "StopUninstall_SoltaRio.bat";
                    if (File.Exists(filePathStopUninstall))
                        File.Delete(filePathStopUninstall);

                    File.WriteAllLines(
                        filePathStopUninstall,
                        new[] { "\"" + execPath + "SolreVel.Prompt.exe\" stopuninstallservice", "PAUSE" });
                }
                catch (Exception ex)
                {
                    SetupLog.IfCreated.WriteException(ex);
                }

                #endregion

                var aDataCommonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).TrimEnd('\\') + @"\AlvaVio";
                if (!Directory.Exists(aDataCommonPath))
                    Directory.CreateDirectory(aDataCommonPath);

                InsertParams(
                    execPath + "SolreVel.exe.config",
                    suffix,
                    version,
                    appDataPath,
                    true);
                InsertParams(
                    execPath + "SoltaRio.Topshelf.exe.config",
                    suffix,
                    version,
                    appDataPath);
                InsertParams(
                    execPath + "SolreVel.Prompt.exe.config",
                    suffix,
                    version,
                    appDataPath,
                    true);

                SetFullControlPermissionsToEveryone(aDataCommonPath);

                MarkCustomActionSuccessFiles(
                    execPath + "SolreVel.exe.config",
                    execPath + "SoltaRio.Topshelf.exe.config",
                    execPath + "SolreVel.Prompt.exe.config");

                return true;
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }
        }

        public static bool TryGetServiceName(out string serviceName)
        {
            serviceName = "SoltaRio_null";

            try
            {
                var execPath = LocationHelper.GetExecutablesPath(true) + @"\";

                var suffix = StringCipher.Decrypt(File.ReadAllText(execPath + "Suffix.cryptxt"), CryptoConsts.Key);
                serviceName = "SoltaRio_" + suffix;

                return true;
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }
        }

        public static bool TryInsertParamsClientVersion()
        {
            try
            {
                var execPath = LocationHelper.GetExecutablesPath(true) + @"\";

                var suffix = StringCipher.Decrypt(File.ReadAllText(execPath + "Suffix.cryptxt"), CryptoConsts.Key);
                var version = StringCipher.Decrypt(File.ReadAllText(execPath + "Version.cryptxt"), CryptoConsts.Key);
                var appDataPath = StringCipher.Decrypt(File.ReadAllText(execPath + "AppDataPath.cryptxt"), CryptoConsts.Key);

                var serviceName = "SoltaRio_" + suffix;

                InsertParams(
                    execPath + "SolreVel.exe.config",
                    suffix,
                    version,
                    appDataPath,
                    false);

                MarkCustomActionSuccessFiles(
                    execPath + "SolreVel.exe.config");

                return true;
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }
        }

        private static void InsertParams(
            string configFile,
            string suffix,
            string version,
            string appDataPath,
            bool? enableService = null)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(configFile);

            var nodesList = xmlDoc.GetElementsByTagName(@"add");
            for (int i = 0; i < nodesList.Count; i++)
            {
                var node = nodesList[i];

                if (node.Attributes?[@"key"]?.Value == "Suffix")
                {
                    node.Attributes[@"value"].Value = suffix;
                }

                if (node.Attributes?[@"key"]?.Value == @"Version")
                {
                    node.Attributes[@"value"].Value = version;
                }

                if (node.Attributes?[@"key"]?.Value == @"AppDataPath")
                {
                    node.Attributes[@"value"].Value = appDataPath;
                }

                if (enableService != null)
                {
                    if (node.Attributes?[@"key"]?.Value == @"EnableService")
                    {
                        node.Attributes[@"value"].Value = enableService.Value ? "true" : "false";
                    }
                }
            }

            xmlDoc.Save(configFile);
        }

        private static void MarkCustomActionSuccessFiles(params string[] configFiles)
        {
            try
            {
                foreach (var configFile in configFiles)
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(configFile);

                    var nodesList = xmlDoc.GetElementsByTagName(@"add");
                    for (int i = 0; i < nodesList.Count; i++)
                    {
                        var node = nodesList[i];

                        if (node.Attributes?[@"key"]?.Value == "CustomActionFlag")
                        {
                            node.Attributes[@"value"].Value = "true";
                        }
                    }

                    xmlDoc.Save(configFile);
                }
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
            }
        }

        public static void SetFullControlPermissionsToEveryone(string path)
        {
            var ws =
                new SecurityIdentifier(
                    WellKnownSidType.BuiltinUsersSid,
                    null);
            var fullRule = new FileSystemAccessRule(
                ws,
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.NoPropagateInherit,
                AccessControlType.Allow);

            var di = new DirectoryInfo(path);
            var acl = di.GetAccessControl(AccessControlSections.Access);

            bool modified;
            acl.ModifyAccessRule(AccessControlModification.Set, fullRule, out modified);

            if (!modified)
                throw new InvalidOperationException("Failed to give full-control permission to all users for path " + path);

            var fullRuleInherit = new FileSystemAccessRule(
                ws,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.InheritOnly,
                AccessControlType.Allow);

            bool modifiedInherit;
            acl.ModifyAccessRule(AccessControlModification.Add, fullRuleInherit, out modifiedInherit);

            if (!modifiedInherit)
                throw new InvalidOperationException("Failed to give full-control permission inheritance to all users for " + path);

            di.SetAccessControl(acl);
        }

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch
            {
            }
        }

        public static SettingsStruct ReadAppConfig()
        {
            try
            {
                var ss=new SettingsStruct();

                var section = ConfigurationManager.GetSection("CommonSection") as NameValueCollection;

                if (section == null)
                    throw new Exception("common section in app config equals null");

                ss.Suffix = section.GetEnsured("Suffix");

                ss.Version = section.GetEnsured("Version");

                ss.EnableService = section.GetEnsured("EnableService").ToLower() == "true";

                var appDataServicePath = section.GetEnsured("AppDataPath");
                appDataServicePath = ExtSettingsHelper.InsertAppData(appDataServicePath, !ss.EnableService);

                var appDataMonitorPath = section.GetEnsured("AppDataPath");
                appDataMonitorPath = ExtSettingsHelper.InsertAppData(appDataMonitorPath, true);
                ss.AppRoamingPath = appDataMonitorPath;

                var serviceSettingsRelativePath = section["UserSettingsRelativePath"].ToString();
                ss.UserSettingsPath = appDataServicePath.TrimEnd('\\') + "\\" + serviceSettingsRelativePath;

                var monitorSettingsRelatedPath = section["MonitorUserSettingsRelativePath"].ToString();
                ss.MonitorSettingsPath = appDataMonitorPath.TrimEnd('\\') + "\\" + monitorSettingsRelatedPath;


                var _userSettings = UserSettingsHelper.ReadUserSettings(ss.UserSettingsPath);

                Action save = () =>
                {
                    UserSettingsHelper.SaveUserSettings(_userSettings, ss.UserSettingsPath);
                };

                var needSave = false;
                if (_userSettings.GeneralProcessesSection == null)
                {
                    _userSettings.GeneralProcessesSection =
                        new UserSettingsSection<Endpoints.UserSetting>();
                    needSave = true;
                }
                _userSettings.GeneralProcessesSection.SetIfNew(
                    new Endpoints.UserSetting()
                    {
                        Name = "WorkFolder",
                        Value = appDataMonitorPath
                    });
                ss.WorkFolder =
                    _userSettings.GeneralProcessesSection.FirstOrDefault(x => x.Name == "WorkFolder")?.Value;

                if (needSave)
                    save();


                return ss;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}

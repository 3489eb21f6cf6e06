using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SoltaRio.Shared.WithWixSetupLibrary;

namespace WixSetupLibrary.Tests
{
    [TestClass]
    public class MonitorHlpTests
    {
        private string _dir;
        private readonly string _id = Guid.NewGuid().ToString("N");

        [TestInitialize]
        public void Init()
        {
            _dir = Path.Combine(Path.GetTempPath(), "wixsetup_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        [TestCleanup]
        public void Cleanup()
        {
            Directory.Delete(_dir, true);
            var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SelbeLia4DRTS_7_" + _id);
            if (Directory.Exists(appData))
                Directory.Delete(appData, true);
        }

        private static string Read(string dir, string name)
        {
            return StringCipher.Decrypt(File.ReadAllText($@"{dir}\{name}.cryptxt"), CryptoConsts.Key);
        }

        // The RT builder writes the service data beside the staged files; the service and the
        // prompt read them back with CryptoConsts.Key.
        [TestMethod]
        public void SetServiceData_WritesCryptxtReadableWithTheServiceKey()
        {
            var config = Path.Combine(_dir, "MasterPLC.config");
            File.WriteAllText(config, "Name = \"x\"\nUserSettingsPath = \"%ApplicationData%\\SelbeLia4D[Suffix]_" + _id + "\"\n");
            var setServiceData = typeof(WixCommon.BuildClass).Assembly
                .GetType("WixSetupLibrary.WixCommon.MonitorHlp")
                .GetMethod("SetServiceData", BindingFlags.Public | BindingFlags.Static);

            setServiceData.Invoke(null, new object[] { _dir, "S.7", "2.5", config, null });

            Assert.AreEqual("S_7", Read(_dir, "Suffix"));
            Assert.AreEqual("2.5", Read(_dir, "Version"));
            Assert.AreEqual("%ApplicationData%\\SelbeLia4DRTS_7_" + _id, Read(_dir, "AppDataPath"));
            Assert.AreEqual("SoltaRio_S_7", Read(_dir, "ServiceName"));
            Assert.AreEqual("true", Read(_dir, "EnableService"));

            // The custom actions' log folder comes from AppDataPath.cryptxt through the service's LocationHelper.
            var logFolder = LocationHelper.GetAndCreate_CustomActionsLogFolder_Trimmed(_dir);
            var expected = $"{("%ApplicationData%\\SelbeLia4DRTS_7_" + _id).ToAppDataRoamingPath()}\\{FolderNames.CustomActionsLogs}";
            Assert.AreEqual(expected, logFolder);
            Assert.IsTrue(Directory.Exists(logFolder));
        }

        private static MethodInfo Monitor(string name)
        {
            return typeof(WixCommon.BuildClass).Assembly.GetType("WixSetupLibrary.WixCommon.MonitorHlp")
                .GetMethod(name, BindingFlags.Public | BindingFlags.Static);
        }

        // OnInstallRT/OnUninstallRT hand INSTALLDIR to MonitorHlp, which runs the installed prompt
        // to set up or remove the service. A script stands in for the prompt and records its arguments.
        [TestMethod]
        public void OnInstallAndUninstallRT_RunThePromptWithTheServiceCommands()
        {
            var calls = Path.Combine(_dir, "calls.txt");
            var prompt = Path.Combine(_dir, "SolreVel.Prompt.exe");
            File.WriteAllText(prompt, "#!/bin/sh\necho \"$@\" >> \"" + calls + "\"\n");
            Process.Start("chmod", "+x \"" + prompt + "\"").WaitForExit();
            var installDir = _dir + Path.DirectorySeparatorChar;
            var rt = Enum.Parse(typeof(WixCommon.BuildClass).Assembly.GetType("WixSetupLibrary.WixCommon.WixHlpCommon+SCADAVersion"), "RT");

            Monitor("OnInstall").Invoke(null, new[] { installDir, rt });
            Monitor("OnUnInstall").Invoke(null, new[] { installDir, rt });

            CollectionAssert.AreEqual(new[] { "installstartservice", "stopuninstallservice" }, File.ReadAllLines(calls));
        }

        // OnInstall for RT over the programs the build stages (the prompt, the service program, their shipped
        // configs): the prompt writes the .cryptxt values into every config and installs the service program
        // that 053 builds. Under Mono the folder permissions (Windows ACL) throw before the configs are marked,
        // and the install itself ends in the code's own error (ManagedInstallerClass).
        [TestMethod]
        public void OnInstallRT_PromptWritesEveryConfigAndInstallsTheBuiltServiceProgram()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var configs = new[] { "SolreVel.exe.config", "SoltaRio.Topshelf.exe.config", "SolreVel.Prompt.exe.config" };
            foreach (var file in configs.Concat(new[] { "SolreVel.Prompt.exe", "SoltaRio.Topshelf.exe", "SoltaRio.Shared.dll", "Newtonsoft.Json.dll" }))
                File.Copy(Path.Combine(bin, file), Path.Combine(_dir, file));
            var config = Path.Combine(_dir, "MasterPLC.config");
            File.WriteAllText(config, "UserSettingsPath = \"%ApplicationData%\\SelbeLia4D[Suffix]_" + _id + "\"\n");
            Monitor("SetServiceData").Invoke(null, new object[] { _dir, "S.7", "2.5", config, null });
            var rt = Enum.Parse(typeof(WixCommon.BuildClass).Assembly.GetType("WixSetupLibrary.WixCommon.WixHlpCommon+SCADAVersion"), "RT");

            Monitor("OnInstall").Invoke(null, new[] { _dir + Path.DirectorySeparatorChar, rt });

            foreach (var name in configs)
                StringAssert.Contains(File.ReadAllText(Path.Combine(_dir, name)), "<add key=\"Suffix\" value=\"S_7\" />", name);
            var logs = Path.Combine(("%ApplicationData%\\SelbeLia4DRTS_7_" + _id).ToAppDataRoamingPath(), FolderNames.PromptLogs);
            var log = string.Concat(Directory.GetFiles(logs).Select(File.ReadAllText));
            // the install of the program in the prompt's folder (with the backslash the prompt appends) finds it
            var service = Regex.Escape(_dir + Path.DirectorySeparatorChar + "\\SoltaRio.Topshelf.exe");
            var install = Regex.Match(log, "Starting install: " + service + "(.*?)Install error: " + service, RegexOptions.Singleline);
            Assert.IsTrue(install.Success, log);
            Assert.IsFalse(install.Groups[1].Value.Contains("service file not exists"), log);
        }
    }
}

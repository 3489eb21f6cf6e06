using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SoltaRio.Shared.CommonSettings;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.WithWixSetupLibrary;

namespace SolreVel.Prompt.Tests
{
    /// <summary>
    /// Runs SolreVel.Prompt.exe under Mono in a scratch install folder: the program, its shipped
    /// config, the config files of the other programs and the installer's .cryptxt files.
    /// </summary>
    [TestClass]
    public class PromptTests
    {
        private static readonly string[] Configs = { "SolreVel.exe.config", "SoltaRio.Topshelf.exe.config", "SolreVel.Prompt.exe.config" };
        private string _dir;

        [TestInitialize]
        public void CreateInstallFolder()
        {
            _dir = Path.Combine(Path.GetTempPath(), "PromptTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in new[] { "SolreVel.Prompt.exe", "SoltaRio.Shared.dll", "Newtonsoft.Json.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(_dir, file));
            foreach (var config in Configs)
                File.Copy(Path.Combine(bin, "SolreVel.Prompt.exe.config"), Path.Combine(_dir, config));
            WriteCryptxt("Suffix", "S7", CryptoConsts.Key);
            WriteCryptxt("Version", "2.5", CryptoConsts.Key);
            WriteCryptxt("AppDataPath", Path.Combine(_dir, "appdata"), CryptoConsts.Key);
        }

        [TestCleanup]
        public void DeleteInstallFolder()
        {
            Directory.Delete(_dir, true);
        }

        private void WriteCryptxt(string key, string value, string cryptoKey)
        {
            File.WriteAllText(Path.Combine(_dir, key.DotCryptxt()), StringCipher.Encrypt(value, cryptoKey));
        }

        private string Run(string args, out int exitCode)
        {
            var info = new ProcessStartInfo("mono", "SolreVel.Prompt.exe " + args)
            {
                WorkingDirectory = _dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.IsTrue(process.WaitForExit(60000), "prompt did not end");
                exitCode = process.ExitCode;
                return output;
            }
        }

        private static bool Decrypts(string text)
        {
            try { StringCipher.Decrypt(text, CryptoConsts.Key); return true; }
            catch (Exception) { return false; }
        }

        private string Config(string name) => File.ReadAllText(Path.Combine(_dir, name));

        [TestMethod]
        public void TestExitCodeWordsExitWithTheirCodes()
        {
            int exitCode;
            // exit codes reach the caller as one byte here: -1 is 255
            foreach (var pair in new[] { Tuple.Create("one", 1), Tuple.Create("zero", 0), Tuple.Create("minusone", 255), Tuple.Create("other", 0) })
            {
                Run("testexitcode " + pair.Item1, out exitCode);
                Assert.AreEqual(pair.Item2, exitCode, pair.Item1);
            }
        }

        [TestMethod]
        public void InsertParamsWritesTheCryptxtValuesIntoTheConfigFiles()
        {
            int exitCode;
            Run("testinsertparams", out exitCode);
            foreach (var config in Configs)
            {
                StringAssert.Contains(Config(config), "<add key=\"Suffix\" value=\"S7\" />");
                StringAssert.Contains(Config(config), "<add key=\"Version\" value=\"2.5\" />");
                StringAssert.Contains(Config(config), $"<add key=\"AppDataPath\" value=\"{Path.Combine(_dir, "appdata")}\" />");
            }
            StringAssert.Contains(File.ReadAllText(Path.Combine(_dir, "InstallStart_SoltaRio.bat")), "SolreVel.Prompt.exe\" installstartservice");
            Assert.IsTrue(Directory.Exists(Path.Combine(_dir, "appdata", FolderNames.PromptLogs)));

            // the client version writes the tray's config only, without the service, and marks it done
            Run("configclient", out exitCode);
            StringAssert.Contains(Config("SolreVel.exe.config"), "<add key=\"EnableService\" value=\"false\" />");
            StringAssert.Contains(Config("SolreVel.exe.config"), "<add key=\"CustomActionFlag\" value=\"true\" />");
            StringAssert.Contains(Config("SoltaRio.Topshelf.exe.config"), "<add key=\"CustomActionFlag\" value=\"false\" />");
        }

        [TestMethod]
        public void CryptxtWrittenWithAnotherKeyFailsAndLeavesTheConfigs()
        {
            // a wrong key still unpads cleanly now and then (random salt): take a text the installer's key can't read
            string text;
            do text = StringCipher.Encrypt("S7", "another key");
            while (Decrypts(text));
            File.WriteAllText(Path.Combine(_dir, "Suffix".DotCryptxt()), text);
            int exitCode;
            var output = Run("testinsertparams", out exitCode);
            Assert.AreEqual(1, exitCode);
            StringAssert.Contains(output, "Error:");
            Assert.IsTrue(Configs.All(x => Config(x).Contains("<add key=\"Suffix\" value=\"Local\" />")));
        }

        [TestMethod]
        public void RunHmiStartsItsScriptWithInstanceCountAndWorkFolder()
        {
            int exitCode;
            Run("testinsertparams", out exitCode);
            // the service's settings file, and a stand-in for the installed RunHmiP.bat that records its arguments
            UserSettingsHelper.SaveUserSettings(new UserSettings(), Path.Combine(Directory.CreateDirectory(Path.Combine(_dir, "appdata", "Settings")).FullName, "UserSettings.xml"));
            File.WriteAllText(Path.Combine(_dir, "RunHmiP.bat"), "#!/bin/sh\necho \"$@\" > runhmi.out\n");
            Process.Start("chmod", "+x \"" + Path.Combine(_dir, "RunHmiP.bat") + "\"").WaitForExit();

            var output = Run("runhmi 2", out exitCode);
            StringAssert.Contains(output, "Это аварийный запуск hmi");
            var recorded = Path.Combine(_dir, "runhmi.out");
            for (var i = 0; i < 50 && !File.Exists(recorded); i++) System.Threading.Thread.Sleep(100);
            Assert.AreEqual("2 " + Path.Combine(_dir, "appdata"), File.ReadAllText(recorded).Trim());
        }

        [TestMethod]
        public void ServiceCommandsEndInTheirOwnErrorPathHere()
        {
            File.Copy(Path.Combine(_dir, "SolreVel.Prompt.exe"), Path.Combine(_dir, "SoltaRio.Topshelf.exe"));
            int exitCode;
            StringAssert.Contains(Run("install", out exitCode), "Install error:");
            Assert.AreEqual(1, exitCode);
            StringAssert.Contains(Run("startorrestartservice SoltaRio_S7", out exitCode), "ServiceController=null");
            Assert.AreEqual(1, exitCode);
            // no service found counts as already uninstalled
            StringAssert.Contains(Run("stopuninstallservice SoltaRio_S7", out exitCode), "ServiceController=null");
            Assert.AreEqual(0, exitCode);
        }
    }
}

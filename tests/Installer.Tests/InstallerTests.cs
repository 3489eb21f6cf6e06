using System;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Installer.Tests
{
    /// <summary>
    /// Runs Installer.exe under Mono as a separate process, the way the setup starts it.
    /// </summary>
    [TestClass]
    public class InstallerTests
    {
        private static string RunInstaller(string args, string registryDir, out int exitCode)
        {
            var info = new ProcessStartInfo("mono", "\"" + typeof(Installer).Assembly.Location + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Mono's emulated registry goes to a scratch folder, not to /etc/mono/registry.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryDir;
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        private static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "InstallerTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [TestMethod]
        public void Uninstall_RemovesOnlyTempImage()
        {
            string dir = NewTempDir();
            Directory.CreateDirectory(Path.Combine(dir, "TempImage", "sub"));
            File.WriteAllText(Path.Combine(dir, "TempImage", "sub", "image.bin"), "x");
            File.WriteAllText(Path.Combine(dir, "keep.txt"), "x");

            int exitCode;
            string output = RunInstaller("-U \"" + dir + "\"", Path.Combine(dir, "registry"), out exitCode);

            Assert.AreEqual(0, exitCode, output);
            Assert.IsFalse(Directory.Exists(Path.Combine(dir, "TempImage")), output);
            Assert.IsTrue(File.Exists(Path.Combine(dir, "keep.txt")));
            Directory.Delete(dir, true);
        }

        [TestMethod]
        public void Install_WindowsOnlyStepsFailIntoPrintedErrors()
        {
            string dir = NewTempDir();
            string registryDir = Path.Combine(dir, "registry");

            int exitCode;
            string output = RunInstaller("", registryDir, out exitCode);

            Assert.AreEqual(0, exitCode, output);
            // The registry step works on Mono's emulated registry.
            string values = File.ReadAllText(Path.Combine(registryDir, "ClassesRoot", "appid", "{e4993183-d1a2-11d2-95b8-000000000000}", "values.xml"));
            StringAssert.Contains(values, "Interactive User");
            // Each IIS feature fails to start powershell.exe; AddFeauture logs it and goes on.
            StringAssert.Contains(output, "-FeatureName IIS-ASPNET45");
            // The service restart throws here; Main prints the exception.
            StringAssert.Contains(output, "Installer.Installer.IISAdminServiceRestart");
            Directory.Delete(dir, true);
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SoltaRio.Topshelf.Tests
{
    [TestClass]
    public class HostTests
    {
        /// <summary>
        /// `mono SoltaRio.Topshelf.exe` with the shipped config, its data folder moved to a scratch
        /// folder and its process pointed at the stand-in child; the console host ends with its input.
        /// </summary>
        [TestMethod]
        public void HostCreatesFoldersSettingsAndLogStartsAllManagersAndStopsThem()
        {
            var dir = Path.Combine(Path.GetTempPath(), "TopshelfTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in new[] { "SoltaRio.Topshelf.exe", "SoltaRio.dll", "SoltaRio.Shared.dll", "Topshelf.dll", "Newtonsoft.Json.dll", "ChildStandIn.exe" })
                File.Copy(Path.Combine(bin, file), Path.Combine(dir, file));
            var config = new XmlDocument();
            config.Load(Path.Combine(bin, "SoltaRio.Topshelf.exe.config"));
            var appData = Path.Combine(dir, "appdata");
            ((XmlElement)config.SelectSingleNode("//GlobalSection/add[@key='AppDataPath']")).SetAttribute("value", appData);
            ((XmlElement)config.SelectSingleNode("//ProcessesManagerEndpoints/add")).SetAttribute("value", "[base_path]/ChildStandIn.exe");
            config.Save(Path.Combine(dir, "SoltaRio.Topshelf.exe.config"));

            var info = new ProcessStartInfo("mono", "SoltaRio.Topshelf.exe")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var output = new System.Text.StringBuilder();
            using (var host = Process.Start(info))
            {
                host.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                host.BeginOutputReadLine();
                var log = Path.Combine(appData, "Logs", "SoltaRio_Local_" + DateTime.Now.ToString("yyyy.MM.dd") + ".txt");
                Func<string> readLog = () =>
                {
                    using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        return new StreamReader(stream).ReadToEnd();
                };
                var watch = Stopwatch.StartNew();
                while (!(File.Exists(log) && readLog().Contains("looks like process child started")))
                {
                    Assert.IsTrue(watch.Elapsed.TotalSeconds < 30 && !host.HasExited, "host did not start the process: " + output);
                    System.Threading.Thread.Sleep(200);
                }
                var childId = int.Parse(Regex.Match(readLog(), @"process child started, id is (\d+)").Groups[1].Value);
                Assert.IsNotNull(Process.GetProcesses().FirstOrDefault(x => x.Id == childId));

                host.StandardInput.Close();
                Assert.IsTrue(host.WaitForExit(10000), "host did not end within 10 s of its input's end");
                Assert.AreEqual(0, host.ExitCode);
                Assert.IsNull(Process.GetProcesses().FirstOrDefault(x => x.Id == childId));

                var text = readLog();
                StringAssert.Contains(text, "Log manager created successfully");
                StringAssert.Contains(text, "Wcf host open successfully");
                StringAssert.Contains(text, "Stopping process child #0 with process id =" + childId);
                StringAssert.Contains(output.ToString(), "The SoltaRio_Local service has stopped.");
            }
            StringAssert.Contains(File.ReadAllText(Path.Combine(appData, "Settings", "UserSettings.xml")), "<Name>WorkFolder</Name>");
            Assert.IsTrue(Directory.GetFiles(Path.Combine(appData, "Logs"), "child0_*.txt").Any());
            Directory.Delete(dir, true);
        }
    }
}

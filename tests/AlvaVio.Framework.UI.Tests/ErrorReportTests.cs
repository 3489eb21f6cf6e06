using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Services.Project.ErrorReporting;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The error report that ErrorReportWindow.DoReport asks of the project's ErrorReportingService
    /// (the window is WPF): the editor's log and the recent older ones, the settings files, a system
    /// summary and the saved project, zipped. Windows' systeminfo is stood in for by a script on the PATH; the screenshot
    /// and the background service's data are left out, as the window's check boxes allow.
    /// </summary>
    [TestClass]
    public class ErrorReportTests : UITestBase
    {
        [TestMethod]
        public void ReportZipsTheLogSystemSummaryAndProject()
        {
            var home = NewFolder();
            ApplicationHlp.Initialize(home, "ProjectEditor_net.log", ApplicationHlpOptions.UseAssemblyResolver);
            TimedTrace.WriteTimed("report test");
            // older logs beside the current one: those of the last DaysBeforeForLogs days go into the report
            var logs = Path.GetDirectoryName(ApplicationHlp.SLogFile);
            File.WriteAllText(Path.Combine(logs, "recent_net.log"), "recent");
            File.SetLastWriteTime(Path.Combine(logs, "recent_net.log"), DateTime.Now.AddDays(-2));
            File.WriteAllText(Path.Combine(logs, "old_net.log"), "old");
            File.SetLastWriteTime(Path.Combine(logs, "old_net.log"), DateTime.Now.AddDays(-40));
            var bin = Directory.CreateDirectory(Path.Combine(home, "bin")).FullName;
            File.WriteAllText(Path.Combine(bin, "systeminfo"), "#!/bin/sh\necho OS: test\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "systeminfo")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            string folder;
            var project = CreateProject(out folder);
            project.StoreProjectService.SaveProject();
            var service = new ErrorReportingService { Instance = project };
            service.Archive = true;
            service.Screenshoot = false;
            service.IncludeServiceData = false;

            var zip = service.Generate();

            Assert.AreEqual(Path.Combine(home, "ErrorReports"), Path.GetDirectoryName(zip));
            List<string> entries;
            using (var file = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
                entries = file.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name).ToList();
            CollectionAssert.Contains(entries, "_ProjectEditor_net.log");
            CollectionAssert.Contains(entries, "sysinfo.txt");
            CollectionAssert.Contains(entries, "recent_net.log");
            CollectionAssert.DoesNotContain(entries, "old_net.log");
            Assert.IsTrue(entries.Any(e => e.StartsWith(project.Name + "/")), string.Join(", ", entries));
            Assert.IsFalse(Directory.Exists(Path.Combine(home, "ErrorReports", Path.GetFileNameWithoutExtension(zip))));
            project.Dispose();
        }
    }
}

using System.IO;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace SelbeLia.Report.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with 038's Scheme.xml and 035's Report.xml
    /// beside it) once for all tests, as the IDE does at start, with a fresh working folder, and creates projects
    /// in the XML store.
    /// </summary>
    [TestClass]
    public class ReportTestBase
    {
        protected static string WorkingFolder { get; private set; }

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(150, () =>
            {
                WorkingFolder = TypesEnvironment.NewFolder("report-tests-");
                ApplicationHlp.Initialize(WorkingFolder, null, 0);
            });
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
            Directory.Delete(WorkingFolder, true);
        }

        protected static ProjectInstance CreateProject(out string folder)
        {
            return TypesEnvironment.CreateProject("report-tests-", out folder);
        }

        /// <summary>
        /// A report item inside a report collection under the project's root.
        /// </summary>
        protected static ItemInstance CreateReport(ProjectInstance project, string name)
        {
            var reports = project.RootItem.ManagementService.InsertChild(ReportTypes.Reports, "Reports", "Reports");
            return reports.ManagementService.InsertChild(ReportTypes.Report, name, name);
        }
    }
}

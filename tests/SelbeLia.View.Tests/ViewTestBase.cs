using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with 038's Scheme.xml and 040's View.xml beside it)
    /// once for all tests, as the IDE does at start, and creates projects in the XML store.
    /// </summary>
    [TestClass]
    public class ViewTestBase
    {
        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(290);
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        protected static ProjectInstance CreateProject(out string folder, ProjectTemplateType template = null)
        {
            return TypesEnvironment.CreateProject("view-tests-", out folder, template);
        }
    }
}

using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace SelbeLia.Scheme.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with 038's Scheme.xml beside it)
    /// once for all tests, as the IDE does at start, and creates projects in the XML store.
    /// </summary>
    [TestClass]
    public class SchemeTestBase
    {
        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(190);
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        protected static ProjectInstance CreateProject(out string folder)
        {
            return TypesEnvironment.CreateProject("scheme-tests-", out folder);
        }
    }
}

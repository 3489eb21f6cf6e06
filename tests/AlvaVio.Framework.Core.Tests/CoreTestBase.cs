using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.Core.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (Config\Types in the core assembly's folder) once for all
    /// tests, as the IDE does at start.
    /// </summary>
    [TestClass]
    public class CoreTestBase
    {
        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            // The configuration folder is named, as the IDE names its configuration, so ConfigPath is set.
            TypesEnvironment.Start(90);
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        /// <summary>
        /// A new project in the XML store, in a new temporary folder
        /// </summary>
        protected static ProjectInstance CreateProject(out string folder)
        {
            return TypesEnvironment.CreateProject("core-tests-", out folder);
        }

        protected static string NewFolder()
        {
            return TypesEnvironment.NewFolder("core-tests-");
        }
    }
}

using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's and the UI's Config\Types) once, as the IDE
    /// does at start. WPF does not run under Mono: the tests go through the UI's non-visual classes.
    /// </summary>
    [TestClass]
    public class UITestBase
    {
        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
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
            return TypesEnvironment.CreateProject("ui-tests-", out folder);
        }

        protected static string NewFolder()
        {
            return TypesEnvironment.NewFolder("ui-tests-");
        }
    }
}

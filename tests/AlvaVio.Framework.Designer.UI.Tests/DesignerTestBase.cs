using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.Designer.UI.Tests
{
    /// <summary>
    /// Loads the shipped type configuration (the core's Config\Types with the designer's Designer.xml
    /// beside it) once, as the IDE does at start. WPF does not run under Mono: the tests go through
    /// the designer's non-visual rules (alignment, route tracing, its configuration).
    /// </summary>
    [TestClass]
    public class DesignerTestBase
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

        /// <summary>
        /// A new project in the XML store, in a new temporary folder
        /// </summary>
        protected static ProjectInstance CreateProject()
        {
            string folder;
            return TypesEnvironment.CreateProject("designer-tests-", out folder);
        }

        /// <summary>
        /// An element at x, y of the given size under parent
        /// </summary>
        protected static ItemInstance AddElement(ItemInstance parent, string name, double x, double y, double width, double height)
        {
            var item = parent.ManagementService.InsertChild(CommonItems.Item, name, name);
            item.SetProperty("Designer.Layout.X", x);
            item.SetProperty("Designer.Layout.Y", y);
            item.SetProperty("Designer.Layout.Width", width);
            item.SetProperty("Designer.Layout.Height", height);
            return item;
        }
    }
}

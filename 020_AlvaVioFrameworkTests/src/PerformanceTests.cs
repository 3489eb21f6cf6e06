using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Framework.SelbeLia.Common;
using FluentAssertions;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    ///This is a test class for PerformanceTests and is intended
    ///to contain all PerformanceTests Unit Tests
    ///</summary>
    [TestClass()]
    public class PerformanceTests
    {
        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext { get; set; }
        #region Additional test attributes

        /// <summary>
        /// Number of function block instances placed on the scheme; also fixes the grid size.
        /// </summary>
        const int FBCount = 1000;
        /// <summary>
        /// Each function block gets this many public parameters and this many local ones, 10 in
        /// all.
        /// </summary>
        const int VarCount = 5;
        /// <summary>
        /// A fixed absolute path, so the generated project is kept outside the test run folder.
        /// </summary>
        const string TestSchemeProjectPath = @"c:\Tests\SchemeTest1000";

        // Use ClassInitialize to run code before running the first test in the class
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            TestUtils.InitTests();
        }

        // Use TestInitialize to run code before running each test 
        [TestInitialize()]
        public void MyTestInitialize()
        {
        }

        // Use TestCleanup to run code after each test has run
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }

        #endregion
        private void CreateScheme(int FBcount)
        {

        }

        /// <summary>
        /// Has no TestMethod attribute, so the runner never starts it; it builds the large scheme
        /// project used for performance measurement.
        /// </summary>
        public void TestCreateSchemeProject()
        {
            var project = TestUtils.CreateProject(TestSchemeProjectPath, "TestSchemeProject1000");
            var objectRootItem = project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object);

            var fbironRootItem = objectRootItem.FindChildByRefName("Resources").FindChildByRefName("FunctionBlocks").ManagementService.InsertChild(SchemeTypes.FunctionBlockFBD);

            // Добавляем параметры функциональному блоку
            for (int i = 0; i < VarCount; i++)
            {
                // Public access makes these parameters visible from outside the block.
                fbironRootItem.FindChildByRefName("Parameters").ManagementService.InsertChild(SchemeTypes.Var).SetProperty(SchemeProperties.AccessType, global::SelbeLia.Types.AccessTypes.Input);
            }

            // добавляем локальные параметры
            for (int i = 0; i < VarCount; i++)
            {
                fbironRootItem.FindChildByRefName("Parameters").ManagementService.InsertChild(SchemeTypes.Var).SetProperty(SchemeProperties.AccessType, global::SelbeLia.Types.LocalAccessTypes.Local);
            }

            // Создаем Элемент "Программы"
            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(objectRootItem);

            ItemsManagementService schemeRootItemService = programsItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD).FindChildByRefName("Scheme").ManagementService;
            // Side of a square grid: sqrt(1000) truncates to 31, so blocks fill columns of 31
            // rows.
            double sideLen = Math.Truncate(Math.Sqrt(FBCount));
            // All insertions go into one transaction, giving one undo step and one commit instead
            // of a thousand.
            using (Transaction t = project.ActionManager.CreateTransaction("Вставка ФБ"))
            {
                for (int i = 0; i < FBCount; i++)
                {
                    ItemInstance item = schemeRootItemService.InsertByCondition(fbironRootItem);
                    // Column index times 300: for i = 40, 40 / 31 truncates to 1, so X = 300.
                    double newX = Math.Truncate(i / sideLen) * 300;
                    // Row index times 300: for i = 40, 40 % 31 = 9, so Y = 2700.
                    double newY = (i % sideLen) * 300;
                    item.SetProperty("Designer.Layout.X", newX);
                    item.SetProperty("Designer.Layout.Y", newY);
                    // Marks the block as already placed so the designer keeps the given
                    // coordinates.
                    item.SetProperty(DesignerProperties.IsArranged, true);
                }
                t.Commit();
            }
            // Saved after the commit so the stored project includes all inserted blocks.
            project.StoreProjectService.SaveProject();
            project.Dispose();
        }
    }
}

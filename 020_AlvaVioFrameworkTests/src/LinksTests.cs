/*
 * Checks that a value written to a numbered "IN n" parameter passes through a POU's IN and OUT
 * parameters and arrives at the matching "OUT n" parameter. It covers both POUs placed in an
 * object folder and POUs under a controller. LinkWithPouInFolderTest opens the project, starts the
 * driver in an emulator session, waits for the configuration and then calls PouLinkTest eight
 * times. PouLinkTest locates the four nodes, writes once and waits along the chain in order.
 */
using System;
using System.Linq;
using System.Threading;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;

using SelbeLia.Controllers.RT.Services;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Scheme.Common;

using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.TestBase;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Services;
using Controllers.RT.Emulator;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class LinksTests
    {
        public LinksTests() { }

        private TestContext testContextInstance;
        public TestContext TestContext { get => testContextInstance; set => testContextInstance = value; }

        /// <summary>
        /// Instance-level generator, so successive PouLinkTest calls in one test draw fresh values.
        /// </summary>
        private Random _random = new Random();

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        { TestUtils.InitTests(); }

        [TestInitialize]
        public void MyTestInitialize() { }

        [TestMethod]
        public void LinkWithPouInFolderTest()
        {
            ProjectInstance project = RealProjectsTests.OpenTestProject(@"Links\Связь с POU в папке");

            var systemRoot = project.RootItem.FindChildByRefName("SystemRoot");
            var objectRoot = project.RootItem.FindChildByRefName("ObjectRoot");

            ItemInstance controller = systemRoot.GetChildElements(SelbeLiaTypes.Controller, false, 1).First();
            ItemInstance device = controller.GetChildElements(SelbeLiaTypes.ControllerParameters, false, 1).First();
            ItemInstance pouFolder = objectRoot.GetChildElements(SelbeLiaTypes.Object, false, 1).First();

            ControllerManagerService controllerManagerService = controller.GetService<ControllerManagerService>();

            using (EmulatorSession session = TestUtils.CreateNewSession(true))
            {
                try
                {
                    controllerManagerService.StartDriver(controllerManagerService.ProjectManagerService.ProjectSession,
                        false, true, session);
                    RealProjectsTests.PrintControllerErrors(controllerManagerService.Configuration);
                    Assert.IsTrue(controllerManagerService.WaitConfigLoaded(TestUtils.Timeout));

                    //Проверяем данные

                    PouLinkTest(pouFolder, pouFolder, PouType.Fb, "ФБ_1", 1);
                    PouLinkTest(pouFolder, pouFolder, PouType.Program, "Программа_1", 2);
                    PouLinkTest(pouFolder, pouFolder, PouType.Fb, "ФБ_2", 3);
                    PouLinkTest(pouFolder, pouFolder, PouType.Program, "Программа_2", 4);

                    // For the controller the numbered IN/OUT parameters sit under its first
                    // ControllerParameters child, not under the root itself. Numbers 1 to 4 pair
                    // each POU with its own parameter pair, the same numbering as the folder case.
                    PouLinkTest(controller, device, PouType.Fb, "ФБ_1", 1);
                    PouLinkTest(controller, device, PouType.Program, "Программа_1", 2);
                    PouLinkTest(controller, device, PouType.Fb, "ФБ_2", 3);
                    PouLinkTest(controller, device, PouType.Program, "Программа_2", 4);
                }
                finally
                {
                    controllerManagerService.ExecuteCommand("StopController");
                }
            }
        }

        /// <summary>
        /// Program is the first member and so has underlying value 0, which the comparisons with 0
        /// in PouLinkTest rely on.
        /// </summary>
        enum PouType
        {
            Program, Fb
        }

        /// <summary>
        /// Checks a single chain. For example, with paramNumber 3 the value goes from "IN 3" to the
        /// POU's IN, then to its OUT, then to "OUT 3".
        /// </summary>
        private void PouLinkTest(ItemInstance root, ItemInstance paramRoot,
            PouType pouType, string pouName, int paramNumber)
        {
            DebugValue value = new DebugValue();
            // The value lies in 1 to 999 because the upper bound of Random.Next is exclusive.
            value.Value = _random.Next(1, 1000);

            // Program selects ProgramST with POUParametersNode. Fb selects POUDeclarationInObject
            // with its own parameters node type.
            ItemType programType = pouType == 0 ? SchemeTypes.ProgramST : SchemeTypes.POUDeclarationInObject;
            ItemType paramNodeType = pouType == 0 ? SchemeTypes.POUParametersNode : SchemeTypes.POUDeclarationInObjectParametersNode;

            // First throws when no child of that type has the given RefName, so a misnamed POU
            // fails here.
            ItemInstance pouChild = root.GetChildElements(programType).First(fb => fb.RefName == pouName);
            ItemInstance pouParamsNode = pouChild.GetChildElements(paramNodeType, false, 1).First();
            ItemInstance pouIn = pouParamsNode.FindChildByRefName($"IN");
            ItemInstance pouOut = pouParamsNode.FindChildByRefName($"OUT");

            ItemInstance paramIn = paramRoot.FindChildByRefName($"IN {paramNumber}");
            ItemInstance paramOut = paramRoot.FindChildByRefName($"OUT {paramNumber}");

            ItemDebugService paramInDebugService = paramIn.GetService<ItemDebugService>();
            ItemDebugService paramOutDebugService = paramOut.GetService<ItemDebugService>();

            ItemDebugService pouInDebugService = pouIn.GetService<ItemDebugService>();
            ItemDebugService pouOutDebugService = pouOut.GetService<ItemDebugService>();

            // The waits follow the chain in order, so a timeout points to the first link that did
            // not deliver the value.
            paramInDebugService.FormattedValue = value.ValueStr;
            Assert.IsTrue(Utils.WaitForCondition(
                () =>
                { return paramInDebugService.SubscriptionRW.FormattedValue == value.ValueStr; }, TestUtils.Timeout));
            Assert.IsTrue(Utils.WaitForCondition(
                        () =>
                        { return pouInDebugService.FormattedValue == value.ValueStr; }, TestUtils.Timeout));
            Assert.IsTrue(Utils.WaitForCondition(
                        () =>
                        { return pouOutDebugService.FormattedValue == value.ValueStr; }, TestUtils.Timeout));
            Assert.IsTrue(Utils.WaitForCondition(
                        () =>
                        { return paramOutDebugService.FormattedValue == value.ValueStr; }, TestUtils.Timeout));
        }
    }
}

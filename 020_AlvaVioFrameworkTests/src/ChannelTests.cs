/*
 * Checks that values written through debug services travel correctly between I/O module channels
 * and program or function-block parameters on an emulated controller. ModuleChannelsRecordTest
 * does the shared work: for channels 1 to 9 it pairs a channel's "Input" or "Output" child with
 * the matching "IN_i" or "OUT_i" parameter, writes a value to one side and waits until the other
 * side shows it. FbModuleChannelsRecordTest and ParamsModuleChannelRecordTest only locate the
 * module and parameter node, then delegate to it. ParamConnectedWithChannelBlockTest opens a
 * project, starts the driver in an emulator session and waits for the configuration before any
 * debug read or write. It then runs four write scenarios with a configuration reload between them,
 * and stops the controller in a finally block.
 */
using System;
using System.Linq;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Base;

using SelbeLia.Controllers.RT.Services;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Scheme.Common;

using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.TestBase;
using TranslatorST.Compilers;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Library;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI;
using AlvaVio.Framework.UI.Editors;
using SelbeLia.Scheme.Services;
using AlvaVio.Framework.TestBase.Controller;
using SelbeLia.Scheme.Services.Algorithm;
using SelbeLia.Scheme.Services.Algorithm.ST;
using SelbeLia.Scheme.Services.Algorithm.ST.ProjectSessions;
using Controllers.RT.Emulator;
using Controllers.RT.SimulatorDevice;

namespace AlvaVio.Framework.Tests
{
	/// <summary>
	/// Test class whose static setup runs TestUtils.InitTests once, before any of its tests opens a
	/// project or session.
	/// </summary>
	[TestClass]
	public class ChannelTests
	{
        public ChannelTests() { }

        /// <summary>
        /// Backing field for TestContext, which MSTest assigns through the property before each
        /// test runs.
        /// </summary>
        private TestContext testContextInstance;
        public TestContext TestContext { get => testContextInstance; set => testContextInstance = value; }

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        { TestUtils.InitTests(); }

        [TestInitialize]
        public void MyTestInitialize() { }

		[TestMethod]
		public void ChannelLinksTest()
		{
        }

        /// <summary>
        /// Finds the I/O module by RefName among the controller's IOModule children and the POU by
        /// RefName among its progType children. It then takes that POU's first paramNodeType child.
        /// Each First call throws InvalidOperationException when nothing matches, so a wrong name
        /// fails the test immediately.
        /// </summary>
        private void FbModuleChannelsRecordTest(ItemInstance controller, string moduleName, ItemType progType, string progName, ItemType paramNodeType, bool fromChannel)
        {
            ItemInstance module = controller.GetChildElements(SelbeLiaTypes.IOModule).First(m => m.RefName == moduleName);
            ItemInstance paramNode = controller.GetChildElements(progType).First(fb => fb.RefName == progName).GetChildElements(paramNodeType, false, 1).First();

            ModuleChannelsRecordTest(module, paramNode, fromChannel);
        }

        /// <summary>
        /// Same lookup as FbModuleChannelsRecordTest, except that the caller supplies the parameter
        /// node directly.
        /// </summary>
        private void ParamsModuleChannelRecordTest(ItemInstance controller, string moduleName, ItemInstance paramsNode, bool fromChannel)
        {
            ItemInstance module = controller.GetChildElements(SelbeLiaTypes.IOModule).First(m => m.RefName == moduleName);
            ModuleChannelsRecordTest(module, paramsNode, fromChannel);
        }

        /// <summary>
        /// The start value is drawn from 1 to 999, because Random.Next excludes its upper bound. It
        /// is incremented before each write, so neighbouring channels get different values. For
        /// example, a start of 500 gives channel 1 the value 501 and channel 9 the value 509. The
        /// loop covers "Канал 1" through "Канал 9", nine channels in all.
        /// </summary>
        private void ModuleChannelsRecordTest(ItemInstance ioModule, ItemInstance paramNode, bool fromChannel)
        {
            DebugValue value = new DebugValue();
            Random rnd = new Random();
            value.Value = rnd.Next(1, 1000);
            // With fromChannel true the channel's "Input" child is written and parameter "IN_i" is
            // checked. With false, "OUT_i" is written and the channel's "Output" child is checked.
            string channelType = fromChannel ? "Input" : "Output";
            string paramType = fromChannel ? "IN" : "OUT";
            for (int i = 1; i < 10; i++)
            {
                value.Value++;

                //Получаем параметр канала из выходных или входных каналов в зависимости от флага fromChannel
                ItemInstance channelParam = ioModule.FindChildByRefName($"Канал {i}").FindChildByRefName(channelType);
                // A node whose value type string is "SYSTEM_LREAL_PARAM" carries its debug service
                // on the "Value" child, so that child is used instead of the node itself.
                ItemDebugService outputRT = ((channelParam.GetService<ValueTypeService>().ValueTypeString == "SYSTEM_LREAL_PARAM")
                                                ? channelParam.FindChildByRefName("Value") : channelParam)
                                            .GetService<ItemDebugService>();

                //Получаем параметр проги fb в зависимости от флага fromChannel
                ItemInstance paramNodeChild = paramNode.FindChildByRefName($"{paramType}_{i}");
                ItemDebugService inputFB = ((paramNodeChild.GetService<ValueTypeService>().ValueTypeString == "SYSTEM_LREAL_PARAM")
                                                ? paramNodeChild.FindChildByRefName("Value") : paramNodeChild)
                                            .GetService<ItemDebugService>();

                // Picks which side is written and which is read, so one loop body serves both
                // directions.
                ItemDebugService input = fromChannel ? outputRT : inputFB;
                ItemDebugService output = fromChannel ? inputFB : outputRT;

                // The first wait confirms that the written side's subscription reports the new
                // value back. Only then does the second wait check propagation, so a failed write
                // is not mistaken for a broken link. Comparisons use ValueStr strings, not raw
                // values.
                input.FormattedValue = value.ValueStr;
                Assert.IsTrue(Utils.WaitForCondition(
                    () =>
                    { return input.SubscriptionRW.FormattedValue == value.ValueStr; }, TestUtils.Timeout));

                Assert.IsTrue(Utils.WaitForCondition(
                    () =>
                    { return output.FormattedValue == value.ValueStr; }, TestUtils.Timeout));
            }
        }

        [TestMethod]
        public void ParamConnectedWithChannelBlockTest()
        {
            // Opens the test project by its path relative to the test projects folder.
            ProjectInstance project = RealProjectsTests.OpenTestProject(@"Channels\Debug param_channel");
            var systemRoot = project.RootItem.FindChildByRefName("SystemRoot");
            var objectRoot = project.RootItem.FindChildByRefName("ObjectRoot");
            // Takes the first controller under SystemRoot, its first I/O module and the first
            // Object under ObjectRoot. The parameters are then found by RefName on those items.
            var controller = systemRoot.GetChildElements(SelbeLiaTypes.Controller, false, 1).First();
            var module = controller.GetChildElements(SelbeLiaTypes.IOModule).First();
            var fb = objectRoot.GetChildElements(SelbeLiaTypes.Object, false, 1).First();
            var channelInputParam = module.FindChildByRefName("Канал Вход");
            var fromChannelToParamParam = fb.FindChildByRefName("Из Канала в Параметр");
            var outParam = fb.FindChildByRefName("OUT");
            var channelOutputParam = module.FindChildByRefName("Канал Выход");
            var toChannelParam = fb.FindChildByRefName("Из Параметра в Канал");
            var inParam = fb.FindChildByRefName("IN");

            var controllerManager = controller.GetService<ControllerManagerService>();
            // The using block disposes the emulator session after the finally block has stopped
            // the controller.
            var session = TestUtils.CreateNewSession(true);
            using (session)
            {
                // The try/finally sends StopController even when an assertion throws partway
                // through.
                try
                {
                    // The driver is started with the project session and the emulator session.
                    // Debug services are fetched only after WaitConfigLoaded succeeds.
                    controllerManager.StartDriver(controllerManager.ProjectManagerService.ProjectSession,
                        false, true, session);
                    RealProjectsTests.PrintControllerErrors(controllerManager.Configuration);
                    Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));
                    var channelInputParamDebugServ = channelInputParam.GetService<ItemDebugService>();
                    var fromChannelToParamParamDebugServ = fromChannelToParamParam.GetService<ItemDebugService>();
                    var outParamDebugServ = outParam.GetService<ItemDebugService>();
                    var channelOutputParamDebugServ = channelOutputParam.GetService<ItemDebugService>();
                    var toChannelParamDebugServ = toChannelParam.GetService<ItemDebugService>();
                    var inParamDebugServ = inParam.GetService<ItemDebugService>();

                    // defaultValue 0 is what every parameter not written in a step is expected to
                    // show.
                    DebugValue newValue = new DebugValue();
                    DebugValue defaultValue = new DebugValue();
                    defaultValue.Value = 0;

                    //1. поменяли выходной параметр
                    //Сложность в том, что это единственное значение, на которое мы можем сразу подписаться
                    //так как на вход висит device.channel, а не модбас
                    newValue.Value = 1;
                    // Step 1 writes 1 to OUT. The waits then require "Из Канала в Параметр" and
                    // the channel input to remain 0, so the value must not flow backwards.
                    outParamDebugServ.FormattedValue = newValue.ValueStr;
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return outParamDebugServ.SubscriptionRW.FormattedValue == newValue.ValueStr; }, TestUtils.Timeout));
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return fromChannelToParamParamDebugServ.FormattedValue == defaultValue.ValueStr; }, TestUtils.Timeout));
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return channelInputParamDebugServ.FormattedValue == defaultValue.ValueStr; }, TestUtils.Timeout));
                    // Each step ends with ReloadConfig and a wait for the loaded configuration, so
                    // the next step starts on a freshly loaded configuration.
                    controllerManager.ReloadConfig();
                    Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));

                    //Подписки не рекурсивны, поэтому
                    //2. значения на входном параметре параметр и выходном параметре канала
                    //так как выходной параметр канала мы не перезаписываем
                    newValue.Value = 2;
                    // Step 2 writes 2 to "Из Канала в Параметр", and the channel input must still
                    // read 0.
                    fromChannelToParamParamDebugServ.FormattedValue = newValue.ValueStr;
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return fromChannelToParamParamDebugServ.SubscriptionRW.FormattedValue == newValue.ValueStr; }, TestUtils.Timeout));
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return channelInputParamDebugServ.FormattedValue == defaultValue.ValueStr; }, TestUtils.Timeout));
                    controllerManager.ReloadConfig();
                    Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));

                    //3. входной параметр канала
                    newValue.Value = 3;
                    // Step 3 writes 3 to the channel input. That value must reach both "Из Канала
                    // в Параметр" and OUT, which is the forward direction of the link.
                    channelInputParamDebugServ.FormattedValue = newValue.ValueStr;
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return channelInputParamDebugServ.SubscriptionRW.FormattedValue == newValue.ValueStr; }, TestUtils.Timeout));
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return fromChannelToParamParamDebugServ.FormattedValue == newValue.ValueStr; }, TestUtils.Timeout));
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return outParamDebugServ.FormattedValue == newValue.ValueStr; }, TestUtils.Timeout));
                    controllerManager.ReloadConfig();
                    Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));

                    //4. значения на выходном параметре параметра
                    newValue.Value = 4;
                    // Step 4 writes 4 to the channel output while IN must stay at 0.
                    channelOutputParamDebugServ.FormattedValue = newValue.ValueStr;
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return channelOutputParamDebugServ.SubscriptionRW.FormattedValue == newValue.ValueStr; }, TestUtils.Timeout));
                    Assert.IsTrue(Utils.WaitForCondition(
                        () => { return inParamDebugServ.FormattedValue == defaultValue.ValueStr; }, TestUtils.Timeout));

                    // Clears IsBlocked on IN, "Из Параметра в Канал" and the channel output after
                    // the assertions and before the controller is stopped.
                    inParamDebugServ.IsBlocked = false;
                    toChannelParamDebugServ.IsBlocked = false;
                    channelOutputParamDebugServ.IsBlocked = false;
                }
                finally
                {
                    controllerManager.ExecuteCommand("StopController");
                }
            }
        }

    }
}

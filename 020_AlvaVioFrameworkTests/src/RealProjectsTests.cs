/*
 * Integration tests that open stored projects, start their controllers on an emulator and check
 * live values through ItemDebugService and driver subscriptions. RealProjectTest scans the
 * DemoProjects and TestProjects folders next to the test assembly and runs the projects in
 * parallel. Each parallel task creates one EmulatorSession, reuses it for every project it handles
 * and disposes it at the end. Errors are collected per project, merged into one shared
 * StringBuilder under a lock, and raised as one exception at the end. The targeted tests open one
 * project under TestProjects, start the driver, wait for the configuration to load, read and write
 * values, and stop the controller in a finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.SelbeLia.Services.Project.RunService;
using AlvaVio.Library;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Library.ViewModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using AlvaVio.Framework.DbStore.Services.Project.ModuleBuild;
using SelbeLia.Scheme.Server.Items;
using SelbeLia.Scheme.Types;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.UI.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.Resources;
using AlvaVio.Framework.Core.Services.Base.Cross;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Services.ConfigurationService;
using AlvaVio.Framework.Core.Services.Communications;
using AlvaVio.Library.Diagnostics;
using SelbeLia.Controllers.RT.Services;
using SelbeLia.Controllers.RT.Drivers;
using TranslatorST;
using TranslatorST.DataTypes;
using System.IO;
using System.Threading.Tasks;
using SelbeLia.Controllers.Configuration;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.Tests;
using AlvaVio.Framework.TestBase;
using System.Collections.Generic;
using Controllers.RT.Drivers;
using Controllers.RT.Emulator;
using AlvaVio.Framework.Core.Services.Base.CrossInstances;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.DbStore.Services.Project;
using AlvaVio.Framework.UI.Common.ModuleBuild.Internal;
using AlvaVio.Framework.UI.Services.Visual;
using SelbeLia.Controllers.RT.Engine;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.RT.Services.ItemDebug;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using SelbeLia.Scheme.Services.POU;
using SelbeLia.Scheme.Services.POU.Program;
using SubscribeItemDef = SelbeLia.Controllers.Services.ConfigurationService.SubscribeItemDef;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class RealProjectsTests
    {
		/// <summary>
		/// Limits both how many projects run at once and how many STA threads the scheduler
		/// creates; because each parallel task gets its own session, at most this many emulator
		/// sessions exist at the same time.
		/// </summary>
		const int MaxDegreeOfParallelism = 8;

		public RealProjectsTests()
		{
		}

		/// <summary>
		/// Backing field for TestContext, which MSTest assigns before each test.
		/// </summary>
		private TestContext testContextInstance;

        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        #region Additional test attributes

        /// <summary>
        /// Runs once before any test in the class, so the shared setup in TestUtils.InitTests is
        /// done before any store service, project or session is used.
        /// </summary>
        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        {
            TestUtils.InitTests();
        }      

        [TestInitialize]
        public void MyTestInitialize() { }

        #endregion

        /// <summary>
        /// Full run over every scanned project with run = true, so each controller is started on
        /// the emulator, and updateLibs = true, so outdated library references are refreshed first.
        /// A failing project does not stop the others; all failures end up in one exception.
        /// </summary>
        [TestCategory("Full")]
        [TestMethod]
        public void RealProjectTest()
        {
            var sb = new StringBuilder();
            var projects = GetTestProjects().ToArray();
            // These are static, process-wide settings, so they apply to every project handled in
            // parallel by this run and stay set after it ends.
            CommonSettings.WrapFuncAsFB = true;
            CommonSettings.IsDebugProfile = true;
            TestProj(projects, true, sb, true);
            if (sb.Length > 0)
                throw new InvalidOperationException(sb.ToString());
        }

        /// <summary>
        /// Runs one demo project three times with different settings: (WrapFuncAsFB,
        /// IsDebugProfile) = (true, true) without a library refresh, then (false, false) with a
        /// refresh, then (false, true) without one. All three rounds write into the same builder,
        /// so one exception reports every round.
        /// </summary>
        public void RealProjectTestDebug()
        {
            var sb = new StringBuilder();
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\DemoProjects";
            string name = "Quick start. Lesson 1";
            var projects = new[]
            {
                new ProjectInfo(name, location, CommonStores.FirebirdStore)
            };
            CommonSettings.WrapFuncAsFB = true;
            CommonSettings.IsDebugProfile = true;
            TestProj(projects, true, sb, false);

            CommonSettings.WrapFuncAsFB = false;
            CommonSettings.IsDebugProfile = false;
            TestProj(projects, true, sb, true);

            CommonSettings.WrapFuncAsFB = false;
            CommonSettings.IsDebugProfile = true;
            TestProj(projects, true, sb, false);
            if (sb.Length > 0)
                throw new InvalidOperationException(sb.ToString());
        }

        /// <summary>
        /// A project is skipped when the last segment of its location starts with "_". For example,
        /// a location ending in "\_draft" is skipped, but "\_unit\2705" is not, because only "2705"
        /// is checked. When run is false, the controllers only build their configuration.
        /// </summary>
        private void TestProj(IEnumerable<ProjectInfo> projects, bool run, StringBuilder errors, bool updateLibs = false)
        {
            // Loop bodies run on single-threaded-apartment threads from this scheduler, which is
            // capped at the same count as the degree of parallelism.
            var options = new ParallelOptions
            {
                MaxDegreeOfParallelism = MaxDegreeOfParallelism,
                TaskScheduler = new System.Threading.Tasks.Schedulers.StaTaskScheduler(MaxDegreeOfParallelism),
            };

            // Uses the Parallel.ForEach overload with task-local state. The first lambda creates a
            // session once per task, the body receives that session and returns it for the next
            // project of the same task, and the last lambda disposes it when the task ends.
            Parallel.ForEach(projects.Where(info => !Path.GetFileName(info.ProjectLocation).StartsWith("_")).ToArray(), options, 
                // localSubFunc
                () => TestUtils.CreateNewSession(run), 
                // body
                (info, state, session) =>
                {
                    // The cast expects a DbStoreService. Any other store type throws here, before
                    // TestRealProject's own catch, and the exception leaves Parallel.ForEach
                    // wrapped in an AggregateException.
                    var storeService = (DbStoreService)info.StoreInstance.GetService<StoreService>();
                    // A scanned folder that holds no project is ignored, and the session is
                    // returned unchanged for the next project.
                    if (!storeService.IsProjectExists) return session;
                    // Each project gets its own builder so its messages stay together. Only the
                    // final merge touches the shared builder, and that merge is locked because
                    // StringBuilder is not thread-safe.
                    var sb=new StringBuilder();
                    TestRealProject(sb,storeService, run, session, updateLibs);
                    
                    if (sb.Length > 0)
                        lock (errors)
                            errors.Append(sb);
                    return session;
                },
                // localFinally
                session =>
                {
                    // The null-conditional call tolerates a session that was never created.
                    session?.Dispose();
                }
            );
        }
 
        /// <summary>
        /// Returns the demo projects first, then the test projects. The underscore filter is not
        /// applied here but in TestProj, so callers that use this list directly see every scanned
        /// project.
        /// </summary>
        public static IEnumerable<ProjectInfo> GetTestProjects()
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var storeService = TestUtils.GetStoreService();

            List<ProjectInfo> projects = new List<ProjectInfo>();
            projects.AddRange(storeService.ScanExistingProjects(location + "\\DemoProjects", 3));
            projects.AddRange(storeService.ScanExistingProjects(location + "\\TestProjects", 10));      

            return projects;
        }

        private void TestRealProject(StringBuilder errors, StoreService storeService, 
	        bool run = true, EmulatorSession session = null, bool updateLibs=false)
        {
	        // Any exception is turned into a message; the using block still disposes the project
	        // first.
	        try
	        {
		        using (var project = storeService.OpenProject())
		        {
			        // Each open gets a fresh Guid string as its ProjectId.
			        project.ProjectId = Guid.NewGuid().ToString();

			        if (updateLibs)
			        {
				        // Only children of LibraryRoot that expose a LibraryReferenceService and
				        // report NeedRefresh are refreshed; the returned libPath is not used.
				        foreach (var libChild in project.RootItem.FindChildByRefName("LibraryRoot").Childs)
				        {
					        var libService = libChild.GetService<LibraryReferenceService>();
					        string libPath;
					        if (libService!=null&&libService.NeedRefresh(out libPath))
					        {
						        libService.RefreshLibrary(false, null);
					        }
				        }
			        }


			        // Called after any library refresh and before the controllers are looked up,
			        // so the whole item tree has been requested by the time the controllers are
			        // tested.
			        project.RequestAllItems();

			        var root = project.RootItem.FindChildByRefName("SystemRoot");
			        // A project without SystemRoot is opened and closed without testing anything,
			        // and it adds no error.
			        if (root != null)
			        {
				        TestRunAllControllers(root, errors, project, run, session);
			        }
		        }
	        }
	        catch (Exception x)
	        {
		        // Records the project name and store location with the full exception text; the
		        // parallel loop then continues with the next project.
		        errors.AppendFormat("-!!!Exception in {0} ({1}) : {2}\n", storeService.ProjectName, storeService.LocationBase, x);
	        }
        }

        private void TestRunAllControllers(ItemInstance root, StringBuilder errors, ProjectInstance project, bool run, EmulatorSession session)
        {
            // Only the direct ungrouped children of SystemRoot whose type is Controller are
            // tested.
            var controlers = root.UngroupedChilds.Where(c => c.ItemType.Is(SelbeLiaTypes.Controller));
            foreach (var controller in controlers)
            {
                // Each controller has its own try, so one failing controller is reported with
                // project and controller names while the remaining controllers still run.
                try
                {
                  if (run)
                    TestLoadConfig(controller, session, errors);
                  else
                    TestCheckConfig(controller);
                }
                catch (Exception x)
                {
                    errors.AppendFormat("-------!Error in {0}.{1} : {2}\n", project.Name, controller.DisplayName, x);
                }          
            }
        }

        /// <summary>
        /// Cuts the first two children of Programs through the clipboard command and undoes it,
        /// twice in a row; the test passes if none of these steps throws.
        /// </summary>
        [TestMethod]
        public void Test2705DeleteWithInnerLinks()
        {
        	// The name is resolved under the TestProjects folder by OpenTestProject.
        	var project = OpenTestProject(@"_unit\2705");
        	var res = project.RootItem.FindChildByRefName("ObjectRoot/Объект 1/Resources/Programs");
        	project.GetService<ClipboardService>()
				.ExecuteCommand("ApplicationCommands.Cut", res.OrderedChilds.Take(2).ToArray());
        	project.ActionManager.Undo(true);

        	project.GetService<ClipboardService>()
				.ExecuteCommand("ApplicationCommands.Cut", res.OrderedChilds.Take(2).ToArray());
			project.ActionManager.Undo(true);
            project.Dispose();
        }

        [TestMethod]
        public void Test7406UpdateHMILib()
        {
	        // Passes if refreshing the HMI library reference completes without an exception.
	        var project = OpenTestProject(@"_unit\7406");
	        project.RootItem.FindChildByRefName("LibraryRoot/HMI").GetService<LibraryReferenceService>().RefreshLibrary(false, null);
            project.Dispose();
        }

		[TestMethod]
		public void TestComplexDataExchangeProtocol()
		{
			var project = OpenTestProject(@"_unit\test_protocol");
			var resRoot = project.RootItem.FindChildByRefName("SystemRoot/Windows");
			// Makes sure the Programs item exists under the Windows resource before the paths
			// below are resolved through it.
			ProjectManagementTests.GetOrCreateProgramsItem(resRoot);
			var attr1 = resRoot.FindChildByRefName("Programs/Программа ST 1/Declarations/fb/Parameters/i");
			var attr2 = resRoot.FindChildByRefName("Programs/Программа ST 1/Declarations/fb/Parameters/i1");
			var inparam1 = resRoot.FindChildByRefName("Programs/Программа ST 1/Declarations/fb/Parameters/in1");
			var outparam1 = resRoot.FindChildByRefName("Programs/Программа ST 1/Declarations/fb/Parameters/out1");
			var parss1 = resRoot.FindChildByRefName("Programs/Программа ST 1/Parameters/s");
			var parss_i = parss1.FindChildByRefName("i");
			var parstr1 = resRoot.FindChildByRefName("Programs/Программа ST 1/Parameters/str");
			var parss_i1 = resRoot.FindChildByRefName("Programs/Программа ST 1/Parameters/s_in/i");
			var obj1 = project.RootItem.FindChildByRefName("ObjectRoot/Объект 1");
			var attrarr1= obj1.FindChildByRefName("arr");
			var attrarr2 = obj1.FindChildByRefName("arr2");
            var attrss2 = obj1.FindChildByRefName("attr_ss");
			var attrss2_i = attrss2.FindChildByRefName("s/i");
			var attrss2Str = attrss2.FindChildByRefName("str");
			var sfc1 = resRoot.FindChildByRefName("Programs/sfc");

			var controllerManager = resRoot.GetService<ControllerManagerService>();
			using (var session = TestUtils.CreateNewSession(true))
			{
				try
				{
					// The driver is started with the project's current session and the emulator
					// session created above.
					controllerManager.StartDriver(
						controllerManager.ProjectManagerService.ProjectSession, false, true, session);
					// Throws on any configuration message at all, because ignoreWarnings is left
					// false, so no run starts on a configuration with warnings.
					PrintControllerErrors(controllerManager.Configuration);
					controllerManager.ReloadConfig();
					Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));
					// Subscribes to the X flag of SFC step s1 as BOOL; the step is expected to
					// report true once its first value arrives.
					var stepSubscr = new ItemDebugSubscription(sfc1, "s1.@X", ElementaryType.BOOL);
					stepSubscr.Subscribe();
					Assert.IsTrue(AlvaVio.Library.Utils.WaitForCondition(() => stepSubscr.Value!=null, TestUtils.Timeout));
					Assert.AreEqual(true,stepSubscr.Value);


					// These debug services are created explicitly with AddRTService, while the
					// three below for object attributes are obtained through GetService.
					var debugserv = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, attr1);
					var debugserv2 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, attr2);
					var debugservInParam1 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, inparam1);
					var debugservOutParam1 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, outparam1);
					var debugserv_s = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, parss1);
					var debugserv_s_i1 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, parss_i1.Parent);
					var debugserv_s_i = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, parss_i);
					var debugserv_s_i_2 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, parss_i1);
					var debugserv_str = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, parstr1);
					var debugservattrarr1 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, attrarr1);
					var debugservattrarr2 = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, attrarr2);

					var debugserv_s_i_2_attrss2 = attrss2_i.GetService<ItemDebugService>();
					var debugAttrSS = attrss2.GetService<ItemDebugService>();
					var debugAttrSS_str = attrss2Str.GetService<ItemDebugService>();

					var sw = DateTime.Now;

					Assert.IsNotNull(debugserv);
					// Writes 10.0 to the FB input in1; the assertion on out1 further down expects
					// the same 10.0 to come back.
					debugservInParam1.Value = 10.0;
					// These reads happen before any value has been waited for, and their results
					// are not checked.
					var debugValue = debugserv2.Value;
					var debugserv_s_i_value = debugserv_s_i.Value;
					var debugservOutParamValue = debugservOutParam1.Value;
					var debugservStrValue = debugserv_str.Value;
					var debugserv_s_i_2value = debugserv_s_i_2.Value;
					var debugservAttr1Value = debugservattrarr1.Value;
					var debugservAttr2Value = debugservattrarr2.Value;
					var debugservAttrSSValue = debugserv_s_i_2_attrss2.Value;
                    Assert.IsTrue(debugserv_s_i_2_attrss2.CanShowValue);
					// Waits until the three values used in the next assertions are no longer null.
					Assert.IsTrue(AlvaVio.Library.Utils.WaitForCondition(
						() => debugserv.Value != null && debugserv2.Value != null && debugserv_s_i.Value != null, TestUtils.Timeout));

					var val_inpar1 = ConversionUtils.Convert<int>(debugserv.Value);
					var val_i1 = ConversionUtils.Convert<int>(debugserv2.Value);
					var val_s_i1 = ConversionUtils.Convert<int>(debugserv_s_i.Value);
					// The program is expected to keep i1 one above i, and s.i starts at 121.
					Assert.AreEqual(val_inpar1 + 1, val_i1);
					Assert.AreEqual(121, val_s_i1);
					// Writes an 11-character string and expects it back as "str1234567", its first
					// ten characters, with the final "a" dropped.
					debugAttrSS_str.Value = "str1234567a";
					Assert.IsTrue(AlvaVio.Library.Utils.WaitForCondition(
						() => (string)debugAttrSS_str.Value== "str1234567", TestUtils.Timeout));

                    // wait to be debugging loaded
                    System.Threading.Thread.Sleep(1000);
                    var parstr = (string) debugserv_str.Value;
					Assert.AreEqual("тест", parstr);

					// ArrayTest
					Assert.AreEqual(0, debugserv_s_i_2_attrss2.Value);
					// The array checks start from attr_ss.s.i = 0 and arr = [0, 1, 0, 0, 0];
					// several writes are issued before anything is read back.
					debugserv_s_i_2_attrss2.WriteValue(1231, true);
					Assert.AreEqual("[0, 1, 0, 0, 0]", debugservattrarr1.FormattedValue);
					debugservattrarr1.FormattedValue = "[1, 1, 0, 0, 0]";
					debugservattrarr2.FormattedValue = "[10, 20, 0, 0, 0]";
					debugserv_s_i_2.Value = 127;
					debugserv_str.Value = "другой";
					// The string parameter is used as the marker that the writes have arrived, and
					// the extra second gives the remaining values time to settle before they are
					// asserted.
					Assert.IsTrue( Utils.WaitForCondition(()=>(string)debugserv_str.Value == "другой", TestUtils.Timeout));
					System.Threading.Thread.Sleep(1000);
					Assert.AreEqual(1231, debugserv_s_i_2_attrss2.Value);
					Assert.AreEqual(127, (int)debugserv_s_i.Value);
					Assert.AreEqual("[1, 1, 0, 0, 0]", debugservattrarr1.FormattedValue);
					Assert.AreEqual("[10, 20, 0, 0, 0]", debugservattrarr2.FormattedValue);
					
					// out1 is expected to equal the 10.0 written earlier to in1.
					var val_param1 = ConversionUtils.Convert<float>(debugservOutParam1.Value);
					Assert.AreEqual(10.0, val_param1);

					// StructTest
					debugservattrarr1.FormattedValue = "[0, 1, 0, 0, 0]";
					debugserv_str.Value = "тест";
					debugserv_s_i_2.Value = 121;
					// Writes the whole attr_ss struct as one formatted literal; the assertion
					// below expects its nested s.i to read 11.
					debugAttrSS.FormattedValue = "{s = {i = 11}, str = 'a b', t = 10.12.2011 1:14:13}";
					// Writes s_in, then waits until parameter s shows the same {i = 128}, so the
					// running program is expected to copy s_in to s.
					debugserv_s_i1.FormattedValue = "{i = 128}";
					Assert.IsTrue(AlvaVio.Library.Utils.WaitForCondition(() => debugserv_s.FormattedValue == "{i = 128}", TestUtils.Timeout));
					System.Threading.Thread.Sleep(1000);
                 
					Assert.AreEqual(11,debugserv_s_i_2_attrss2.Value);

					// Добавить параметр программы
					var newConstRTService = resRoot.FindChildByRefName("Programs/Программа ST 1/Parameters").ManagementService
						.InsertChild(SchemeTypes.ProgramParam, "parnew", null).GetService<ItemDebugService>();
					Assert.IsNotNull(newConstRTService);
					Assert.AreEqual(newConstRTService.Value, null);
					controllerManager.ExecuteCommand("DownloadControllerConfig");
					sw = DateTime.Now;
					System.Threading.Thread.Sleep(1000);
					var newConstValue = newConstRTService.Value;
                    while (newConstRTService.Value == null && DateTime.Now - sw < TestUtils.Timeout)
					{ System.Threading.Thread.Sleep(100); }
					System.Threading.Thread.Sleep(100);
				}
				finally
				{
					// Stops the controller even after a failed assertion, before the using block
					// disposes the session.
					controllerManager.ExecuteCommand("StopController");
				}
			}

			project.Dispose();
		}
        
        /// <summary>
        /// Throws rather than prints. With ignoreWarnings false, any message throws. With
        /// ignoreWarnings true, it throws only if at least one message is MessageType.Error; for
        /// example, two warnings alone then pass. The messages are joined with "\n\t" under the
        /// project and controller names.
        /// </summary>
        public static void PrintControllerErrors(ControllerConfiguration configuration, bool ignoreWarnings=false)
        {
	        if (configuration.Errors.Count > 0)
	        {
		        var errors = CollectionUtils.GetArrayString(configuration.Errors, 10000, "\n\t");

				var message = $"Ошибка запуска {configuration.ProjectInstance.Name}:" +
				              $"{configuration.ControllerName} : \n\t" +
				              $"{errors}";
				if (!ignoreWarnings || configuration.Errors.Any(c=>c.Type== MessageType.Error))
					throw new InvalidOperationException(message);
	        }
        }

		[TestMethod]
		public void TestComplexDataExchangeProtocol2()
		{
			var project = OpenTestProject(@"_unit\test_packets");
			var resRoot = project.RootItem.FindChildByRefName("SystemRoot/Windows");
			var obj1 = project.RootItem.FindChildByRefName("ObjectRoot/Объект 1");
			var obj2 = project.RootItem.FindChildByRefName("ObjectRoot/Объект 2");

			var controllerManager = resRoot.GetService<ControllerManagerService>();
			using (var session = TestUtils.CreateNewSession(true))
			{
				try
				{
					controllerManager.StartDriver(
						controllerManager.ProjectManagerService.ProjectSession, false, true, session);

					PrintControllerErrors(controllerManager.Configuration);
					Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));
					// Reads the debug value of every attribute of Объект 1; the values are
					// discarded.
					foreach (var srv in obj1.GetUngrouppedChildElements(SchemeTypes.Attribute, true))
					{
						var res = srv.GetService<ItemDebugService>().Value;
					}

					// The last ordered child of Объект 1 is expected to be a string attribute that
					// starts as "qwerty" and reads back "asdfgh" after the write.
					var attrss_s = obj1.OrderedChilds.Last();
					var debugAttrSS_s = attrss_s.GetService<ItemDebugService>();
					Assert.IsTrue(Utils.WaitForCondition(()=>debugAttrSS_s.Value!=null, TestUtils.Timeout));
					Assert.AreEqual("qwerty", (string) debugAttrSS_s.Value);
					debugAttrSS_s.Value = "asdfgh";
					Assert.IsTrue(Utils.WaitForCondition(() => (string)debugAttrSS_s.Value == "asdfgh", TestUtils.Timeout));

				    var attr2 = obj2.FindChildByRefName("attr_s_dt/dt1");
					var debugAttrSDT = attr2.GetService<ItemDebugService>();
					Assert.IsTrue(Utils.WaitForCondition(() => debugAttrSDT.Value != null, TestUtils.Timeout));
					var sdtVal = (DateTime)debugAttrSDT.Value;
					// Removes the part below one millisecond, since 10000 ticks make 1 ms. For
					// example, 01:01:01.0004 has a remainder of 4000 ticks and compares equal,
					// while any whole milliseconds would still fail the check.
					Assert.AreEqual(new DateTime(2005, 1, 1, 1, 1, 1), sdtVal-TimeSpan.FromTicks(sdtVal.Ticks%10000));
				}
				finally
				{
					controllerManager.ExecuteCommand("StopController");
				}
			}

			project.Dispose();
		}


		public void Test8041()
		{
			// Starts the panel controller with HMI autostart turned off and expects channel 1 of
			// the Modbus RTU device to read 1.0.
			var project = OpenTestProject(@"_unit\8041");
			var controller = project.RootItem.FindChildByRefName("SystemRoot").Childs[0];
			var session = TestUtils.CreateNewSession(true);
			session.AutostartHMI = false;
			var controllerManager = controller.GetService<ControllerManagerService>();
			controllerManager.StartDriver(project.GetService<ProjectManagerService>().ProjectSession, true, true, session);
			PrintControllerErrors(controllerManager.Configuration);
			try
			{
				Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));
				var chan1 = project.RootItem.FindChildByFullDisplayName("Панели.Панель 1.Modbus RTU.Modbus RTU 1.Канал 1.Значение");

				var debugAttr = chan1.GetService<ItemDebugService>();
				Assert.IsTrue(Utils.WaitForCondition(() => debugAttr.Value != null, TestUtils.Timeout));
				Assert.AreEqual(1.0, debugAttr.Value);
			}
			finally
			{
				controllerManager.ExecuteCommand("StopController");
			}
			project.Dispose();
		}

		/// <summary>
		/// Combines the assembly folder, TestProjects and the given name; for example, "_unit\2705"
		/// becomes &lt;assembly folder&gt;\TestProjects\_unit\2705.
		/// </summary>
		public static ProjectInstance OpenTestProject(string projectName)
		{
			var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			var storeService = TestUtils.GetStoreService();
			storeService.Location = Path.Combine(location + "\\TestProjects", projectName);
			return storeService.OpenProject();
		}

		/// <summary>
		/// Runs one controller on the emulator and requires every IsGood variable it can find to
		/// reach true within TestUtils.Timeout. Any failure is traced and rethrown for the caller
		/// to record.
		/// </summary>
		public static void TestLoadConfig(ItemInstance ctrlInst, EmulatorSession session, StringBuilder errors)
		{
			var controllerManager = ctrlInst.GetService<ControllerManagerService>();
			int e = Environment.TickCount;

			var subTypeName = ctrlInst.GetPropertyValue<string>(CommonProperties.SubTypeName);
			// The driver is started in panel mode for panel HMI projects or whenever the subtype
			// is not "WIN32"; a null subtype therefore also counts as a panel.
			var panel = ctrlInst.ProjectInstance.ProjectType.Is(SelbeLiaTypes.PanelHMIProject) 
			|| subTypeName != "WIN32";			

			controllerManager.StartDriver(controllerManager.ProjectManagerService.ProjectSession, panel, true, session);
			try
			{
				PrintControllerErrors(controllerManager.Configuration);
				Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout),
					"Конфигурация не загружена");
				e = Environment.TickCount;

				// Тестим возможную реализацию с ItemDebugService
				foreach (var task in ctrlInst.ManagementService.GetLinearChilds(true, SchemeTypes.Task).ToArray())
				{
					List<ItemInstance> varsList = new List<ItemInstance>();
					foreach (var tuple in POUConfigCreatorHlp.GetAllControllerObjects(ctrlInst, ExecutePlaces.Embedded))
					{
						var child = tuple.Item1.GetUngrouppedChildElements(SchemeTypes.Attribute)
							.FirstOrDefault(c => c.DisplayName == "IsGood");
						if (child != null)
							varsList.Add(child);
					}

					foreach (var item in POUConfigCreatorHlp.GetTaskPrograms(task, ExecutePlaces.Embedded, false))
					{
						foreach (var pou in item.Programs)
						{
							var pouType = pou.GetService<POUTypeService>();
							// POUs without a POUTypeService are skipped, and a parameter named
							// IsGood wins over a declaration with that name.
							if (pouType == null) continue;
							var instItem = pouType.Parameters.FirstOrDefault(c => c.DisplayName == "IsGood");
							if (instItem == null)
								instItem = pouType.Declarations.FirstOrDefault(c => c.DisplayName == "IsGood");
							if (instItem != null)
							{
								varsList.Add(instItem);
							}
						}
					}

					foreach (var v in varsList)
					{
						// Attaches a debug service to each variable; the loop below depends on
						// GetService returning that service afterwards.
						ItemModeService.AddRTService("ItemDebugService", null, v);
					}

				
					foreach (var v in varsList)
					{
						var sw = DateTime.UtcNow;
						var serv = v.GetService<ItemDebugService>();
						Assert.IsNotNull(serv);
						// Equals with a boxed true only matches a bool value, so an integer 1, for
						// example, would not pass. The value is polled every 50 ms until the
						// timeout.
						while (!Equals(serv.Value,true) && DateTime.UtcNow - sw < TestUtils.Timeout)
						{
							Thread.Sleep(50);
						}

						// The message names the variable and project that never became true.
						if (!Equals(serv.Value, true))
							throw new InvalidOperationException($"Test failed : Var='{v.FullName}' ({ctrlInst.ProjectInstance.Name})");
					}
				}
			}
			catch (Exception x)
			{
				// Traces the failure with the project name, then rethrows so that
				// TestRunAllControllers records it.
				TimedTrace.WriteException(false, x, "!TestProject!=" + ctrlInst.ProjectInstance.Name);
				throw;
			}
			finally
			{
				// The controller is stopped on both success and failure, so the next controller
				// starts from a stopped state.
				controllerManager.ExecuteCommand("StopController");
			}
		}

		/// <summary>
		/// Builds the configuration without running anything. If CreateConfig returns false, every
		/// configuration error plus the project name is traced and thrown as one message.
		/// </summary>
		public static void TestCheckConfig(ItemInstance ctrlInst)
		{
			var controllerManager = ctrlInst.GetService<ControllerManagerService>();
			bool b = controllerManager.ConfigurationService.CreateConfig(null);
			if (!b)
			{
				StringBuilder errors = new StringBuilder();
				foreach (var ie in controllerManager.ConfigurationService.Errors)
				{
					errors.AppendLine(ie.ToString());
				}
				errors.AppendLine("!TestProject!="+ctrlInst.ProjectInstance.Name);
				var message= errors.ToString();
				TimedTrace.WriteTimed(message);
				throw new Exception(message);
			}
		}

		/// <summary>
		/// Writes 1.0 to a Modbus TCP channel input through its debug service, then reads the same
		/// item through a separate driver subscription as LREAL and expects the same value.
		/// </summary>
		public void Test8176()
		{
			var project = OpenTestProject(@"_unit\8176");
			var controller = project.RootItem.FindChildByRefName("SystemRoot").Childs[0];
			var session = TestUtils.CreateNewSession(true);
			session.AutostartHMI = false;
			var controllerManager = controller.GetService<ControllerManagerService>();
			controllerManager.StartDriver(
				project.GetService<ProjectManagerService>().ProjectSession, true, true, session);

			PrintControllerErrors(controllerManager.Configuration);
			try
			{
				Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));
				var chan1 = project.RootItem.FindChildByFullDisplayName("Система.Windows 1.Ethernet.Modbus TCP 1.Тип канала 1.Вход");
				var debugAttr = chan1.GetService<ItemDebugService>();
				debugAttr.WriteValue(1.0d, true);
				Assert.IsTrue(Utils.WaitForCondition(() => Equals(debugAttr.Value, 1.0d), TestUtils.Timeout));
				var def = new SubscribeItemDef(chan1.Id);
				// Set from the receiver callback through the closure in SubscribeValueHandler;
				// WaitForCondition polls it until it is set.
				object value = null;
				controllerManager.Session.SubscribeControlDriver.Subscribe(def, new SubscribeValueHandler(v => value = v), ElementaryType.LREAL);
				Assert.IsTrue(Utils.WaitForCondition(() => value != null, TestUtils.Timeout));
				Assert.AreEqual(1.0, value);
			}
			finally
			{
				controllerManager.ExecuteCommand("StopController");
			}
			project.Dispose();
		}

		public void TestPanel()
		{
			// Expects the Output channel of the panel's Modbus TCP device to read 1 after
			// conversion with Convert.ToInt32.
			var project = OpenTestProject(@"_unit\test_panel");
			var panel = project.RootItem.FindChildByRefName("SystemRoot/RootPanel");
            var arrIn = panel.FindChildByRefName("Modbus TCP Master/Modbus TCP 1/Канал 1/Output");
			
			var controllerManager = panel.GetService<ControllerManagerService>();
			controllerManager.StartDriver(controllerManager.ProjectManagerService.ProjectSession, true, true, TestUtils.CreateNewSession(true));
			PrintControllerErrors(controllerManager.Configuration);
			try
			{
				controllerManager.ReloadConfig();
				Assert.IsTrue(controllerManager.WaitConfigLoaded(TestUtils.Timeout));
				var debugserv = (ItemDebugService)ItemModeService.AddRTService("ItemDebugService", null, arrIn);
				Assert.IsTrue(Utils.WaitForCondition(()=>Convert.ToInt32(debugserv.Value)==1, TestUtils.Timeout));
			}
			finally
			{
				controllerManager.ExecuteCommand("StopController");
			}
			project.Dispose();
		}

        [TestCleanup]
        public void MyTestCleanup() 
        {
        }		

		/// <summary>
		/// Adapts the driver's receiver interface to a delegate: only the value is passed on, and
		/// session, itemDef and blocked are ignored.
		/// </summary>
		private class SubscribeValueHandler : global::SelbeLia.Controllers.RT.Drivers.ISubscribeValueReceiver
		{
			private readonly Action<object> _func;

			public SubscribeValueHandler(Action<object> func)
			{
				_func = func;
			}

			public void OnValueReceived(global::SelbeLia.Controllers.RT.ControllerSession session, SubscribeItemDef itemDef, object value, bool blocked)
			{
				_func(value);
			}

			public string FormattedValue { get; private set; }
		}
    }
}

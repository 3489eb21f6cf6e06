/*
 * Unit tests for scheme programs (FBD, LD and SFC) inside a project. Each test gets a new project,
 * adds an object with a programs item, inserts a scheme program, then adds library function blocks
 * or scheme elements. The tests check parameter order and edit rules, the links between pins,
 * which drag-drop commands are collected, how steps are numbered, clipboard cut and duplicate, and
 * the value type of a copied parameter. The only shared state is _project, which is built before
 * each test and disposed after it, and TestUtils.InitTests runs once before all of them.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.TestBase;
using AlvaVio.Library;

using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using DragEventArgs = AlvaVio.Framework.Core.Services.Item.DragDrop.DragEventArgs;
using SelbeLia.Scheme;

namespace AlvaVio.Framework.Tests
{
	/// <summary>
	/// Every test builds its item tree from _project.RootItem, so the tests rely on
	/// MyTestInitialize running first and leave nothing behind after MyTestCleanup.
	/// </summary>
	[TestClass]
	public class SchemeTests
	{
		/// <summary>
		/// Backing field for TestContext; the MSTest runner assigns it before each test, and
		/// MyTestInitialize reads the test directory and name from it.
		/// </summary>
		private TestContext testContextInstance;

		/// <summary>
		/// Project for the current test only; it is created in MyTestInitialize and disposed and
		/// cleared in MyTestCleanup.
		/// </summary>
		private ProjectInstance _project;

		/// <summary> 
		///Gets or sets the test context which provides 
		///information about and functionality for the current test run.
		///</summary> 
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

		#region Аттрибуты тестов
		//
		// You can use the following additional attributes as you write your tests:
		//
		// Use ClassInitialize to run code before running the first test in the class
		[ClassInitialize()]
		public static void MyClassInitialize(TestContext testContext)
		{
			// Runs once per class, before any project is created by MyTestInitialize.
			TestUtils.InitTests();
		}
		//
		// Use TestInitialize to run code before running each test 
		[TestInitialize()]
		public void MyTestInitialize()
		{
			// The project is named after the running test and placed in its test directory, so
			// every test starts from its own fresh tree.
			_project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
		}		
		//
		// Use TestCleanup to run code after each test has run
		[TestCleanup()]
		public void MyTestCleanup()
		{
			// Disposing releases the project of the finished test; clearing the field means a test
			// that ran without initialization would fail instead of reusing it.
			_project.Dispose();
			_project = null;
		} 
		#endregion

		/// <summary>
		///Тестирование прикладного сервиса BasePOUService
		///</summary>
		[TestMethod]
		public void TestBasePOUService()
		{
		}

        /// <summary>
        ///Тестирование прикладного сервиса POUTypeService
        ///</summary>
        [TestMethod]
        public void TestPOUTypeService()
		{
            // Inserts a new Object under ObjectRoot, then takes its programs item through
            // GetOrCreateProgramsItem; the scheme and the library block below are both inserted
            // under that item.
            ItemInstance objectInst = ProjectManagementTests.GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object));
            // FBD program whose POUTypeService and Scheme child are checked further down.
            ItemInstance schemeInst = objectInst.GetService<ItemsManagementService>().InsertChild(SchemeTypes.ProgramFBD);
            
            //Добавляем функцию из библиотеки
            ItemInstance compItem = objectInst.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Program.FB.ADD"));

            // Parameters of the block type itself, as opposed to the parameters of a usage of it
            // placed in the scheme later.
            ItemInstance compParamsInst = compItem.FindChildByRefName("Parameters");
            // The value is discarded, so this line only runs the ItemPosition getter on the fourth
            // parameter; if it throws, the test fails here.
            _ = compParamsInst.OrderedChilds[3].ManagementService.ItemPosition;

            // The type lists four parameters with no En: index 0 is EnO and index 3 is Q.
            Assert.AreEqual("EnO", compParamsInst.OrderedChilds[0].DisplayName);
            Assert.AreEqual("IN1", compParamsInst.OrderedChilds[1].DisplayName);
            Assert.AreEqual("IN2", compParamsInst.OrderedChilds[2].DisplayName);
            Assert.AreEqual("Q", compParamsInst.OrderedChilds[3].DisplayName);
            
            // Looks the service up by its string key; the next two asserts require that the
            // type-based and generic lookups return this same object.
            POUTypeService pouService = schemeInst.Services["SelbeLia.Program.POUTypeService"] as POUTypeService;
            Assert.IsNotNull(pouService);
            Assert.AreSame(pouService, schemeInst.GetService(typeof(POUTypeService)) as POUTypeService);
            Assert.AreSame(pouService, schemeInst.GetService<POUTypeService>());
            Assert.IsNotNull(pouService.Instance);
            Assert.IsInstanceOfType(pouService.ItemInstance, typeof(ItemInstance));

            // Each config locator must find its child under the service's item when given a null
            // second argument.
            Assert.IsNotNull(pouService.Config.Parameters.FindOne(pouService.ItemInstance, null));
            Assert.IsNotNull(pouService.Config.Declarations.FindOne(pouService.ItemInstance, null));
            Assert.IsNotNull(pouService.Config.Scheme.FindOne(pouService.ItemInstance, null));
            
            //Получение деревьев типа
            var paramTreeIn = pouService.GetParametersChilds(AccessTypes.Input);
            // Parameter trees are requested for input, output and in-out access; only non-null
            // results are checked.
            var paramTreeOut = pouService.GetParametersChilds(AccessTypes.Output);
            var paramTreeInOut = pouService.GetParametersChilds(AccessTypes.InOut);
            Assert.IsNotNull(paramTreeIn);
            Assert.IsNotNull(paramTreeOut);
            Assert.IsNotNull(paramTreeInOut);
            
            
            // Declarations and the Inputs, Outputs and InputOutputs collections only need to be
            // non-null here; their contents are not checked.
            Assert.IsNotNull(pouService.DeclarationInstance.Childs);
            Assert.IsNotNull(pouService.Inputs);
            Assert.IsNotNull(pouService.Outputs);
            Assert.IsNotNull(pouService.InputOutputs);

            Assert.IsNotNull(pouService.DeclarationInstance.Childs);


            //Пробуем добавить FB в программу. 
            ItemInstance exampleInst=schemeInst.FindChildByRefName("Scheme").ManagementService.InsertByCondition(compItem);

            // exampleInst is the usage created when the block type is inserted into the Scheme
            // child through InsertByCondition.
            ItemInstance exampleParam = exampleInst.FindChildByRefName("Parameters");

            // In the usage, index 0 (En) and index 3 (IN2, per the asserts below) cannot be
            // deleted.
            Assert.IsFalse(exampleParam.OrderedChilds[0].ManagementService.CanDelete());
            Assert.IsFalse(exampleParam.OrderedChilds[3].ManagementService.CanDelete());

            // The usage gains an En in front of the type's parameters, so every type index moves
            // up by one. For example, Q is at 3 in the type and at 4 here.
            Assert.AreEqual("En", exampleParam.OrderedChilds[0].GetPropertyValue<string>(CommonProperties.DisplayName));
            Assert.AreEqual("EnO", exampleParam.OrderedChilds[1].DisplayName);
            Assert.AreEqual("IN1", exampleParam.OrderedChilds[2].DisplayName);
            Assert.AreEqual("IN2", exampleParam.OrderedChilds[3].DisplayName);
            Assert.AreEqual("Q", exampleParam.OrderedChilds[4].DisplayName);
        }

        /// <summary>
        /// Checks an R_TRIG usage in FBD, then links two usages of it and cuts them together with
        /// the link.
        /// </summary>
        [TestMethod]
		public void TestPOUFBDInsertFBUsage()
		{
            ItemInstance objectInst = ProjectManagementTests.GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object));
            
            ItemInstance schemeInst = objectInst.GetService<ItemsManagementService>().InsertChild(SchemeTypes.ProgramFBD);

            //Добавляем функцию из библиотеки
            ItemInstance compItem = objectInst.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Program.FB.R_TRIG"));

            ItemInstance compParamsInst = compItem.FindChildByRefName("Parameters");

            // The type has three parameters: EnO, CLK, Q.
            Assert.AreEqual("EnO", compParamsInst.OrderedChilds[0].DisplayName);
            Assert.AreEqual("CLK", compParamsInst.OrderedChilds[1].DisplayName);
            Assert.AreEqual("Q", compParamsInst.OrderedChilds[2].DisplayName);

            // Q may not be reordered against EnO or CLK in the type.
            Assert.IsFalse(compParamsInst.OrderedChilds[2].ManagementService.CanChangeItemOrder(compParamsInst.OrderedChilds[0]));
            Assert.IsFalse(compParamsInst.OrderedChilds[2].ManagementService.CanChangeItemOrder(compParamsInst.OrderedChilds[1]));


            ItemInstance schemeContainerInst = schemeInst.FindChildByRefName("Scheme");
            
            //Добавляем тело FB
            ItemInstance exampleInst=schemeContainerInst.ManagementService.InsertByCondition(compItem);
            // With En in front, the usage has four parameters: En, EnO, CLK, Q.
            ItemInstance exampleParams = exampleInst.FindChildByRefName("Parameters");

            // En (index 0) and Q (index 3) cannot be deleted in the usage.
            Assert.IsFalse(exampleParams.OrderedChilds[0].ManagementService.CanDelete());
            Assert.IsFalse(exampleParams.OrderedChilds[3].ManagementService.CanDelete());

            Assert.AreEqual("En", exampleParams.OrderedChilds[0].GetPropertyValue<string>(CommonProperties.DisplayName));
            Assert.AreEqual("EnO", exampleParams.OrderedChilds[1].GetPropertyValue<string>(CommonProperties.DisplayName));
            Assert.AreEqual("CLK", exampleParams.OrderedChilds[2].GetPropertyValue<string>(CommonProperties.DisplayName));
            Assert.AreEqual("Q", exampleParams.OrderedChilds[3].GetPropertyValue<string>(CommonProperties.DisplayName));

            // CLK (index 2) may not be reordered against En or EnO.
            Assert.IsFalse(exampleParams.OrderedChilds[2].ManagementService.CanChangeItemOrder(exampleParams.OrderedChilds[0]));
            Assert.IsFalse(exampleParams.OrderedChilds[2].ManagementService.CanChangeItemOrder(exampleParams.OrderedChilds[1]));

            //Добавляем второе тело FB
            ItemInstance example2Inst = schemeContainerInst.ManagementService.InsertByCondition(compItem);
            // A second usage from the same block type receives the incoming link.
            ItemInstance example2Params = example2Inst.FindChildByRefName("Parameters");

            // The link service is taken from the second usage's CLK input pin.
            CreateIOLinkService linkService = example2Params.OrderedChilds[2].GetService<CreateIOLinkService>();
            Assert.IsNotNull(linkService);
            // Links the first usage's Q output to the second usage's CLK input.
            linkService.CreateLink(exampleParams.OrderedChilds[3], example2Params.OrderedChilds[2], true, null);
            // Following OutLink backward from CLK and InLink forward from Q must reach the same
            // intermediate item; the assert below checks this.
            ItemInstance inValue = example2Params.OrderedChilds[2].FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            Assert.IsNotNull(inValue);
            ItemInstance outValue = exampleParams.OrderedChilds[3].FollowLink(SchemeLinks.InLink, LinkDirection.Forward).FirstOrDefault();
            Assert.AreEqual(inValue, outValue);
            // Cuts both usages and the intermediate link item in one clipboard command.
            _project.GetService<ClipboardService>().ExecuteCommand("ApplicationCommands.Cut", new[] {exampleInst, inValue, example2Inst});
        }

		/// <summary>
		/// Тестирование сервисов LDElement. [TDD-1251, TDD-1297] 
		/// </summary>
		[TestMethod]
		public void TestLDContactCoilRef()
		{
            // Builds an LD program under a new object in one chain.
            ItemInstance schemeInst = ProjectManagementTests.GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object)).GetService<ItemsManagementService>().InsertChild(SchemeTypes.ProgramLD);

            // Берем ENO
            ItemInstance parameterENO = schemeInst.FindChildByRefName("Parameters").FindChildsByDisplayName("ENO", false).FirstOrDefault();

            // Берем первую сеть
            ItemInstance network = schemeInst.FindChildByRefName("Scheme").OrderedChilds.First();

            #region проверка добавления контактов
            // A contact is inserted into the first network, and the drop target checked is the
            // contact's own, with ENO dragged with the Link effect.
            DropTargetService networkService = network.ManagementService.InsertChild(SchemeTypes.Contact).GetService<DropTargetService>();
            DragEventArgs dragEventArgs = new DragEventArgs { Data = new[] { parameterENO }, Effects = DragDropEffects.Link };

            networkService.OnDragOver(null, dragEventArgs);
            // Dropping ENO on a contact collects no commands.
            Assert.AreEqual(0, dragEventArgs.Commands.Count);

            // The same drag data on a coil is checked next.
            networkService = network.ManagementService.InsertChild(SchemeTypes.Coil).GetService<DropTargetService>();
            dragEventArgs = new DragEventArgs { Data = new[] { parameterENO }, Effects = DragDropEffects.Link };

            networkService.OnDragOver(null, dragEventArgs);
            // A coil accepts ENO with exactly one command.
            Assert.AreEqual(1, dragEventArgs.Commands.Count);
            #endregion
		}

		/// <summary>
		/// Тестирование непересекающих имен в файле объекта(ранее пересакающиеся). Нужно проверить объект с SFC
		/// </summary>
		[TestMethod]
		public void UniqueNameTest()
		{
            // An SFC program is used because its step names must be unique across the object.
            ItemInstance objectInst = ProjectManagementTests.GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object));
            ItemInstance schemeInst = objectInst.GetService<ItemsManagementService>().InsertChild(SchemeTypes.ProgramSFC);

            // The Scheme child holds the flows; the first ordered child is the flow that receives
            // the first two inserted steps.
            ItemInstance exampleInst = schemeInst.FindChildByRefName("Scheme");
            
            ItemInstance childExampleInst = exampleInst.OrderedChilds.First();
            //2-ой шаг
            Assert.AreEqual(childExampleInst.ManagementService.InsertChild(SchemeTypes.Step).DisplayName, "Шаг 1");
            //3-ой шаг
            Assert.AreEqual(childExampleInst.ManagementService.InsertChild(SchemeTypes.Step).DisplayName, "Шаг 2");

            //параллельная цепочка UUID 3
            ItemInstance flowBrancheInst=childExampleInst.ManagementService.InsertChild(SchemeTypes.FlowBranchAND);


            //Берем второй FlowBranch и в его первую FLow бросаем шаг. т.к. null то будет создан автоматически новый шаг у первого FlowBranch(Шаг_3).
            Assert.AreEqual(flowBrancheInst.OrderedChilds.Last().OrderedChilds.First().ManagementService.InsertChild(SchemeTypes.Step).DisplayName, "Шаг 3");

            //Flow UUID 4
            ItemInstance flow2 = exampleInst.ManagementService.InsertChild(SchemeTypes.Flow);//в первом шаге создался второй шаг, второй затем третий,и на следующем этапе должен быть четвертый
            // Step names count across the whole scheme rather than per flow: after steps 1 to 3 in
            // other flows, the first step of a new Flow is "Шаг 4".
            Assert.AreEqual(flow2.ManagementService.InsertChild(SchemeTypes.Step).DisplayName, "Шаг 4");
        }

        /// <summary>
        /// Checks that duplicating an RS usage in an LD network drops the link from its Q1 output.
        /// </summary>
        [TestMethod]
        public void TestDublicateFBUsageOnLD()
        {
            // Создаем пустой объект.
            ItemInstance programItem = ProjectManagementTests.GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object));

            // Добавим язык LD.
            ItemInstance ldProgramItem = programItem.GetService<ItemsManagementService>().InsertChild(SchemeTypes.ProgramLD);
            
            // Берем EnO, Она потом пригодится
            ItemInstance parameterENO = ldProgramItem.FindChildByRefName("Parameters").FindChildByDisplayName("EnO");
            
            // Берем первую сеть схемы
            ItemInstance ldProgramSchemeItem = ldProgramItem.FindChildByRefName("Scheme").OrderedChilds.FirstOrDefault();

            // Берем библиотечный блок RS.
            ItemInstance rsBlockItem = _project.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("MainLibrary").FindChildByRefName("FunctionBlocks").FindChildByRefName(@"Триггеры").FindChildByRefName("RS");
			
			// The drop target here is the network itself, and the drag args carry the RS library
			// block without setting Effects.
			DropTargetService networkService = ldProgramSchemeItem.GetService<DropTargetService>();
			DragEventArgs dragEventArgs = new DragEventArgs { Data = new[] { rsBlockItem } };

			// Проверим что метод OnDragOver собирает комманды для добавления в сеть FBUsage
			networkService.OnDragOver(null, dragEventArgs);
            // Takes the first collected command and runs it through its processor with its command
            // name and parameter; this places the RS usage as the network's first child.
            DropCommand networkSchemeDropCommand = dragEventArgs.Commands.FirstOrDefault();
			networkSchemeDropCommand.Processor.ExecuteCommand(networkSchemeDropCommand.Command.CommandName, networkSchemeDropCommand.Parameter);

            // The RS usage created by the drop command.
            ItemInstance networkSchemeItem = ldProgramSchemeItem.OrderedChilds[0];
            
            // Берем выходной пин этой сети
            ItemInstance q1Param = networkSchemeItem.FindChildByRefName("Parameters").FindChildByDisplayName("Q1");

            // Соединяем с ENO
            CreateIOLinkService linkService = q1Param.GetService<CreateIOLinkService>();
            // The link service is taken from Q1, the output pin of the RS usage.
            Assert.IsNotNull(linkService);
            // Links the program's EnO parameter and Q1, in that argument order.
            linkService.CreateLink(parameterENO, q1Param, true, null);

            // Мы должны получить один конец линка из выхода q1 этой сети.
            ItemInstance inLinkFollow = q1Param.FollowLink(SchemeLinks.InLink, LinkDirection.Forward).FirstOrDefault();
            // Q1 must have an outgoing link item.
            Assert.IsNotNull(inLinkFollow);

            // Мы должны получить один конец линка из ENO
            ItemInstance outLinkFollow = parameterENO.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            // Following OutLink backward from EnO reaches the same link item as following InLink
            // forward from Q1.
            Assert.AreEqual(inLinkFollow, outLinkFollow);

			// Выделяем сеть и дублируем её
			networkSchemeItem.ProjectInstance.GetService<SelectionService>().SetSelectedComponents(new[] { networkSchemeItem });
            // DuplicateItems acts on the selection set just above; the argument 1 is passed as is,
            // and the result is cast to an ItemInstance array.
            var itemCopy = networkSchemeItem.FindService<ClipboardService>(true).ExecuteCommand("DuplicateItems", 1) as ItemInstance[];
			
			// The copy's Q1 has no forward InLink, so duplicating the usage does not carry the
			// link over.
			Assert.IsNull(itemCopy.First().FindChildByRefName("Parameters").FindChildByDisplayName("Q1").FollowLink(SchemeLinks.InLink, LinkDirection.Forward).FirstOrDefault());
        }

        /// <summary>
        /// Checks the value type of the RS Result parameter after it is copied into an FBD
        /// program's parameters.
        /// </summary>
        [TestMethod]
        public void Test6331()
        {
            // A slash-separated ref name resolves the nested FunctionBlocks, Триггеры and RS
            // children in one call, just as the chained calls do in the previous test.
            var library = _project.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("MainLibrary").FindChildByRefName(@"FunctionBlocks/Триггеры/RS");
            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object));
            // Inserts an RS usage into the programs item and takes its Result parameter, also
            // found by path.
            var resultPar = programsItem.ManagementService.InsertByCondition(library).FindChildByRefName(@"Parameters/Result");
            var projectPouSchemeItem =
                programsItem.GetService<ItemsManagementService>()
                    .InsertChild(SchemeTypes.ProgramFBD).FindChildByRefName(@"Parameters");
            // Copies Result into the Parameters child of a new FBD program, passing true, null and
            // null, and reads the copy's NetValueType.
            var currentType = projectPouSchemeItem.ManagementService.InsertCopy(resultPar, true, null, null).GetService<ValueTypeService>().NetValueType;
            // The copied parameter must map to the .NET bool type.
            Assert.AreEqual(typeof(bool), currentType);
        }
	}
}

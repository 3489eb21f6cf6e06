using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using TranslatorST;
using TranslatorST.Parser;
using TestSupport;

namespace SelbeLia.Scheme.Tests
{
    /// <summary>
    /// FBD, LD and SFC programs translated to ST by their compile services, and the ST through
    /// the ST compiler to Lua.
    /// </summary>
    [TestClass]
    public class SchemeToSTTests : SchemeTestBase
    {
        private string _folder;
        private ProjectInstance _project;

        [TestInitialize]
        public void CreateProject()
        {
            _project = CreateProject(out _folder);
        }

        [TestCleanup]
        public void DeleteProject()
        {
            _project.Dispose();
            Directory.Delete(_folder, true);
        }

        private static ItemInstance AddVar(ItemInstance parent, ItemType type, string name, string valueType, AccessTypes access = AccessTypes.Input)
        {
            var v = parent.ManagementService.InsertChild(type, name, name);
            v.GetService<ValueTypeService>().ValueTypeString = valueType;
            v.SetProperty(SchemeProperties.AccessType, access);
            return v;
        }

        /// <summary>
        /// A standard function of the library: an external FBD function with its parameters.
        /// </summary>
        private ItemInstance AddStandardFunction(string name, params string[] parameters)
        {
            var function = _project.RootItem.ManagementService.InsertChild(SchemeTypes.FunctionFBD, name, name);
            function.SetProperty(SchemeProperties.IsExternalProperty, true);
            var parametersNode = function.FindChildByRefName("Parameters");
            foreach (var parameter in parameters)
                AddVar(parametersNode, SchemeTypes.ProgramParam, parameter, "INT", parameter == "Q" ? AccessTypes.Output : AccessTypes.Input);
            return function;
        }

        /// <summary>
        /// A block of the scheme: a usage of function with a pin for each of its parameters.
        /// </summary>
        private ItemInstance AddUsage(ItemInstance program, ItemInstance function, double x)
        {
            var usage = program.FindChildByRefName("Scheme").ManagementService.InsertChild(SchemeTypes.POUUsage, function.DisplayName, null);
            usage.SetProperty("Designer.Layout.X", x);
            _project.ManagementService.AddLink(CommonLinks.Reference, usage, function);
            foreach (var parameter in function.FindChildByRefName("Parameters").OrderedChilds)
                AddVar(usage.FindChildByRefName("Parameters"), TypesManagerItem("SelbeLia.Program.UsageParam"), parameter.DisplayName, "INT",
                    parameter.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType));
            return usage;
        }

        private static ItemType TypesManagerItem(string name)
        {
            return TypesManager.Instance.GetItemType(name);
        }

        private void Connect(ItemInstance program, ItemInstance source, ItemInstance target)
        {
            var connection = program.FindChildByRefName("Connections").ManagementService.InsertChild(SchemeTypes.Connection, null, null);
            _project.ManagementService.AddLink(SchemeLinks.InLink, source, connection);
            _project.ManagementService.AddLink(SchemeLinks.OutLink, connection, target);
        }

        private static ItemInstance Pin(ItemInstance usage, string name)
        {
            return usage.FindChildByRefName("Parameters").FindChildByDisplayName(name);
        }

        /// <summary>
        /// The ST of a program through the ST compiler to Lua, as the controller configuration does.
        /// </summary>
        private static string ToLua(string st)
        {
            lock (BaseParser.ParserSyncObject)
            {
                var settings = STtoLua.LuaSettings.GetTranslationSettings;
                Settings.GetTranslationSettings = settings;
                var parser = new BaseParser(st);
                parser.Parse();
                parser.CheckDeclare();
                Assert.AreEqual(0, parser.ParserErrors.Count, string.Join("; ", parser.ParserErrors.Select(e => e.ErrorMessage)) + "\n" + st);
                return parser.ParserState.Translate(settings.CreateCodeGenerator()).ToString();
            }
        }

        [TestMethod]
        public void FbdAddFeedingMoveTranslatesToSTAndLua()
        {
            var add = AddStandardFunction("ADD", "IN1", "IN2", "Q");
            var move = AddStandardFunction("MOVE", "IN", "Q");
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "Main", "Main");
            var declarations = program.FindChildByRefName("Declarations");
            var a = AddVar(declarations, SchemeTypes.LocalVar, "a", "INT");
            var b = AddVar(declarations, SchemeTypes.LocalVar, "b", "INT");
            var c = AddVar(declarations, SchemeTypes.LocalVar, "c", "INT");
            // Placed right of the ADD but inserted first: the scheme's layout sets the order.
            var moveUsage = AddUsage(program, move, 100);
            var addUsage = AddUsage(program, add, 0);
            Connect(program, a, Pin(addUsage, "IN1"));
            Connect(program, b, Pin(addUsage, "IN2"));
            Connect(program, Pin(addUsage, "Q"), Pin(moveUsage, "IN"));
            Connect(program, Pin(moveUsage, "Q"), c);

            var service = program.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var st = service.STFullText;

            StringAssert.Contains(st, "ADD(IN1 := ");
            StringAssert.Contains(st, "MOVE(IN := ");
            StringAssert.Contains(st, "c := ");
            // Blocks run left to right, so the ADD is called before the MOVE it feeds.
            Assert.IsTrue(st.IndexOf("ADD(") < st.IndexOf("MOVE("));
            var lua = ToLua(st);
            StringAssert.Contains(lua, "Main");
        }
    
        private ItemInstance AddElement(ItemInstance parent, ItemType type, string name)
        {
            return parent.ManagementService.InsertChild(type, name, name);
        }

        [TestMethod]
        public void ThePinLinkOfferedOnADragOverCanExecuteUntilTheLinkExists()
        {
            var add = AddStandardFunction("ADD", "IN1", "IN2", "Q");
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "Main", "Main");
            var output = Pin(AddUsage(program, add, 0), "Q");
            var input = Pin(AddUsage(program, add, 100), "IN1");

            // the output pin dragged over the input pin: the pin's drop target offers its SetLink
            var args = new DragEventArgs { Data = new[] { output }, Item = input };
            input.DropTargetService.OnDragOver(null, args);
            var setLink = args.Commands.First(c => c.Command.CommandName == LinkCommands.IOSetLink);

            Assert.IsTrue(setLink.Processor.CanExecuteCommand(setLink.Command.CommandName, setLink.Parameter));
            ItemCommandsPresenterService.ExecuteCommand(setLink.Processor, setLink.Command.CommandName, setLink.Parameter);
            Assert.AreEqual(1, program.FindChildByRefName("Connections").Childs.Count());
            Assert.IsFalse(setLink.Processor.CanExecuteCommand(setLink.Command.CommandName, setLink.Parameter));
        }

        [TestMethod]
        public void LdContactsDrivingACoilTranslateToSTAndLua()
        {
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramLD, "Rung", "Rung");
            var declarations = program.FindChildByRefName("Declarations");
            var start = AddVar(declarations, SchemeTypes.LocalVar, "start", "BOOL");
            var stop = AddVar(declarations, SchemeTypes.LocalVar, "stop", "BOOL");
            var motor = AddVar(declarations, SchemeTypes.LocalVar, "motor", "BOOL");
            var line = AddElement(program.FindChildByRefName("Scheme"), SchemeTypes.PowerLine, "Line");
            var contact = AddElement(line, SchemeTypes.Contact, "C1");
            _project.ManagementService.AddLink(CommonLinks.Reference, contact, start);
            var negated = AddElement(line, SchemeTypes.Contact, "C2");
            negated.SetProperty(SchemeProperties.ContactTypeProperty, SelbeLia.Scheme.Types.ContactType.Inverse);
            _project.ManagementService.AddLink(CommonLinks.Reference, negated, stop);
            var coil = AddElement(line, SchemeTypes.Coil, "M");
            _project.ManagementService.AddLink(CommonLinks.Reference, coil, motor);

            var service = program.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var st = service.STFullText;

            StringAssert.Contains(st.Replace(" ", ""), "motor:=start&notstop;");
            var lua = ToLua(st);
            StringAssert.Contains(lua, "_motor");
        }

        [TestMethod]
        public void AnLdEdgeBeforeAParallelBranchIsCalledOnce()
        {
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramLD, "Rung", "Rung");
            var declarations = program.FindChildByRefName("Declarations");
            var line = AddElement(program.FindChildByRefName("Scheme"), SchemeTypes.PowerLine, "Line");
            var edge = AddElement(line, SchemeTypes.Contact, "C1");
            edge.SetProperty(SchemeProperties.ContactTypeProperty, SelbeLia.Scheme.Types.ContactType.Rising);
            _project.ManagementService.AddLink(CommonLinks.Reference, edge, AddVar(declarations, SchemeTypes.LocalVar, "start", "BOOL"));
            // start, then (a or b), drives the coil
            var branch = AddElement(line, SchemeTypes.PowerBranch, "B");
            foreach (var name in new[] { "a", "b" })
                _project.ManagementService.AddLink(CommonLinks.Reference, AddElement(AddElement(branch, SchemeTypes.PowerLine, "L" + name), SchemeTypes.Contact, "C" + name),
                    AddVar(declarations, SchemeTypes.LocalVar, name, "BOOL"));
            _project.ManagementService.AddLink(CommonLinks.Reference, AddElement(line, SchemeTypes.Coil, "M"), AddVar(declarations, SchemeTypes.LocalVar, "motor", "BOOL"));

            var service = program.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var st = service.STFullText.Replace(" ", "");

            Assert.AreEqual(1, st.Split(new[] { "(clk:=start)" }, System.StringSplitOptions.None).Length - 1, st);
            StringAssert.Contains(st, "motor:=");
        }

        [TestMethod]
        public void SfcTwoStepsAndATransitionTranslateToSTAndLua()
        {
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramSFC, "Sequence", "Sequence");
            AddVar(program.FindChildByRefName("Declarations"), SchemeTypes.LocalVar, "go", "BOOL");
            var flow = AddElement(program.FindChildByRefName("Scheme"), SchemeTypes.Flow, "Flow");
            var idle = AddElement(flow, SchemeTypes.Start, "Idle");
            var run = AddElement(flow, SchemeTypes.Step, "Run");
            var condition = AddElement(AddElement(run, SchemeTypes.ConditionsAnd, "Conditions"), SchemeTypes.ConditionUsage, "Go");
            condition.SetProperty("Designer.Font.Text", "go");

            var service = program.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var st = service.STFullText;

            StringAssert.Contains(st, "INITIAL_STEP Idle:");
            StringAssert.Contains(st, "STEP Run:");
            StringAssert.Contains(st, "TRANSITION FROM (Idle) TO (Run):");
            // The step's condition is evaluated into the transition's condition variable.
            var transition = st.Substring(st.IndexOf("TRANSITION FROM"));
            StringAssert.Contains(transition, " := go;");
            StringAssert.Contains(transition, "END_TRANSITION");
            var lua = ToLua(st);
            StringAssert.Contains(lua, "FROM_Idle_TO_Run");
        }

        [TestMethod]
        public void AStepAfterTheFirstInAnOrAlternativeIsNotGuardedByEarlierAlternatives()
        {
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramSFC, "Sequence", "Sequence");
            var declarations = program.FindChildByRefName("Declarations");
            var flow = AddElement(program.FindChildByRefName("Scheme"), SchemeTypes.Flow, "Flow");
            AddElement(flow, SchemeTypes.Start, "Idle");
            var or = AddElement(flow, SchemeTypes.FlowBranchOR, "Or");
            // Idle goes on to A when a, else to B when b; B goes on to C when c
            var alternatives = new[] { new[] { "A" }, new[] { "B", "C" } };
            foreach (var steps in alternatives)
            {
                var alternative = AddElement(or, SchemeTypes.Flow, "Flow" + steps[0]);
                foreach (var name in steps)
                {
                    AddVar(declarations, SchemeTypes.LocalVar, name.ToLower(), "BOOL");
                    var step = AddElement(alternative, SchemeTypes.Step, name);
                    AddElement(AddElement(step, SchemeTypes.ConditionsAnd, "Conditions"), SchemeTypes.ConditionUsage, "Go").SetProperty("Designer.Font.Text", name.ToLower());
                }
            }

            var service = program.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var st = service.STFullText;

            var transition = st.Substring(st.IndexOf("TRANSITION FROM (B) TO (C):"));
            transition = transition.Substring(0, transition.IndexOf("END_TRANSITION"));
            StringAssert.Contains(transition, " := c;");
            Assert.IsFalse(transition.Contains("not("), transition);
        }

        [TestMethod]
        public void AStepsActionIsCalledInItsStepAMenuMadeProgramActionIsDeclaredAndBothCompileToLua()
        {
            var program = _project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramSFC, "Sequence", "Sequence");
            var flow = AddElement(program.FindChildByRefName("Scheme"), SchemeTypes.Flow, "Flow");
            AddElement(flow, SchemeTypes.Start, "Idle");
            var run = AddElement(flow, SchemeTypes.Step, "Run");
            // what the step's add-action button (Step.cs) does
            var action = run.FindChildByRefName("Actions").ManagementService.InsertChild(SchemeTypes.ActionUsage);
            // the program's ST action and ST condition, made from its folders' menus (the SFC legends list them)
            Assert.AreEqual(SchemeTypes.ActionTypeST, AddMenu.Add(program.FindChildByRefName("Actions"), "Действие ST").ItemType);
            Assert.AreEqual(SchemeTypes.ConditionTypeST, AddMenu.Add(program.FindChildByRefName("Conditions"), "Условие ST").ItemType);

            var service = program.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var st = service.STFullText;

            StringAssert.Contains(st, "STEP Run:\r\nACTION_" + action.Id + "(N);");
            StringAssert.Contains(st, "Action ACTION_" + action.Id + ":");
            StringAssert.Contains(st, "Action Действие_ST_1:");
            // the action's body and its call in the step reach Lua (a step without conditions is entered at once)
            var lua = ToLua(st);
            StringAssert.Contains(lua, "self.A_ACTION_" + action.Id + "= function ()");
            StringAssert.Contains(lua, "self.A_ACTION_" + action.Id + "();");
        }
    }
}

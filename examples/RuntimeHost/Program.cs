// Example host for the runtime support layer (parts 025, 007, 030, 024), which the native SCADA runtime
// loads. It does the runtime's part with the stand-in under stubs/RuntimeHost: SelbeLiaHlp.InitInstance,
// the five initializers, a project with a small tree (a computer, a function block), the project's
// services (InitServicesHolder) with the archive servers, requests through IServicesHolder.Process, and a
// runtime session in which a runtime cycle ticks the function block's input and the block calculates its output.
// Usage: RuntimeHost [project folder] [run seconds]
using System;
using System.IO;
using System.Threading;
using FB;
using RuntimeHost.StandIn;
using SelbeLia;
using SelbeLia.Archive;
using SelbeLia.Archive.Data;
using SelbeLia.Archive.Data.Adapters;
using SelbeLia.Archive.Events;
using SelbeLia.Common;
using SelbeLia.Cycles;
using SelbeLia.DB;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.RT;
using SelbeLiaLib;

namespace RuntimeHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "RuntimeHostExample");
            var seconds = args.Length > 1 ? double.Parse(args[1]) : 1;
            var application = new HostApplication { Log = Console.Out };

            SelbeLiaHlp.InitInstance(application);
            Console.WriteLine("SelbeLiaHlp.InitInstance: done");
            Initialize("SelbeLiaCommonInitializer", SelbeLiaCommonInitializer.Initialize);
            Initialize("SelbeLiaCommon35Initializer", SelbeLiaCommon35Initializer.Initialize);
            Initialize("FBInitializer", FBInitializer.Initialize);
            Initialize("SelbeLiaDBInitializer", SelbeLiaDBInitializer.Initialize);
            Initialize("SelbeLiaArchiveInitializer", SelbeLiaArchiveInitializer.Initialize);

            var project = application.OpenProject("Пример", folder);
            project.AddComputer("Компьютер1");
            var doubler = new DoublerFB();
            project.ObjTree.Root.AddObject("Удвоитель", doubler);
            Console.WriteLine($"project {project.Name} in {project.Path}: {project.Computers[0].FullName}, {doubler}");

            var holder = (IServicesHolder)project.ProjectHlp;
            holder.InitServicesHolder(project);
            Console.WriteLine("InitServicesHolder: done");
            // the runtime finds the archive servers among the project's services by type name
            foreach (var service in new[] { typeof(DataServer), typeof(EventServer), typeof(ComDataServerService) })
                Console.WriteLine($"project service {service.FullName}: {holder.GetService(service.AssemblyQualifiedName)?.GetType().Name ?? "missing"}");
            Request(holder, "SelbeLia.Services.StartupInfoService, SelbeLia.Common", "");
            Request(holder, "SelbeLia.Config.ProgramFeatures, SelbeLia.Common", "ProgramMode");
            Request(holder, "SelbeLia.Config.ProgramFeatures, SelbeLia.Common", "IsProVersion");

            // A runtime cycle of the project ticks the block's input: 1, 2, 3 ...
            SelbeLiaHlp.Instance.PrepareRuntime += (sender, p, state) =>
            {
                if (state == EPrepareRuntimeState.prsInitRuntime)
                    RTManager.Instance.RTCycles.AddNewCycle(TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(10), "Счетчик", "Example.Counter", new CounterWorker(doubler.Input));
            };
            try
            {
                SelbeLiaHlp.Instance.ToRuntime(string.Empty, string.Empty);
            }
            catch (Exception e)
            {
                Console.WriteLine("ToRuntime: " + e.GetType().Name + ": " + e.Message);
                return 1;
            }
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            Console.WriteLine($"in runtime: {doubler.Input.Name} = {doubler.Input.GetValue()}, {doubler.Output.Name} = {doubler.Output.GetValue()}, calculations: {project.Cycle.Calculations}");
            SelbeLiaHlp.Instance.ToDesign();
            Console.WriteLine("errors reported: " + project.ErrorTracer.Errors.Count);
            return 0;
        }

        private static void Initialize(string name, Action initialize)
        {
            try
            {
                initialize();
                Console.WriteLine(name + ".Initialize: done");
            }
            catch (Exception e)
            {
                Console.WriteLine(name + ".Initialize: " + e.GetType().Name + ": " + e.Message);
            }
        }

        private static void Request(IServicesHolder holder, string service, string request)
        {
            Console.WriteLine($"Process({service}, \"{request}\") = {holder.Process(service, request)}");
        }
    }

    /// <summary>The example's function block: its output is twice its input.</summary>
    public class DoublerFB : DynamicFBBase
    {
        public PinDef Input { get; private set; }
        public PinDef Output { get; private set; }

        protected override void CreatePinMap(bool newObject)
        {
            Input = Root.AddPin(0, "Вход", PinType.Pin, typeof(double), 0.0);
            Output = Root.AddPin(1, "Выход", PinType.Pout, typeof(double), 0.0);
        }

        protected override void UpdateData()
        {
            Output.SetValue(new PinValue(Convert.ToDouble(Input.GetValue()) * 2, PinQuality.Good, DateTime.UtcNow));
        }
    }

    /// <summary>Counts up on the pin it is given, one step each time its cycle ticks.</summary>
    public class CounterWorker : IWorker
    {
        private readonly PinDef _pin;
        private double _count;

        public CounterWorker(PinDef pin)
        {
            _pin = pin;
        }

        public bool Update()
        {
            _pin.SetValue(new PinValue(++_count, PinQuality.Good, DateTime.UtcNow));
            return true;
        }
    }
}

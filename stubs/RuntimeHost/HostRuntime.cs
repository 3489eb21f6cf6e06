// Stand-in for the native runtime's switch of a project into runtime and back (what IApplication's
// StartRuntime and StopRuntime do in the native program): it creates the runtime manager by CLSID and
// runs it Init -> OnPrepareRuntime (each state) -> Start, and Stop -> OnRollbackRuntime (each state) ->
// Done, telling SelbeLiaHlp each state; between prsBeforePrepareFB and prsAfterPrepareFB it registers
// the function blocks of the object tree in the project's calculation cycle and puts them into runtime
// mode. A start that fails is rolled back. The native runtime ticks that cycle on its own thread; here a runtime cycle of the support layer
// (RTCycles) ticks it through CycleHlp.
using System;
using System.Linq;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public static class HostRuntime
    {
        public static void Start(HostProject project)
        {
            var application = project.Application;
            var rtManager = (IRTManager)project.NewRTManager();
            application.UserMode = EUserMode.umPrepareRuntime;
            try
            {
                rtManager.Init(project);
                foreach (var state in Enum.GetValues(typeof(EPrepareRuntimeState)).Cast<EPrepareRuntimeState>().OrderBy(s => s))
                {
                    application.Log.WriteLine("prepare runtime: " + state);
                    SelbeLiaHlp.Instance.OnPrepareRuntime(project, state);
                    if (state == EPrepareRuntimeState.prsBeforePrepareFB)
                        PrepareFBs(project, (RTManager)rtManager);
                }
            }
            catch (Exception e)
            {
                // A failed start is rolled back, as the runtime does, and reported to the caller.
                application.Log.WriteLine("runtime start failed: " + e.Message);
                try
                {
                    Stop(project);
                }
                catch (Exception rollbackError)
                {
                    application.Log.WriteLine("runtime rollback failed: " + rollbackError.Message);
                }
                throw;
            }
            application.UserMode = EUserMode.umRuntime;
            rtManager.Start();
            application.Log.WriteLine("runtime started");
        }

        public static void Stop(HostProject project)
        {
            var application = project.Application;
            var rtManager = (IRTManager)project.RTManager;
            rtManager.Stop();
            application.UserMode = EUserMode.umRollbackRuntime;
            foreach (var state in Enum.GetValues(typeof(ERollbackRuntimeState)).Cast<ERollbackRuntimeState>().OrderBy(s => s))
            {
                application.Log.WriteLine("rollback runtime: " + state);
                SelbeLiaHlp.Instance.OnRollbackRuntime(project, state);
                if (state == ERollbackRuntimeState.rrsAfterStopThreads)
                {
                    foreach (var item in project.ObjTree.Root.Descendants().Where(i => i.Object is IRTObject))
                        ((IRTObject)item.Object).put_DesignMode(1);
                }
            }
            rtManager.Done();
            application.UserMode = EUserMode.umDesign;
            application.Log.WriteLine("runtime stopped");
        }

        private static void PrepareFBs(HostProject project, RTManager rtManager)
        {
            var cycle = project.Cycle;
            foreach (var item in project.ObjTree.Root.Descendants().Where(i => i.Object != null))
            {
                cycle.Register(item.Object, item.FullName);
                (item.Object as IRTObject)?.put_DesignMode(0);
            }
            rtManager.RTCycles.AddNewCycle(TimeSpan.FromMilliseconds(cycle.Period), TimeSpan.FromMilliseconds(1), cycle.Name, "Host." + cycle.Name, new CycleHlp(cycle));
        }
    }
}

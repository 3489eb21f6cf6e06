// Stand-in for the native SCADA runtime's application object (SelbeLiaLib.IApplication), which the
// runtime hands to SelbeLiaHlp.InitInstance. It holds the opened projects and the user mode; it has no
// main window, no message loop and no licence: the program mode it reports is the unregistered one.
using System;
using System.Collections.Generic;
using System.IO;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public partial class HostApplication : IApplication
    {
        private readonly List<HostProject> _projects = new List<HostProject>();

        /// <summary>Where the host writes what it is told (long operations, reported errors).</summary>
        public TextWriter Log { get; set; } = TextWriter.Null;

        public HostProject CurrentProject { get; private set; }

        /// <summary>The runtime switches this as it prepares, runs and rolls back a project.</summary>
        public EUserMode UserMode { get; set; } = EUserMode.umDesign;

        /// <summary>
        /// Opens an empty project in the given folder and makes it current; the caller builds its tree
        /// (HostProject.SysTree / ObjTree) as the runtime does when it loads a project file.
        /// </summary>
        public HostProject OpenProject(string name, string folder)
        {
            var project = new HostProject(this, name, folder);
            _projects.Add(project);
            CurrentProject = project;
            return project;
        }

        object IApplication.CurrentProject => CurrentProject;

        EUserMode IApplication.UserMode => UserMode;

        // No licence here (the runtime asks the vvtimer library, which is absent): unregistered.
        void IApplication.get_ProgramMode(out EProgramMode pMode, out int pnFlags)
        {
            pMode = EProgramMode.ProgramMode_Unregistered;
            pnFlags = 0;
        }

        IntPtr IApplication.MainWindowHandle => IntPtr.Zero;

        void IApplication.MakeLongOperation(string bstrName, uint dwTotalTicks, int bStop)
        {
            Log.WriteLine(bStop != 0 ? "long operation ends" : $"long operation: {bstrName} ({dwTotalTicks} ticks)");
        }

        void IApplication.LongOperationTick(int nTicks) => Log.WriteLine($"long operation: +{nTicks}");

        void IApplication.LongOperationInfo(string bstrInfo) => Log.WriteLine("long operation: " + bstrInfo);

        void IApplication.LongOperationInfoTick(string bstrInfo, int nTicks) => Log.WriteLine($"long operation: {bstrInfo} +{nTicks}");

        // No message loop to pump here.
        void IApplication.DispatchMessages(uint dwTimeout) { }

        void IApplication.DispatchDDEMessages() { }

        object IApplication.Projects => throw StandIn.NotCalled();
        EStartupType IApplication.StartupType => throw StandIn.NotCalled();
        bool IApplication.IsRuntimeByShortcut => throw StandIn.NotCalled();
        int IApplication.StartedProcessId => throw StandIn.NotCalled();
        bool IApplication.IsForcedToCloseDocs { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        void IApplication.ExitScada() => throw StandIn.NotCalled();
        object IApplication.CreateProject(EProjectLocation location, string bstrName, string bstrServer, string bstrUser, string bstrPassword) => throw StandIn.NotCalled();
        object IApplication.CreateProjectTemp(EProjectLocation location, string bstrName, string bstrServer, string bstrUser, string bstrPassword) => throw StandIn.NotCalled();
        object IApplication.OpenProject(EProjectLocation location, string bstrName, string bstrServer, bool bToRuntime, string bstrUser, string bstrPassword, bool bReadOnly) => throw StandIn.NotCalled();
        object IApplication.OpenProjectTemp(EProjectLocation location, string bstrName, string bstrServer, bool bToRuntime, string bstrUser, string bstrPassword, bool bReadOnly) => throw StandIn.NotCalled();
        void IApplication.CloseProject(string bstrName) => throw StandIn.NotCalled();
        void IApplication.CloseProjectTemp(string bstrName) => throw StandIn.NotCalled();
    }
}

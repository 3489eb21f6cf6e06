using System;
using System.Collections.Generic;
using System.IO;
using FB;
using RuntimeHost.StandIn;
using SelbeLia;
using SelbeLia.Common;
using SelbeLia.DB;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace RuntimeHost.Tests
{
    /// <summary>
    /// The native runtime's start, done once for the test run as the runtime does it once per process:
    /// SelbeLiaHlp.InitInstance with the runtime's application object, then each assembly's initializer.
    /// </summary>
    internal static class Host
    {
        private static readonly string ProjectsFolder = Path.Combine(Path.GetTempPath(), "RuntimeHost.Tests");
        private static HostApplication _application;

        public static readonly Dictionary<string, Exception> InitializerErrors = new Dictionary<string, Exception>();

        public static HostApplication Application
        {
            get
            {
                if (_application == null)
                {
                    // The projects of the previous run go.
                    if (Directory.Exists(ProjectsFolder))
                        Directory.Delete(ProjectsFolder, true);
                    _application = new HostApplication { Log = Console.Out };
                    SelbeLiaHlp.InitInstance(_application);
                    Initialize("SelbeLiaCommonInitializer", SelbeLiaCommonInitializer.Initialize);
                    Initialize("SelbeLiaCommon35Initializer", SelbeLiaCommon35Initializer.Initialize);
                    Initialize("FBInitializer", FBInitializer.Initialize);
                    Initialize("SelbeLiaDBInitializer", SelbeLiaDBInitializer.Initialize);
                }
                return _application;
            }
        }

        private static void Initialize(string name, Action initialize)
        {
            try
            {
                initialize();
            }
            catch (Exception e)
            {
                InitializerErrors[name] = e;
            }
        }

        /// <summary>Opens a project with one computer in a new folder and hands its services to the helper.</summary>
        public static HostProject OpenProject(string name)
        {
            var folder = Path.Combine(ProjectsFolder, name + "_" + Guid.NewGuid().ToString("N"));
            var project = Application.OpenProject(name, folder);
            project.AddComputer("Компьютер1");
            return project;
        }

        public static IServicesHolder HoldServices(HostProject project)
        {
            var holder = (IServicesHolder)project.ProjectHlp;
            holder.InitServicesHolder(project);
            return holder;
        }
    }
}

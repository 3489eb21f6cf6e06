// Stand-in for the native SCADA runtime's application object (continued): switching the current project
// into runtime and back (SelbeLiaHlp.ToRuntime / ToDesign call these). The stand-in has no operators: the
// user and password are not checked.
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public partial class HostApplication
    {
        void IApplication.StartRuntime(bool bShowDialog, string bstrUser, string bstrPassword) => HostRuntime.Start(CurrentProject);

        void IApplication.StopRuntime() => HostRuntime.Stop(CurrentProject);

        void IApplication.StopRuntimeEx(EApplicationOpFlags flags, string bstrReason)
        {
            Log.WriteLine("stop runtime: " + bstrReason);
            HostRuntime.Stop(CurrentProject);
        }
    }
}

// Stand-in for the native SCADA runtime (the COM host that loads the runtime support layer; not in the
// tree). Members of the host's interfaces that the runtime support code does not call on the host's
// start and run paths have no stand-in behaviour: they throw, naming the member.
using System;
using System.Runtime.CompilerServices;

namespace RuntimeHost.StandIn
{
    internal static class StandIn
    {
        public static NotSupportedException NotCalled([CallerMemberName] string member = null)
        {
            return new NotSupportedException("The runtime host stand-in does not provide " + member);
        }
    }
}

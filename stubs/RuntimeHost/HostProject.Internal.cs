// Stand-in for the native runtime's project (continued): the runtime's internal project interface, of
// which IProjectHlp takes the items by ID.
using System.Linq;
using SelbeLia.Interfaces;

namespace RuntimeHost.StandIn
{
    public partial class HostProject : IProjectInternal
    {
        void IProjectInternal.ItemsById(uint dwCount, int[] pIds, out object[] ppItems)
        {
            ppItems = pIds.Take((int)dwCount).Select(id => (object)FindItem(id)).ToArray();
        }

        void IProjectInternal.GetDocuments(object pUnkObject, uint dwFlags, out uint pdwCount, out MS_DOC_INFO[] ppDocs) => throw StandIn.NotCalled();
        void IProjectInternal.GetDocumentInfo(SelbeLiaLib.ITreeItem pUnkObject, string bstrDocKey, int bSysInfo, out object ppInfo) => throw StandIn.NotCalled();
    }
}

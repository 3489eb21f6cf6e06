/*
 * Gives COM callers the archive source of a tree pin: GetArchiveItemSource wraps the pin in a
 * helper and returns the tree object of its archive handle's host item.
 */
using System.Runtime.InteropServices;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Archive.Data.Adapters
{
    [Guid("61FA7542-939B-4259-A556-B5550AEEDCD6")]
    [ComVisible(true)]
    public class ComDataServerService : IDataServerService
    {
        private readonly DataServer _server;
        #region IDataServerService

        public ComDataServerService(DataServer server)
        {
            _server = server;
        }

        public object GetArchiveItemSource(object pItem) //pItem - ITreePin
        {
            ITreePinHlp hlp = ITreePinHlp.CreateTreePinHlp((ITreePin)pItem);
            return hlp.ArchiveHandle.HostItem.TreeObject;
        }
        
        #endregion
    }
}

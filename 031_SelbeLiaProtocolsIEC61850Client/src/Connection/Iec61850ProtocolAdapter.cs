/*
 * Browses an IED by starting an MMS worker on a background task, which then polls a volatile flag
 * every 100 ms. The flag is cleared once the worker's callback, ReturnIedTree, stores the IED's
 * child nodes. The caller blocks on Wait, stops the worker and returns the stored list. There is
 * no timeout: GetServerSpace returns only after the callback has run.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IEDExplorer;

#endregion

namespace SelbeLia.Protocols.IEC61850.Client.Connection
{
    public class Iec61850ProtocolAdapter
    {

        #region ==== Implement ====

        private volatile bool _isWait;

        private List<NodeBase> _node;

        #endregion

        #region ==== Methods ====

        public IEnumerable<NodeBase> GetServerSpace(IsoConnectionParameters connectionParameters)
        {
            _isWait = true;

            var scsm = new Scsm_MMS_Worker(new Env());
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                scsm.Start(connectionParameters, ReturnIedTree, System.String.Empty); 
                while (_isWait)
                {
                    Thread.Sleep(100);
                }
            }).Wait();
            scsm.Stop();
           
            return _node;
        }

        private object ReturnIedTree(object param)
        {
            var node = ((Iec61850State)param).DataModel.ied;
            var nodeList = node.GetChildNodes().ToList();

            _node = nodeList;

            _isWait = false;

            return nodeList;
        }

        #endregion

        public void Initialize()
        {
            
        }
    }
}

/*
 * Wraps an Iec61850ProtocolAdapter that is created in the constructor. Open calls the adapter's
 * Initialize, which is empty, and GetServerSpace passes the ISO parameters through and returns the
 * IED's top-level nodes. The credentials are only stored, and nothing shown here reads them while
 * browsing.
 */
#region Using Directives

using System.Collections.Generic;
using SelbeLia.Protocols.IEC61850.Client.Connection.Autentication;
using IEDExplorer;

#endregion

namespace SelbeLia.Protocols.IEC61850.Client.Connection
{
    public class Iec61850Connection
    {
        #region ==== Fields ====

        private readonly Iec61850ProtocolAdapter _adapter;

        #endregion

        #region ====  Constructors ====

        public Iec61850Connection()
        {
            _adapter = new Iec61850ProtocolAdapter();
        }

        #endregion

        #region ==== Properties ====


        public Iec61850AutenticationCredentials AutenticationCredentials { get; set; }

        #endregion

        #region ==== Methods ====

        public void Open()
        {
            _adapter.Initialize();
        }

        public IEnumerable<NodeBase> GetServerSpace(IsoConnectionParameters isoPar)
        {
            return _adapter.GetServerSpace(isoPar);
        }

        public void SetAutenticationCredentials(Iec61850AutenticationCredentials credentials)
        {
            AutenticationCredentials = credentials;
        }

        #endregion
    }
}

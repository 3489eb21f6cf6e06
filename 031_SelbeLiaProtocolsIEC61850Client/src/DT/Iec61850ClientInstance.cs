/*
 * Holds the client's connection table, editor view model and credentials. UpdateConnections
 * rebuilds the credentials from the view model's EndPoint, or from the default endpoint when no
 * view model is set. It then replaces the dictionary with a single lazy connection under the
 * "DtConnection" key. That connection is built only when Value is first read.
 */
#region Using Directives

using System.Collections.Generic;
using SelbeLia.Protocols.IEC61850.Client.Connection;
using SelbeLia.Protocols.IEC61850.Client.Connection.Autentication;
using SelbeLia.Protocols.IEC61850.Client.DT.Settings;
using SelbeLia.Protocols.IEC61850.Client.DT.ViewModels;

#endregion

namespace SelbeLia.Protocols.IEC61850.Client.DT
{
    public class Iec61850ClientInstance
    {

        #region ==== Fields ====

        private Dictionary<string, System.Lazy<Iec61850Connection>> _iec61850Connections;

        private Iec61850EditorControlViewModel _iec61850ClientControlSettings;

        private Iec61850AutenticationCredentials _autenticationCredentials;

        #endregion

        #region ==== Properties ====

        public Dictionary<string, System.Lazy<Iec61850Connection>> Iec61850Connection
        {
            get { return _iec61850Connections; }
            set { _iec61850Connections = value; }
        }

        public Iec61850EditorControlViewModel Iec61850ClientControlSettings
        {
            get { return _iec61850ClientControlSettings; }
            set { _iec61850ClientControlSettings = value; }
        }

        public Iec61850AutenticationCredentials AutenticationCredentials  
        {
            get { return _autenticationCredentials; }
            set { _autenticationCredentials = value; }
        }

        #endregion

        #region ==== Methods ====

        public void UpdateConnections()
        {
            string[] list = { "DtConnection" };
            AutenticationCredentials = new Iec61850AutenticationCredentials
            {
                EndPoint = Iec61850ClientControlSettings == null
                    ? Iec61850Constants.DefaultEndPoint 
                    : Iec61850ClientControlSettings.EndPoint
            };

            // Each call replaces the whole dictionary, so lazy connections from an earlier call
            // are no longer reachable through this property.
            Iec61850Connection = new Dictionary<string, System.Lazy<Iec61850Connection>>();

            foreach (string item in list)
            {
                // The lambda reads the AutenticationCredentials property when Value is first
                // accessed, not when the Lazy is created. If the property is replaced before first
                // use, the connection receives the newer object.
                System.Lazy<Iec61850Connection> connection = new System.Lazy<Iec61850Connection>(() => 
                {
                    var connect = new Iec61850Connection(); 
                    connect.SetAutenticationCredentials(AutenticationCredentials);
                    return connect;
                });
                Iec61850Connection.Add(item, connection);
            }
        }

        #endregion
    }
}

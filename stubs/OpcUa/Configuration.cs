// Stand-in for the OPC UA SDK's Opc.Ua.Configuration (the SDK is not served by NuGet here): the
// application instance whose configuration a client loads before it connects.
using System;

namespace Opc.Ua.Configuration
{
    public class ApplicationInstance
    {
        public string ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string ConfigSectionName { get; set; }
        public ApplicationConfiguration ApplicationConfiguration { get; private set; }

        /// <summary>The configuration of the application; the stand-in has no configuration section
        /// to read, so it gives the default transport quotas under the application's name.</summary>
        public ApplicationConfiguration LoadApplicationConfiguration(bool silent)
        {
            ApplicationConfiguration = new ApplicationConfiguration
            {
                ApplicationName = ApplicationName,
                ApplicationType = ApplicationType
            };
            return ApplicationConfiguration;
        }

        /// <summary>The stand-in keeps no certificate store: the check passes once a configuration is loaded.</summary>
        public bool CheckApplicationInstanceCertificate(bool silent, ushort minimumKeySize)
        {
            if (ApplicationConfiguration == null)
                throw new InvalidOperationException("No application configuration is loaded.");
            return true;
        }
    }
}

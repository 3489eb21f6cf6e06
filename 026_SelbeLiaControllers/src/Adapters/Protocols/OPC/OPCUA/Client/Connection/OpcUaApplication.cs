/*
 * Builds the OPC UA client application from the "Opc.Ua.ProjectEditorClient" configuration section
 * and checks its instance certificate. It then exposes the loaded configuration for connections to
 * share. Any exception during setup is traced and not rethrown, so both properties can stay null.
 */
using System;
using Opc.Ua.Configuration;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection
{
    public class OpcUaApplication
    {
        public OpcUaApplication(string applicationName)
        {
            try
            {
                // The temporary file path is set before the configuration loads and is deleted
                // after the certificate check.
                Opc.Ua.CertificateFactory.TempPathForScada = ApplicationHlp.GetASCIITempFileName();
                // This changes the working directory for the whole process. Relative paths used
                // while loading then resolve against the adapter assembly's folder.
                System.Environment.CurrentDirectory = PathUtils.GetAssemblyDirectory(typeof(OpcUaProtocolAdapter));

                ApplicationInstance = new ApplicationInstance
                {
                    ApplicationName = applicationName,
                    ApplicationType = Opc.Ua.ApplicationType.Client,
                    ConfigSectionName = "Opc.Ua.ProjectEditorClient",


                };

                ApplicationInstance.LoadApplicationConfiguration(true /*silent*/);

                ApplicationInstance.CheckApplicationInstanceCertificate(false /*silent*/, 0);
                ApplicationConfiguration = ApplicationInstance.ApplicationConfiguration;

                if (System.IO.File.Exists(Opc.Ua.CertificateFactory.TempPathForScada))
                {
                    System.IO.File.Delete(Opc.Ua.CertificateFactory.TempPathForScada);
                }
            }
            catch (Exception e)
            {
                // Swallowing the exception lets construction succeed even when loading fails.
                TimedTrace.WriteException(e);
            }
        }

        public Opc.Ua.ApplicationConfiguration ApplicationConfiguration { get; set; }

        public Opc.Ua.Configuration.ApplicationInstance ApplicationInstance { get; set; }

    }

}

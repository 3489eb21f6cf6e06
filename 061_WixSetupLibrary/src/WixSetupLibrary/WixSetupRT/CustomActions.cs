/*
 * Two elevated managed custom actions that BuildSetup schedules: one after InstallFiles on every
 * run, and one before RemoveFiles when the product is being removed. Each passes INSTALLDIR and
 * the RT edition to MonitorHlp, and HandleErrors turns an exception into a failed result.
 */
using WixSharp;
using Microsoft.Deployment.WindowsInstaller;
using WixSetupLibrary.WixCommon;

namespace WixSetupLibrary.WixSetupRT
{
    public class CustomActions
    {

        [CustomAction]
        public static ActionResult OnInstallRT(Session session)
        {
            return session.HandleErrors(() =>
              {
                  MonitorHlp.OnInstall(session.Property("INSTALLDIR"), WixHlpCommon.SCADAVersion.RT);
              });
        }

        [CustomAction]
        public static ActionResult OnUninstallRT(Session session)
        {
            return session.HandleErrors(() =>
              {
                  MonitorHlp.OnUnInstall(session.Property("INSTALLDIR"), WixHlpCommon.SCADAVersion.RT);
              });
        }
    }
}

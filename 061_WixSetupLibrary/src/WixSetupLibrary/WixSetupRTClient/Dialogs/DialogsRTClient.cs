using WixSetupLibrary.WixSetup.Dialogs;


namespace WixSetupLibrary.WixSetupRTClient.Dialogs
{
    // Диалоги установщика клиента RT.
    public class WelcomeDialogRTClient : WelcomeDialog { }

    public class LicenceDialogRTClient : LicenceDialog { }

    public class InstallDirDialogRTClient : InstallDirDialog { }

    public class ProgressDialogRTClient : ProgressDialog { }

    public class ExitDialogRTClient : ExitDialog { }
}

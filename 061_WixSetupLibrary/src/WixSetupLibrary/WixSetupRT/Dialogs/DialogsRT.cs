using WixSetupLibrary.WixSetup.Dialogs;


namespace WixSetupLibrary.WixSetupRT.Dialogs
{
    // Диалоги установщика RT. Имя первого диалога содержит "RT": по нему InstallFilesName
    // выбирает пакеты, нужные RT.
    public class WelcomeDialogRT : WelcomeDialog { }

    public class LicenceDialogRT : LicenceDialog { }

    public class InstallDirDialogRT : InstallDirDialog { }

    public class ProgressDialogRT : ProgressDialog { }

    public class ExitDialogRT : ExitDialog { }

    public class ModifyDialogRT : ModifyDialog { }
}

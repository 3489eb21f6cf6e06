using WixSetupLibrary.WixCommon;

namespace WixSetupLibrary.WixSetup.Dialogs
{
    // Диалоги установщика после приветствия: заголовок окна на выбранном языке, кнопки
    // переходов даёт оболочка установщика.
    public class LicenceDialog : CommonFormClass
    {
        protected override void Rus() { Text = WixRes.FormInstallText_Rus; }
        protected override void En() { Text = WixRes.FormInstallText_En; }
    }

    public class InstallDirDialog : CommonFormClass
    {
        protected override void Rus() { Text = WixRes.FormInstallText_Rus; }
        protected override void En() { Text = WixRes.FormInstallText_En; }
    }

    public class ProgressDialog : CommonFormClass
    {
        protected override void Rus() { Text = WixRes.FormInstallText_Rus; }
        protected override void En() { Text = WixRes.FormInstallText_En; }
    }

    public class ExitDialog : CommonFormClass
    {
        protected override void Rus() { Text = WixRes.ExitDlgFinish_Rus; }
        protected override void En() { Text = WixRes.ExitDlgFinish_En; }
    }

    public class ModifyDialog : CommonFormClass
    {
        protected override void Rus() { Text = WixRes.FormInstallText_Rus; }
        protected override void En() { Text = WixRes.FormInstallText_En; }
    }
}

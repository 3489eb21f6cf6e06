using WixSharp.UI.Forms;

namespace WixSetupLibrary.WixCommon
{
    /// <summary>
    /// Base of the installer dialogs: Translate fills the dialog's texts in the chosen language
    /// through the dialog's Rus or En.
    /// </summary>
    public abstract class CommonFormClass : ManagedForm
    {
        protected abstract void Rus();

        protected abstract void En();

        protected void Translate(InstallLanguage.Language language)
        {
            switch (language)
            {
                case InstallLanguage.Language.Russian:
                    Rus();
                    break;
                case InstallLanguage.Language.English:
                    En();
                    break;
            }
        }
    }
}

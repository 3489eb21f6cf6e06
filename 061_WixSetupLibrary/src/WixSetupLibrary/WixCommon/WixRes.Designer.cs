namespace WixSetupLibrary.WixCommon {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и.т.д.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и заново запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class WixRes {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WixRes() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WixSetupLibrary.WixCommon.WixRes", typeof(WixRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static System.Drawing.Bitmap B1 {
            get {
                object obj = ResourceManager.GetObject("B1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap bad_install_img {
            get {
                object obj = ResourceManager.GetObject("bad_install_img", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static string ButtonBack_En {
            get {
                return ResourceManager.GetString("ButtonBack_En", resourceCulture);
            }
        }
        internal static string ButtonBack_Rus {
            get {
                return ResourceManager.GetString("ButtonBack_Rus", resourceCulture);
            }
        }
        internal static string ButtonCancel_En {
            get {
                return ResourceManager.GetString("ButtonCancel_En", resourceCulture);
            }
        }
        internal static string ButtonCancel_Rus {
            get {
                return ResourceManager.GetString("ButtonCancel_Rus", resourceCulture);
            }
        }
        internal static string ButtonClose_En {
            get {
                return ResourceManager.GetString("ButtonClose_En", resourceCulture);
            }
        }
        internal static string ButtonClose_Ru {
            get {
                return ResourceManager.GetString("ButtonClose_Ru", resourceCulture);
            }
        }
        internal static string ButtonNext_En {
            get {
                return ResourceManager.GetString("ButtonNext_En", resourceCulture);
            }
        }
        internal static string ButtonNext_Rus {
            get {
                return ResourceManager.GetString("ButtonNext_Rus", resourceCulture);
            }
        }
        internal static System.Drawing.Bitmap D1 {
            get {
                object obj = ResourceManager.GetObject("D1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static string ExitDlgFinish_En {
            get {
                return ResourceManager.GetString("ExitDlgFinish_En", resourceCulture);
            }
        }
        internal static string ExitDlgFinish_Rus {
            get {
                return ResourceManager.GetString("ExitDlgFinish_Rus", resourceCulture);
            }
        }
        internal static string ExitDlgRunAfter_En {
            get {
                return ResourceManager.GetString("ExitDlgRunAfter_En", resourceCulture);
            }
        }
        internal static string ExitDlgRunAfter_Rus {
            get {
                return ResourceManager.GetString("ExitDlgRunAfter_Rus", resourceCulture);
            }
        }
        internal static string ExitDlgStatusError1_En {
            get {
                return ResourceManager.GetString("ExitDlgStatusError1_En", resourceCulture);
            }
        }
        internal static string ExitDlgStatusError1_Rus {
            get {
                return ResourceManager.GetString("ExitDlgStatusError1_Rus", resourceCulture);
            }
        }
        internal static string ExitDlgStatusError2_En {
            get {
                return ResourceManager.GetString("ExitDlgStatusError2_En", resourceCulture);
            }
        }
        internal static string ExitDlgStatusError2_Rus {
            get {
                return ResourceManager.GetString("ExitDlgStatusError2_Rus", resourceCulture);
            }
        }
        internal static string ExitDlgStatusOk_En {
            get {
                return ResourceManager.GetString("ExitDlgStatusOk_En", resourceCulture);
            }
        }
        internal static string ExitDlgStatusOk_Rus {
            get {
                return ResourceManager.GetString("ExitDlgStatusOk_Rus", resourceCulture);
            }
        }
        internal static string ExitDlgStatusUser1_En {
            get {
                return ResourceManager.GetString("ExitDlgStatusUser1_En", resourceCulture);
            }
        }
        internal static string ExitDlgStatusUser1_Rus {
            get {
                return ResourceManager.GetString("ExitDlgStatusUser1_Rus", resourceCulture);
            }
        }
        internal static string ExitDlgStatusUser2_En {
            get {
                return ResourceManager.GetString("ExitDlgStatusUser2_En", resourceCulture);
            }
        }
        internal static string ExitDlgStatusUser2_Rus {
            get {
                return ResourceManager.GetString("ExitDlgStatusUser2_Rus", resourceCulture);
            }
        }
        internal static string FormInstallText_En {
            get {
                return ResourceManager.GetString("FormInstallText_En", resourceCulture);
            }
        }
        internal static string FormInstallText_Rus {
            get {
                return ResourceManager.GetString("FormInstallText_Rus", resourceCulture);
            }
        }
        internal static System.Drawing.Bitmap good_install_img {
            get {
                object obj = ResourceManager.GetObject("good_install_img", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static string InstallDirDlg_ErrorOnCaption_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnCaption_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnCaption_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnCaption_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnDiskText1_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnDiskText1_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnDiskText1_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnDiskText1_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnDiskText2_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnDiskText2_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnDiskText2_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnDiskText2_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnEmptyPathText_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnEmptyPathText_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnEmptyPathText_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnEmptyPathText_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPath_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPath_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPath_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPath_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathCompName_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathCompName_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathCompName_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathCompName_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathLocal_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathLocal_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathLocal_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathLocal_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathRemote_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathRemote_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathRemote_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathRemote_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathText1_En {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathText1_En", resourceCulture);
            }
        }
        internal static string InstallDirDlg_ErrorOnPathText1_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlg_ErrorOnPathText1_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlgChangeFolder_En {
            get {
                return ResourceManager.GetString("InstallDirDlgChangeFolder_En", resourceCulture);
            }
        }
        internal static string InstallDirDlgChangeFolder_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlgChangeFolder_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlgChooseFolder1_En {
            get {
                return ResourceManager.GetString("InstallDirDlgChooseFolder1_En", resourceCulture);
            }
        }
        internal static string InstallDirDlgChooseFolder1_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlgChooseFolder1_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlgChooseFolder2_En {
            get {
                return ResourceManager.GetString("InstallDirDlgChooseFolder2_En", resourceCulture);
            }
        }
        internal static string InstallDirDlgChooseFolder2_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlgChooseFolder2_Rus", resourceCulture);
            }
        }
        internal static string InstallDirDlgCreateShortcut_En {
            get {
                return ResourceManager.GetString("InstallDirDlgCreateShortcut_En", resourceCulture);
            }
        }
        internal static string InstallDirDlgCreateShortcut_Rus {
            get {
                return ResourceManager.GetString("InstallDirDlgCreateShortcut_Rus", resourceCulture);
            }
        }
        internal static string LicenceDlgAccepted_En {
            get {
                return ResourceManager.GetString("LicenceDlgAccepted_En", resourceCulture);
            }
        }
        internal static string LicenceDlgAccepted_Rus {
            get {
                return ResourceManager.GetString("LicenceDlgAccepted_Rus", resourceCulture);
            }
        }
        internal static string LicenceDlgLicence1_En {
            get {
                return ResourceManager.GetString("LicenceDlgLicence1_En", resourceCulture);
            }
        }
        internal static string LicenceDlgLicence1_Rus {
            get {
                return ResourceManager.GetString("LicenceDlgLicence1_Rus", resourceCulture);
            }
        }
        internal static string LicenceDlgLicence2_En {
            get {
                return ResourceManager.GetString("LicenceDlgLicence2_En", resourceCulture);
            }
        }
        internal static string LicenceDlgLicence2_Rus {
            get {
                return ResourceManager.GetString("LicenceDlgLicence2_Rus", resourceCulture);
            }
        }
        internal static string ModifyDlgText_En {
            get {
                return ResourceManager.GetString("ModifyDlgText_En", resourceCulture);
            }
        }
        internal static string ModifyDlgText_Ru {
            get {
                return ResourceManager.GetString("ModifyDlgText_Ru", resourceCulture);
            }
        }
        internal static string ProgressDlgCancelInstall_En {
            get {
                return ResourceManager.GetString("ProgressDlgCancelInstall_En", resourceCulture);
            }
        }
        internal static string ProgressDlgCancelInstall_Rus {
            get {
                return ResourceManager.GetString("ProgressDlgCancelInstall_Rus", resourceCulture);
            }
        }
        internal static string ProgressDlgInstallStatus_En {
            get {
                return ResourceManager.GetString("ProgressDlgInstallStatus_En", resourceCulture);
            }
        }
        internal static string ProgressDlgInstallStatus_Rus {
            get {
                return ResourceManager.GetString("ProgressDlgInstallStatus_Rus", resourceCulture);
            }
        }
        internal static string ProgressDlgInstallText_En {
            get {
                return ResourceManager.GetString("ProgressDlgInstallText_En", resourceCulture);
            }
        }
        internal static string ProgressDlgInstallText_Rus {
            get {
                return ResourceManager.GetString("ProgressDlgInstallText_Rus", resourceCulture);
            }
        }
        internal static string ProgressDlgInstallTextRT_En {
            get {
                return ResourceManager.GetString("ProgressDlgInstallTextRT_En", resourceCulture);
            }
        }
        internal static string ProgressDlgInstallTextRT_Rus {
            get {
                return ResourceManager.GetString("ProgressDlgInstallTextRT_Rus", resourceCulture);
            }
        }
        internal static string WelcomeDlgDescriprion1_En {
            get {
                return ResourceManager.GetString("WelcomeDlgDescriprion1_En", resourceCulture);
            }
        }
        internal static string WelcomeDlgDescriprion1_Rus {
            get {
                return ResourceManager.GetString("WelcomeDlgDescriprion1_Rus", resourceCulture);
            }
        }
        internal static string WelcomeDlgDescriprion2_En {
            get {
                return ResourceManager.GetString("WelcomeDlgDescriprion2_En", resourceCulture);
            }
        }
        internal static string WelcomeDlgDescriprion2_Rus {
            get {
                return ResourceManager.GetString("WelcomeDlgDescriprion2_Rus", resourceCulture);
            }
        }
        internal static string WelcomeDlgErrorCaption_En {
            get {
                return ResourceManager.GetString("WelcomeDlgErrorCaption_En", resourceCulture);
            }
        }
        internal static string WelcomeDlgErrorCaption_Rus {
            get {
                return ResourceManager.GetString("WelcomeDlgErrorCaption_Rus", resourceCulture);
            }
        }
        internal static string WelcomeDlgErrorText_En {
            get {
                return ResourceManager.GetString("WelcomeDlgErrorText_En", resourceCulture);
            }
        }
        internal static string WelcomeDlgErrorText_Rus {
            get {
                return ResourceManager.GetString("WelcomeDlgErrorText_Rus", resourceCulture);
            }
        }
        internal static string WelcomeDlgExit_En {
            get {
                return ResourceManager.GetString("WelcomeDlgExit_En", resourceCulture);
            }
        }
        internal static string WelcomeDlgExit_Rus {
            get {
                return ResourceManager.GetString("WelcomeDlgExit_Rus", resourceCulture);
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using WixSetupLibrary.WixCommon;

namespace WixSetupLibrary.WixSetupRT.Dialogs
{
    /// <summary>
    /// Диалог после копирования файлов: извлекает из msi недостающие доп. пакеты
    /// (InstallFilesName), устанавливает их и переходит к следующему диалогу.
    /// </summary>
    public class InstallListForm : CommonFormClass
    {
        public InstallListForm()
        {
            Load += InstallListForm_Load;
        }

        private void InstallListForm_Load(object sender, EventArgs e)
        {
            Translate(InstallLanguage.SelectedLanguage);
            InstallResult.InstalStatus = InstallResult.InstalStatusEnum.OK;
            if (!InstallFilesName.FillPaths(Shell, MsiRuntime))
            {
                foreach (var path in new[] { InstallFilesName.DriverFullPath, InstallFilesName.OPCx105FullPath, InstallFilesName.OPCx86FullPath, InstallFilesName.OPCx64FullPath })
                {
                    if (!string.IsNullOrEmpty(path) && !Run(path))
                    {
                        InstallResult.InstalStatus = InstallResult.InstalStatusEnum.ErrorAdditional;
                    }
                }
            }
            Shell.GoNext();
        }

        private static bool Run(string path)
        {
            var isMsi = Path.GetExtension(path) == ".msi";
            using (var process = Process.Start(isMsi ? "msiexec.exe" : path, isMsi ? "/i \"" + path + "\" /qn" : ""))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }

        protected override void Rus()
        {
            Text = "Установка дополнительных компонентов";
        }

        protected override void En()
        {
            Text = "Installing additional components";
        }
    }
}

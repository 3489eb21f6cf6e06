/*
 * Builds absolute paths for a setup project's source folders and its install location. The
 * constructor replaces the project root, and each accessor returns that root joined with a fixed
 * relative fragment. _Dict maps each accessor's name to its result, and GetPathByDynFolder uses it
 * to expand backslash-separated fragments whose parts may be such names.
 */
using System;
using WixSharp;

namespace WixSetupLibrary.WixSetup
{
    internal class StaticPath
    {
        //-----------------------------------------
        public static string ProductName = "MasterPLCHMI Designer";

        //-----------------------------------------
        private string
        sISProjectFolder = @"C:\Builds\53\36\src\AlvaVio.Framework\Setup\Russian\MasterPLCHMIDesigner.Setup\",
        sISPROGECTDIR = "MasterPLCHMIDesigner.Setup",
        sISProjectDataFolder = "MasterPLCHMIDesigner.Setup",
        sPATH_TO_BASE_FILES = @"..\Deploy\Base",
        sPATH_TO_COMMON_FILES = @"..\..\..\Common",
        sPATH_TO_DOCUMENT_FILES = @"..\Deploy\Documents",
        sPATH_TO_HMI_FILES = @"..\Deploy\HMI",
        sPATH_TO_ICPDAS_FILES = @"..\Deploy\ICPDAS",
        sPATH_TO_MASTER_HMI_FILES = @"..\Deploy\MasterHMI",
        sPATH_TO_MPLCALL_FILES = @"..\Deploy\MasterPLC_All",
        sPATH_TO_MPLC_FILES = @"..\Deploy\MasterPLC",
        sPATH_TO_OTHERFILES_FILES = @"..\Deploy\OtherFiles",
        sPATH_TO_VCREDIST_X86_FILES = @"..\..\..\_Libraries\vcredist_x86",
        sPATH_TO_DEPLOY = @"..\Deploy",
        sINSTALLDIR = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\AlvaVio\\";


        //-----------------------------------------
        public StaticPath(string projectFolder)
        {
            // A backslash is appended here, so fragments concatenate as
            // "<projectFolder>\\..\\Deploy\\Base".
            sISProjectFolder = $"{projectFolder}\\";
        }

        //-----------------------------------------
        public string ISPROGECTDIR()
        {
            // ISPROGECTDIR and ISProjectDataFolder append the same fragment, so both return the
            // same path.
            return sISProjectFolder + sISPROGECTDIR;
        }

        public string ISProjectDataFolder()
        {
            return sISProjectFolder + sISProjectDataFolder;
        }

        public string ISProjectFolder()
        {
            return sISProjectFolder;
        }

        public string PATH_TO_BASE_FILES()
        {
            // Relative segments such as ..\\Deploy\\Base stay unresolved in the returned string;
            // file APIs resolve the .. only when the path is used.
            return sISProjectFolder + sPATH_TO_BASE_FILES;
        }

        public string PATH_TO_COMMON_FILES()
        {
            return sISProjectFolder + sPATH_TO_COMMON_FILES;
        }

        public string PATH_TO_DOCUMENT_FILES()
        {
            return sISProjectFolder + sPATH_TO_DOCUMENT_FILES;
        }

        public string PATH_TO_HMI_FILES()
        {
            return sISProjectFolder + sPATH_TO_HMI_FILES;
        }

        public string PATH_TO_ICPDAS_FILES()
        {
            return sISProjectFolder + sPATH_TO_ICPDAS_FILES;
        }

        public string PATH_TO_MASTER_HMI_FILES()
        {
            return sISProjectFolder + sPATH_TO_MASTER_HMI_FILES;
        }

        public string PATH_TO_MPLCALL_FILES()
        {
            return sISProjectFolder + sPATH_TO_MPLCALL_FILES;
        }

        public string PATH_TO_MPLC_FILES()
        {
            return sISProjectFolder + sPATH_TO_MPLC_FILES;
        }

        public string PATH_TO_OTHERFILES_FILES()
        {
            return sISProjectFolder + sPATH_TO_OTHERFILES_FILES;
        }

        public string PATH_TO_VCREDIST_X86_FILES()
        {
            return sISProjectFolder + sPATH_TO_VCREDIST_X86_FILES;
        }

        public string PATH_TO_DEPLOY()
        {
            return sISProjectFolder + sPATH_TO_DEPLOY;
        }

        public string INSTALLDIR()
        {
            // sINSTALLDIR already ends with a backslash, giving
            // "<ProgramFilesX86>\\AlvaVio\\MasterPLCHMI Designer".
            return sINSTALLDIR + ProductName;
        }


        //-----------------------------------------
        bool _Dict(string name, out string result)
        {
            result = string.Empty;

            // Names match exactly and case-sensitively, so "installdir" is not recognised; on a
            // miss, result stays empty and false is returned.
            switch (name)
            {
                case "ISPROGECTDIR":
                    result = ISPROGECTDIR();
                    return true;
                case "ISProjectDataFolder":
                    result = ISProjectDataFolder();
                    return true;
                case "ISProjectFolder":
                    result = ISProjectFolder();
                    return true;
                case "PATH_TO_BASE_FILES":
                    result = PATH_TO_BASE_FILES();
                    return true;
                case "PATH_TO_COMMON_FILES":
                    result = PATH_TO_COMMON_FILES();
                    return true;
                case "PATH_TO_DOCUMENT_FILES":
                    result = PATH_TO_DOCUMENT_FILES();
                    return true;
                case "PATH_TO_HMI_FILES":
                    result = PATH_TO_HMI_FILES();
                    return true;
                case "PATH_TO_ICPDAS_FILES":
                    result = PATH_TO_ICPDAS_FILES();
                    return true;
                case "PATH_TO_MASTER_HMI_FILES":
                    result = PATH_TO_MASTER_HMI_FILES();
                    return true;
                case "PATH_TO_MPLCALL_FILES":
                    result = PATH_TO_MPLCALL_FILES();
                    return true;
                case "PATH_TO_MPLC_FILES":
                    result = PATH_TO_MPLC_FILES();
                    return true;
                case "PATH_TO_OTHERFILES_FILES":
                    result = PATH_TO_OTHERFILES_FILES();
                    return true;
                case "PATH_TO_VCREDIST_X86_FILES":
                    result = PATH_TO_VCREDIST_X86_FILES();
                    return true;
                case "PATH_TO_DEPLOY":
                    result = PATH_TO_DEPLOY();
                    return true;
                // INSTALLDIR is the only entry not built from the project root; it uses
                // ProgramFilesX86 and the static ProductName.
                case "INSTALLDIR":
                    result = INSTALLDIR();
                    return true;

                default:
                    return false;
            }

        }

        /// <summary>
        /// Вернуть путь по фрагменту пути динамических путей
        /// ищет словарь, а если нет добавляет строку пути как есть
        /// </summary>
        /// <param name="dynFolder"></param>
        /// <returns></returns>
        public string GetPathByDynFolder(string dynFolder)
        {
            // result receives _Dict's output for the current part, while finResult accumulates the
            // path being built.
            var result = string.Empty;
            var finResult = string.Empty;
            var found = false;
            // A null dynFolder throws NullReferenceException here.
            var ds = dynFolder.Split('\\');

            if (ds.Length != 0)
            {
                foreach (var item in ds)
                {
                    // Each recognised part discards everything built so far and restarts from its
                    // resolved path; with root "D:\\P\\", "PATH_TO_DEPLOY\\x\\y" gives
                    // "D:\\P\\..\\Deploy\\x\\y".
                    if (_Dict(item, out result))
                    {
                        finResult = result;
                        found = true;
                    }
                    else
                    {
                        // Parts before the first recognised name are also added here but are
                        // dropped once it is found; "a\\INSTALLDIR\\b" yields INSTALLDIR() +
                        // "\\b".
                        finResult += "\\" + item;
                    }
                }

                // With no recognised part the input comes back unchanged, not the
                // backslash-prefixed string built above; "x\\y" returns "x\\y".
                return found ? finResult : dynFolder;
            }
            else
            {
                if (_Dict(dynFolder, out result))
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }

        public void ChangeDynFolderPath(string name, string newPath)
        {
            if (!string.IsNullOrEmpty(newPath) || !string.IsNullOrEmpty(name))
            {
                throw new NotImplementedException("Попытка изменить путь, пока не сделано");
            }
        }

    }




}

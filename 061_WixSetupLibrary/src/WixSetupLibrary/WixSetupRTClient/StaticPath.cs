using System;

namespace WixSetupLibrary.WixSetupRTClient
{
    /// <summary>
    /// Maps the symbolic folder names used by the setup build to real paths. Source folders are
    /// built from the setup project folder given to the constructor, and the install folder from
    /// Program Files (x86).
    /// </summary>
    class StaticPath
    {
        #region base properties
        string sISPROGECTDIR = @"MasterPLCHMIDesigner.Setup";
        string sISProjectDataFolder = @"MasterPLCHMIDesigner.Setup";
        /// <summary>
        /// Only a default, since the constructor always overwrites it with the folder it is given
        /// plus a trailing backslash.
        /// </summary>
        string sISProjectFolder = @"C:\Builds\53\36\src\AlvaVio.Framework\Setup\Russian\MasterPLCHMIDesigner.Setup\";

        /// <summary>
        /// Путь к каталогу Base
        /// </summary>
        string sPATH_TO_BASE_FILES = @"..\Deploy\Base";

        /// <summary>
        /// Путь к каталогу Common
        /// </summary>
        string sPATH_TO_COMMON_FILES = @"..\..\..\Common";

        /// <summary>
        /// Путь к каталогу Documents
        /// </summary>
        string sPATH_TO_DOCUMENT_FILES = @"..\Deploy\Documents";

        /// <summary>
        /// Путь к каталогу HMI
        /// </summary>
        string sPATH_TO_HMI_FILES = @"..\Deploy\HMI";

        /// <summary>
        /// Путь к каталогу ICPDAS
        /// </summary>
        string sPATH_TO_ICPDAS_FILES = @"..\Deploy\ICPDAS";

        /// <summary>
        /// Путь к каталогу MasterHMI
        /// </summary>
        string sPATH_TO_MASTER_HMI_FILES = @"..\Deploy\MasterHMI";

        /// <summary>
        /// Путь к каталогу MPLCALL
        /// </summary>
        string sPATH_TO_MPLCALL_FILES = @"..\Deploy\MasterPLC_All";

        /// <summary>
        /// Путь к каталогу MasterPLC
        /// </summary>
        string sPATH_TO_MPLC_FILES = @"..\Deploy\MasterPLC";

        /// <summary>
        /// Путь к каталогу OtherFiles
        /// </summary>
        string sPATH_TO_OTHERFILES_FILES = @"..\Deploy\OtherFiles";

        /// <summary>
        /// Путь к каталогу vcredist_x86
        /// </summary>
        string sPATH_TO_VCREDIST_X86_FILES = @"..\..\..\_Libraries\vcredist_x86";

        /// <summary>
        /// Путь к каталогу Deploy
        /// </summary>
        string sPATH_TO_DEPLOY = @"..\Deploy";

        /// <summary>
        /// Путь к каталогу INSTALLDIR
        /// </summary>
        string sINSTALLDIR =Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) +@"\AlvaVio\";
        #endregion
        #region STATIC PATH
        /// <summary>
        /// Константа отвечающая за язык: [true] - Russian, [false] - English
        /// </summary>
        public static  bool Rus = true;

        /// <summary>
        /// Константа отвечающая за название компоненты
        /// </summary>
        public static string ProductName = "MasterPLCHMI Designer";
        #endregion
        #region Методы
        /// <summary>
        /// Метод устанавливает расположение каталога проекта установки
        /// </summary>
        /// <param name="projectFolder"></param>
        public StaticPath(string projectFolder)
        {
            // The trailing backslash lets the relative parts below be appended by plain
            // concatenation. A folder passed with its own trailing backslash ends up with two, as
            // in "D:\Setup\\..\Deploy".
            sISProjectFolder = projectFolder + @"\";
        }

        /// <summary>
        /// Возвращает путь к каталогу проекта установки
        /// </summary>
        /// <returns></returns>
        public string ISPROGECTDIR()
        {
            return sISProjectFolder + sISPROGECTDIR;
        }

        /// <summary>
        /// Возвращает путь к каталогу данных проекта
        /// </summary>
        /// <returns></returns>
        public string ISProjectDataFolder()
        {
            return sISProjectFolder + sISProjectDataFolder;
        }

        /// <summary>
        /// Возвращает путь к каталогу проекта
        /// </summary>
        /// <returns></returns>
        public string ISProjectFolder()
        {
            return sISProjectFolder;
        }

        /// <summary>
        /// Возвращает путь к каталогу Base
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_BASE_FILES()
        {
            // Plain concatenation that leaves the ".." segments unresolved. "D:\Setup\" gives
            // "D:\Setup\..\Deploy\Base", which Windows resolves to "D:\Deploy\Base".
            return sISProjectFolder + sPATH_TO_BASE_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу Common
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_COMMON_FILES()
        {
            return sISProjectFolder + sPATH_TO_COMMON_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу Documents
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_DOCUMENT_FILES()
        {
            return sISProjectFolder + sPATH_TO_DOCUMENT_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу HMI
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_HMI_FILES()
        {
            return sISProjectFolder + sPATH_TO_HMI_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу ICPDAS
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_ICPDAS_FILES()
        {
            return sISProjectFolder + sPATH_TO_ICPDAS_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу MasterHMI FM
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_MASTER_HMI_FILES()
        {
            return sISProjectFolder + sPATH_TO_MASTER_HMI_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу MPLCALL FM
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_MPLCALL_FILES()
        {
            return sISProjectFolder + sPATH_TO_MPLCALL_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу MasterPLC FM
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_MPLC_FILES()
        {
            return sISProjectFolder + sPATH_TO_MPLC_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу OtherFiles
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_OTHERFILES_FILES()
        {
            return sISProjectFolder + sPATH_TO_OTHERFILES_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу vcredist_x86
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_VCREDIST_X86_FILES()
        {
            // Climbs three levels from the project folder, unlike the Deploy paths, which climb
            // one.
            return sISProjectFolder + sPATH_TO_VCREDIST_X86_FILES;
        }

        /// <summary>
        /// Возвращает путь к каталогу Deploy
        /// </summary>
        /// <returns></returns>
        public string PATH_TO_DEPLOY()
        {
            return sISProjectFolder + sPATH_TO_DEPLOY;
        }

        /// <summary>
        /// Возвращает путь к каталогу INSTALLDIR
        /// </summary>
        /// <returns></returns>
        public string INSTALLDIR()
        {
            // ProductName is read at call time, so changing it afterwards changes the result. With
            // the default name this gives "<Program Files (x86)>\AlvaVio\MasterPLCHMI Designer",
            // with no trailing backslash.
            return sINSTALLDIR + ProductName;
        }


        /// <summary>
        /// Возвращает текущий путь к каталогу по его имени
        /// </summary>
        /// <param name="name">Имя необходимого каталога</param>
        /// <param name="result">Имя искомого каталога.                 
        /// string.Empty - если каталог не найден
        /// string - текущий путь к найденному каталогу
        /// </param>
        /// <returns>
        /// Результат поиска:
        /// true - каталог найден;
        /// false - каталог не найден.
        /// </returns>
        bool _Dict(string name, out string result)
        {
            // Result is cleared first, so an unknown name leaves it empty and returns false.
            result = string.Empty;
            // Matching is exact and case-sensitive, so "installdir" is not recognised and is kept
            // as a literal folder name.
            switch (name)
            {
                case "ISPROGECTDIR": result = ISPROGECTDIR(); return true;
                case "ISProjectDataFolder": result = ISProjectDataFolder(); return true;
                case "ISProjectFolder": result = ISProjectFolder(); return true;
                case "PATH_TO_BASE_FILES": result = PATH_TO_BASE_FILES(); return true;
                case "PATH_TO_COMMON_FILES": result = PATH_TO_COMMON_FILES(); return true;
                case "PATH_TO_DOCUMENT_FILES": result = PATH_TO_DOCUMENT_FILES(); return true;
                case "PATH_TO_HMI_FILES": result = PATH_TO_HMI_FILES(); return true;
                case "PATH_TO_ICPDAS_FILES": result = PATH_TO_ICPDAS_FILES(); return true;
                case "PATH_TO_MASTER_HMI_FILES": result = PATH_TO_MASTER_HMI_FILES(); return true;
                case "PATH_TO_MPLCALL_FILES": result = PATH_TO_MPLCALL_FILES(); return true;
                case "PATH_TO_MPLC_FILES": result = PATH_TO_MPLC_FILES(); return true;
                case "PATH_TO_OTHERFILES_FILES": result = PATH_TO_OTHERFILES_FILES(); return true;
                case "PATH_TO_VCREDIST_X86_FILES": result = PATH_TO_VCREDIST_X86_FILES(); return true;
                case "PATH_TO_DEPLOY": result = PATH_TO_DEPLOY(); return true;
                case "INSTALLDIR": result = INSTALLDIR(); return true;
                default: return false;

            }

        }

        /// <summary>
        /// Возвращает путь к каталогу в соответствии с динамикой установки
        /// </summary>
        /// <param name="dynFolder">Имя необходимого каталога</param>
        /// <returns></returns>
        public string GetPathByDynFolder(string dynFolder)
        {
            string path = string.Empty;
            string result = string.Empty;
            bool found = false;

            // Splits on backslash, so a value such as "PATH_TO_HMI_FILES\Bin" yields the tokens
            // PATH_TO_HMI_FILES and Bin.
            string[] folderArray = dynFolder.Split(Convert.ToChar(@"\"));
            // Split always returns at least one element, so this branch is taken for every
            // non-null input and the lookup of the whole name below is never reached.
            if (folderArray.Length > 0)
            {
                // Tokens are handled left to right, and any token that names a known folder
                // replaces everything built so far. "PATH_TO_DEPLOY\Tools" becomes the Deploy path
                // plus "\Tools", while "X\INSTALLDIR" drops X entirely. A path with no known
                // folder, such as "Tools\a", is returned as it is.
                foreach (string folderStr in folderArray)
                {
                    if (_Dict(folderStr, out path))
                    {
                        result = path;
                        found = true;
                    }
                    else
                    {
                        // An empty token from a doubled or trailing backslash adds a lone
                        // backslash.
                        result = result + @"\" + folderStr;
                    }
                }
                return found ? result : dynFolder;
            }
            else
            {
                if (_Dict(dynFolder, out path))
                {
                    return path;
                }
            }
            // Null is returned only when the whole-name lookup fails, which, given the split
            // above, does not happen. Callers get a string for any input that is not null.
            return null;
        }

        /// <summary>
        /// Меняет путь к каталогу в соответствии с динамикой установки
        /// </summary>
        /// <param name="name">Имя необходимого каталога</param>
        /// <param name="newPath">Новый путь</param>
        public void ChangeDynFolderPath(string name, string newPath)
        {
            // This throws whenever either argument is non-empty, so the method only returns
            // normally when both are null or empty.
            if (!string.IsNullOrEmpty(newPath) || !string.IsNullOrEmpty(name)) {
                throw new NotImplementedException("Попытка изменить путь, пока не сделано");
            }
        }
        #endregion
    }
}

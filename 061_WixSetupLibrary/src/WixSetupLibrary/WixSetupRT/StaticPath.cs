/*
 * Turns named folder keys into concrete paths for the setup. Each instance fixes a project folder
 * in its constructor, and every accessor except INSTALLDIR appends a fixed relative suffix to it.
 * INSTALLDIR instead joins the 32-bit Program Files folder with the static ProductName. _Dict maps
 * a key to its accessor, and GetPathByDynFolder uses it to rewrite a backslash-separated path
 * whose segments may be such keys. ChangeDynFolderPath changes nothing and throws for non-empty
 * input.
 */
using System;

namespace WixSetupLibrary.WixSetupRT
{
    internal class StaticPath
    {
        /// <summary>
        /// Both suffixes are appended directly to the project folder, so ISPROGECTDIR and
        /// ISProjectDataFolder return the same path.
        /// </summary>
        string sISPROGECTDIR = "MasterPLCHMIDesigner.Setup";
        string sISProjectDataFolder = "MasterPLCHMIDesigner.Setup";
        public static bool Rus = true;
        /// <summary>
        /// The only constructor always replaces this value, so this literal is never returned.
        /// </summary>
        string sISProjectFolder = @"C:\Builds\53\36\src\AlvaVio.Framework\Setup\Russian\MasterPLCHMIDesigner.Setup\";
        /// <summary>
        /// Suffixes are concatenated, not normalized: with project folder C:\P the base files path
        /// is C:\P\..\Deploy\Base, and the file system resolves the "..".
        /// </summary>
        string sPATH_TO_BASE_FILES = @"..\Deploy\Base";
        string sPATH_TO_COMMON_FILES = @"..\..\..\Common";
        string sPATH_TO_DOCUMENT_FILES = @"..\Deploy\Documents";
        string sPATH_TO_HMI_FILES = @"..\Deploy\HMI";
        string sPATH_TO_ICPDAS_FILES = @"..\Deploy\ICPDAS";
        string sPATH_TO_MASTER_HMI_FILES = @"..\Deploy\MasterHMI";
        string sPATH_TO_MPLCALL_FILES = @"..\Deploy\MasterPLC_All";
        string sPATH_TO_MPLC_FILES = @"..\Deploy\MasterPLC";
        string sPATH_TO_OTHERFILES_FILES = @"..\Deploy\OtherFiles";
        string sPATH_TO_VCREDIST_X86_FILES = @"..\..\..\_Libraries\vcredist_x86";
        string sPATH_TO_DEPLOY = @"..\Deploy";
        /// <summary>
        /// Evaluated once per instance at construction; the trailing backslash lets INSTALLDIR
        /// append ProductName without adding a separator.
        /// </summary>
        string sINSTALLDIR = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\AlvaVio\";
        /// <summary>
        /// Public and static, so assigning it changes INSTALLDIR for every instance at once.
        /// </summary>
        public static string ProductName = "MasterPLCHMI Designer";
        public StaticPath(string projectFolder)
        {
            // A backslash is always appended, so C:\P becomes C:\P\; a null projectFolder leaves
            // just a single backslash.
            sISProjectFolder = projectFolder + "\\";
        }
        public string ISPROGECTDIR()
        {
            // The @ before the identifier has no effect here; the result is plain string
            // concatenation.
            return @sISProjectFolder + sISPROGECTDIR;
        }
        public string ISProjectDataFolder()
        {
            return @sISProjectFolder + sISProjectDataFolder;
        }
        public string ISProjectFolder()
        {
          return  @sISProjectFolder;
        }
        public string PATH_TO_BASE_FILES()
        {
            return @sISProjectFolder + sPATH_TO_BASE_FILES;
        }
        public string PATH_TO_COMMON_FILES()
        {
            return @sISProjectFolder + sPATH_TO_COMMON_FILES;
        }
        public string PATH_TO_DOCUMENT_FILES()
        {
            return @sISProjectFolder + sPATH_TO_DOCUMENT_FILES;
        }
        public string PATH_TO_HMI_FILES()
        {
            return @sISProjectFolder + sPATH_TO_HMI_FILES;
        }
        public string PATH_TO_ICPDAS_FILES()
        {
            return @sISProjectFolder + sPATH_TO_ICPDAS_FILES;
        }
        public string PATH_TO_MASTER_HMI_FILES()
        {
            return @sISProjectFolder + sPATH_TO_MASTER_HMI_FILES;
        }
        public string PATH_TO_MPLCALL_FILES()
        {
            return @sISProjectFolder + sPATH_TO_MPLCALL_FILES;
        }
        public string PATH_TO_MPLC_FILES()
        {
            return @sISProjectFolder + sPATH_TO_MPLC_FILES;
        }
        public string PATH_TO_OTHERFILES_FILES()
        {
            return @sISProjectFolder + sPATH_TO_OTHERFILES_FILES;
        }
        public string PATH_TO_VCREDIST_X86_FILES()
        {
            return @sISProjectFolder + sPATH_TO_VCREDIST_X86_FILES;
        }
        public string PATH_TO_DEPLOY()
        {
            return @sISProjectFolder + sPATH_TO_DEPLOY;
        }        
       public string INSTALLDIR()
       {
           // With ProductName unchanged this gives the Program Files (x86) folder, then a fixed
           // subfolder, then the product name, all joined as one string.
           return sINSTALLDIR + ProductName;
       }

        /// <summary>
        /// Matches the whole name exactly and case-sensitively against the keys. On a match, result
        /// holds the accessor's path and true is returned; otherwise result stays empty and false
        /// is returned.
        /// </summary>
        private bool _Dict(string name, out string result)
        {
            result = String.Empty;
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
                case "INSTALLDIR":
                    result = INSTALLDIR();
                    return true; 
                default: 
                    return false;
            }
        }

       public string GetPathByDynFolder(string dynFolder)
       {
           string res = String.Empty;
           string str = String.Empty;
           bool found = false;


           // A null dynFolder throws here. Splitting a non-null string yields at least one
           // segment, even for an empty string.
           string[] subPath = dynFolder.Split('\\');

           if (subPath.Length > 0)
           {
               // A recognised segment replaces everything built so far, and any other segment is
               // appended after a backslash. For example, "PATH_TO_DEPLOY\Tools" with project
               // folder C:\P yields C:\P\..\Deploy\Tools, and anything before the last recognised
               // key is discarded.
               foreach (string s in subPath)
               {
                   if (_Dict(s, out res))
                   {
                       str = res;
                       found = true;
                   }
                   else
                   {
                       str = str + "\\" + s;
                   }
               }
               // If no segment matched, the input is returned unchanged rather than the rebuilt
               // string, which would carry a leading backslash.
               return found ? str : dynFolder;
           }
           else
           {
               if (_Dict(dynFolder, out res))
               {
                   return res;
               }
           }
           return null;
       }
       public void ChangeDynFolderPath(string name, string newPath)
       {
           // Because the test uses OR, it throws whenever either argument is non-empty; only when
           // both are null or empty does it return without doing anything.
           if (!String.IsNullOrEmpty(newPath) || !String.IsNullOrEmpty(name))
           {
               throw new NotImplementedException("Попытка изменить путь, пока не сделано");
           }
       }      
    }
    
}

/*
 * Starts the project editor: it reads command-line switches, sets static flags on the project
 * converter, the library-update window and the busy indicator, takes an optional project path
 * after "/o", and passes it all to DomainHelper.NewApplication. PriorProcess looks for another
 * running instance of the same executable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;
using Process = System.Diagnostics.Process;
using AlvaVio.Framework.Core.Services.Project.VersionConverter;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.ProjectEditorStarter;
using AlvaVio.Framework.UI.Editors;

namespace AlvaVio.Framework.ProjectEditor
{
    class Startup
    {
        private const bool RunOnlyOneProcess = false;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hwnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Matches by process name first, then by full executable path, so a program with the same
        /// name from another folder is not returned; gives the first other match, or null.
        /// </summary>
        public static Process PriorProcess()
        {
            Process curr = Process.GetCurrentProcess();
            Process[] procs = Process.GetProcessesByName(curr.ProcessName);
            foreach (Process p in procs)
            {
                if ((p.Id != curr.Id) &&
                    (p.MainModule.FileName == curr.MainModule.FileName))
                    return p;
            }
            return null;
        }

        /// <summary>
        /// STAThread is required for the WPF UI thread; MultiDomain lets loaded assemblies be
        /// shared across application domains.
        /// </summary>
        [STAThread]
        [LoaderOptimization(LoaderOptimization.MultiDomain)]        
        static void Main()
        {
            bool showSplash = true;
            
            var cmdArgs = Environment.GetCommandLineArgs();
            // Switches are compared case-insensitively after uppercasing, and only whole arguments
            // match, so "/nosplash" counts but "/nosplash=1" does not.
            var nosplashArg = cmdArgs.Where(c => c.ToUpper() == "/NOSPLASH").FirstOrDefault();
            if (nosplashArg != null)                
                showSplash = false;
            
            bool isDDMode = false;
            var ddmodeArg = cmdArgs.Where(c => c.ToUpper() == "/DD").FirstOrDefault();
            if (ddmodeArg != null)                
                isDDMode = true;

            var noConvertArg = cmdArgs.Where(c => c.ToUpper() == "/NOCONVERT").FirstOrDefault();
            if (noConvertArg != null)
                ProjectVersionConverterService.SkipConvertation = true;

            var autoConvertArg = cmdArgs.Where(c => c.ToUpper() == "/AUTOCONVERT").FirstOrDefault();
            if (autoConvertArg != null)
                ProjectVersionConverterService.ForceConvertation = true;
            var autoUpdateLibsArg = cmdArgs.Where(c => c.ToUpper() == "/AUTOUPDATELIBS").FirstOrDefault();
            if (autoUpdateLibsArg != null)
                UpdateLibrariesWindow.ForceUpdate = true;

            var disableBiArg = cmdArgs.Where(c => c.ToUpper() == "/DISABLEBI").FirstOrDefault();
            if (disableBiArg != null)
                UI.BusyIndicating.BusyIndicatorManager.Instance.DisableOnStartup();

            string projectPath = String.Empty;
            bool openSpecific = false;            
            // Unlike the switches above, "/o" is case-sensitive; the argument right after it
            // becomes the project path. If "/o" is the last argument, openSpecific stays true and
            // projectPath stays empty.
            foreach (var ar in Environment.GetCommandLineArgs())
            {
                if (ar == "/o")
                {
                    openSpecific = true;
                    continue;
                }

                if (openSpecific)
                {
                    projectPath = TypesManager.ResolvePath(ar);
                    break;
                }
            }            

            if (openSpecific)
            {
                // For "/o C:\p\demo.proj", assuming ResolvePath returns it unchanged, the
                // ProjectInfo gets "demo.proj" and "C:\p".
                UI.Helpers.DomainHelper.NewApplication(new ProjectInfo(System.IO.Path.GetFileName(projectPath), System.IO.Path.GetDirectoryName(projectPath)), showSplash, Environment.GetCommandLineArgs(), isDDMode: isDDMode);
            }            
            else
            {
                UI.Helpers.DomainHelper.NewApplication(projInfo: null, showSplash: showSplash, proArgs: Environment.GetCommandLineArgs(), isDDMode:isDDMode);
            }
        }
    }
}

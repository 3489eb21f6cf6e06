/*
 * Builds the runtime-client installer. BuildSetupExe reads a BuildConfig from XML, copies the
 * project folder to a sibling folder named after the product, resolves properties in the listed
 * files, and gathers the client binaries into a fresh temporary folder. BuildSetup then describes
 * a WixSharp ManagedProject over that folder, builds and signs the msi, and wraps it in an exe
 * bootstrapper with a .NET Framework 4 prerequisite; BuildSetupExe repeats this until an
 * InstallCheck passes. The static handlers run inside the finished installer: they check the
 * Windows and Windows Installer versions, fill the placeholder directory properties, and call
 * MonitorHlp after files are installed and before they are removed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Build.Framework;
using WixSetupLibrary.Bootstrapper;
using WixSetupLibrary.Sign;
using System.Linq;
using WixSetupLibrary.WixSetupRTClient.Dialogs;
using WixSetupLibrary.WixSetupRT.Dialogs;
using WixSetupLibrary.WixCommon;
using WixSharp;
using Microsoft.Deployment.WindowsInstaller;
using System.Xml.Linq;
using Action = WixSharp.Action;
using File = System.IO.File;
using Version = System.Version;

namespace WixSetupLibrary.WixSetupRTClient
{
    /// <summary>
    /// Класс производит билд установщика в виде exe-файла
    /// </summary>
    public class BuildExeSetupRTClient : BuildClass
    {
        /// <summary>
        /// Created in BuildSetupExe from the project directory. BuildSetup and PrepareComponents
        /// both read it, so neither may run before BuildSetupExe has assigned it.
        /// </summary>
        private StaticPath pathVariables;

        /// <summary>
        /// Only stores the arguments. The buildConfig argument is replaced when BuildSetupExe
        /// deserializes the XML pointed to by configItem, so it does not survive into the build.
        /// </summary>
        public BuildExeSetupRTClient(string projectPath,
                                     string productSuffix,
                                     string productVersion,
                                     string config,
                                     string release,
                                     ITaskItem configItem,
                                     BuildConfig buildConfig)
        {
            ProductSuffix = productSuffix;
            ProjectPath = projectPath;
            Config = config;
            Release = release;
            ProductVersion = productVersion;
            ConfigItem = configItem;
            CurrentBuildConfig = buildConfig;
        }

        /// <summary>
        /// Leaves every inherited value at its default. With ConfigItem null, BuildSetupExe falls
        /// back to its fixed configuration file path.
        /// </summary>
        public BuildExeSetupRTClient()
        {
        }

        /// <summary>
        /// Runs the whole pipeline and returns whatever WixHlpCommon.GoodName makes of the exe
        /// path. The steps depend on their order: configuration, then names, then the copy of the
        /// project folder, then property resolution, then component list and client files, and
        /// finally the build loop and cleanup.
        /// </summary>
        public override string BuildSetupExe()
        {
            try
            {
                // Either the item's ItemSpec or the fixed fallback file is deserialized. A missing
                // file or malformed XML throws, and the outer catch rethrows it.
                using (
                    var fs =
                        File.OpenRead(
                            ConfigItem == null
                                ? @"C:\MS4\Main\Source\AlvaVio.Framework\Setup\Russian\BuildConfigs\SelbeLia4D.xml"
                                : ConfigItem.ItemSpec))
                {
                    var serializer = new XmlSerializer(typeof (BuildConfig));
                    CurrentBuildConfig = (BuildConfig) serializer.Deserialize(fs);
                }
                // Two name forms are built from the configured ProductName and the suffix. For
                // example, ProductName "X+" and suffix "2" give "X+ 2", which becomes productName
                // "X 2" once every '+' is removed, and localList "X+ RT Client 2".
                var nameVariableMl = CurrentBuildConfig.ProductName + " " + ProductSuffix;
                string nameVariableEng = CurrentBuildConfig.ProductName + " RT Client " + ProductSuffix;
                var productName = nameVariableMl.Replace("+", "");
                string localList = nameVariableEng;
                // Example: with localList "X RT Client 2" the result is "\\AlvaVio\\X RT Client
                // 2\\bin".
                string pathToLocalAppDataProductName = "\\AlvaVio\\" + localList + "\\bin";
                StaticPath.ProductName = productName;


                // The folder that holds the project file, for example "D:\Src\Proj" for
                // "D:\Src\Proj\a.csproj". Both pathVariables and the copy target below are derived
                // from it.
                string mScadaProjDir = Path.GetDirectoryName(ProjectPath);
                pathVariables = new StaticPath(mScadaProjDir);


                // The installer output folder: ISProjectDataFolder, then Config, Release and
                // DiskImages\DISK1. The log file and the msi and exe paths below all live here.
                var pathToSetupFolder = Path.Combine(pathVariables.GetPathByDynFolder("ISProjectDataFolder"), Config,
                    Release, "DiskImages\\DISK1");

                // In debug builds the log is placed next to the output and any earlier log is
                // deleted, so each run starts a fresh RTClient.log.
                if (DebugVersion)
                {
                    BuildLog.pathToLog = pathToSetupFolder + "\\RTClient.log";
                    if (File.Exists(BuildLog.pathToLog))
                    {
                        File.Delete(BuildLog.pathToLog);
                    }
                }

                if (DebugVersion)
                {
                    BuildLog.AddLine(pathVariables.ISProjectFolder());
                }
                // A sibling of the project folder named after productName, for example "D:\Src\X
                // 2". Any earlier copy is emptied through DeleteFilesByMask and then removed
                // recursively, so the copy below starts from an empty target.
                string replaceToNewFolder = Path.Combine(Path.GetDirectoryName(mScadaProjDir), productName);
                if (Directory.Exists(replaceToNewFolder))
                {
                    if (DebugVersion)
                    {
                        BuildLog.AddLine(replaceToNewFolder);
                        BuildLog.AddLine("Удаление файлов из директории сборки");
                        BuildLog.AddLine("----------------------------");
                    }
                    WixHlpCommon.DeleteFilesByMask(replaceToNewFolder, "*.*", DebugVersion);
                    if (DebugVersion)
                    {
                        BuildLog.AddLine("----------------------------");
                        BuildLog.AddLine("Удаление файлов из директории сборки завершено");
                        BuildLog.AddLine("");
                    }
                    Directory.Delete(replaceToNewFolder, true);
                }

                // The project folder is copied to the sibling folder. Property resolution below
                // edits this copy, never the source files.
                Share.Copy(mScadaProjDir, replaceToNewFolder, null);

                // A random name under the system temp path. If a folder with that name already
                // exists it is deleted, so the build always gets an empty folder with an RTClient
                // subfolder that becomes the installer's file source.
                string tempDir = Path.GetTempPath();
                string dirName = Path.GetRandomFileName();
                if (Directory.Exists(Path.Combine(tempDir, dirName)))
                {
                    if (DebugVersion)
                    {
                        BuildLog.AddLine(Path.Combine(tempDir, dirName));
                    }

                    Directory.Delete(Path.Combine(tempDir, dirName), true);
                }
                var tempDirectory = Directory.CreateDirectory(Path.Combine(tempDir, dirName));
                var directoryWithPreparedFilesClient = Directory.CreateDirectory(Path.Combine(tempDirectory.FullName,
                    "RTClient"));

                // A null list skips resolution. Each entry is a path relative to the copied
                // folder; it is made writable, read whole, passed through ResolveProps, and
                // written back over itself.
                if (CurrentBuildConfig.ResolvePropsInFiles != null)
                {
                    foreach (string file in CurrentBuildConfig.ResolvePropsInFiles)
                    {
                        string fullFileNameWithPath = Path.Combine(replaceToNewFolder, file);
                        Share.RemoveReadonly(fullFileNameWithPath);
                        string text;
                        using (StreamReader sr = File.OpenText(fullFileNameWithPath))
                        {
                            text = sr.ReadToEnd();
                        }

                        // CurrentBuildConfig goes in by ref, so ResolveProps may replace the
                        // configuration that later steps read, including the GUIDs and
                        // ProductName.
                        text = WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, text);

                        using (StreamWriter sw = File.CreateText(fullFileNameWithPath))
                        {
                            sw.Write(text);
                        }
                        // This is a substring test on the relative path, so any entry whose path
                        // contains that file name takes this branch.
                        if (file.Contains("MasterPLC.xml"))
                        {
                            try
                            {
                                // The folder value is joined to "config\..." with no separator, so
                                // the path lands inside that folder only if the returned value
                                // ends with a backslash.
                                Share.RemoveReadonly(pathVariables.GetPathByDynFolder("ISProjectFolder") +
                                                     @"config\Settings\MasterPLC.xml");
                                File.Copy(fullFileNameWithPath,
                                    pathVariables.GetPathByDynFolder("ISProjectFolder") +
                                    @"config\Settings\MasterPLC.xml",
                                    true);
                                // Reads the first line of a version file three levels above the
                                // project folder. An empty file gives null, which falls back to
                                // the Russian placeholder text; a missing file throws and is
                                // caught below.
                                string localVersionOne =
                                    (File.ReadAllLines(pathVariables.GetPathByDynFolder("ISProjectFolder") +
                                                       @"..\..\..\Common\version.txt").FirstOrDefault() ??
                                     "<ошибка при считывании версии>").Trim();

                                // The last argument strips "\bin" from the AppData-relative path
                                // and prefixes the "%ApplicationData%" token. For example "\...\X
                                // RT Client 2\bin" becomes "%ApplicationData%\...\X RT Client 2".
                                MonitorHlp.SetServiceData(directoryWithPreparedFilesClient.FullName, ProductSuffix,
                                    localVersionOne,
                                    pathVariables.GetPathByDynFolder("ISProjectFolder") + @"config\Settings\MasterPLC.xml",
                                    "%ApplicationData%" + pathToLocalAppDataProductName.Replace("\\bin", ""));
                            }
                            catch (Exception ex)
                            {
                                // A failure in this branch is only printed, and resolving the
                                // remaining files continues.
                                Console.WriteLine(ex.Message + "!!!!!!!!!!!!!!!!!!!!!!");
                            }
                        }
                    }
                }

                // Fills the inherited allComponents list. It depends on pathVariables, which was
                // assigned above.
                PrepareComponents();
                // Called on the output folder before BuildMsi writes there via OutDir.
                WixHlpCommon.IsDirectoryExist(pathToSetupFolder);

                // A Client subfolder inside the prepared RTClient folder receives the deployed
                // client tree, so it is installed as a subdirectory of INSTALLDIR.
                string tempDirectoryForClient = directoryWithPreparedFilesClient.FullName.TrimEnd('\\') + "\\Client";
                if (!Directory.Exists(tempDirectoryForClient))
                    Directory.CreateDirectory(tempDirectoryForClient);

                WixHlpCommon.DirectoryCopy(
                    Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"), @"HMI\bin\Config\MasterPLC\WIN32\Client"),
                    tempDirectoryForClient, true, null, DebugVersion);

                if (DebugVersion)
                {
                    BuildLog.AddLine(directoryWithPreparedFilesClient.FullName + "\\Close_SolreVel.bat");
                }
                if (DebugVersion)
                {
                    BuildLog.AddLine(directoryWithPreparedFilesClient.FullName + "\\SolreVel.exe");
                }
                // Each file from the deployed WIN32 folder is copied flat into the RTClient
                // folder, without the overwrite flag. A missing source or an existing target
                // throws, which aborts the whole build through the outer catch.
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Close_SolreVel.bat"),
                    directoryWithPreparedFilesClient.FullName + "\\Close_SolreVel.bat");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\SolreVel.exe"),
                    directoryWithPreparedFilesClient.FullName + "\\SolreVel.exe");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Melnovio.Controls.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Melnovio.Controls.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Melnovio.MVVM.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Melnovio.MVVM.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Hardcodet.Wpf.TaskbarNotification.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Hardcodet.Wpf.TaskbarNotification.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\ICSharpCode.SharpZipLib.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\ICSharpCode.SharpZipLib.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Ionic.Zip.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Ionic.Zip.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Microsoft.Threading.Tasks.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Microsoft.Threading.Tasks.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Microsoft.Threading.Tasks.Extensions.Desktop.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Microsoft.Threading.Tasks.Extensions.Desktop.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Microsoft.Threading.Tasks.Extensions.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Microsoft.Threading.Tasks.Extensions.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\SolreVel.exe.config"),
                    directoryWithPreparedFilesClient.FullName + "\\SolreVel.exe.config");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\SoltaRio.Shared.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\SoltaRio.Shared.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\Newtonsoft.Json.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\Newtonsoft.Json.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\System.IO.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\System.IO.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\System.Runtime.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\System.Runtime.dll");
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"),
                        @"MasterPLC\bin\Config\MasterPLC\WIN32\System.Threading.Tasks.dll"),
                    directoryWithPreparedFilesClient.FullName + "\\System.Threading.Tasks.dll");


                if (DebugVersion)
                {
                    BuildLog.AddLine("Путь выкладки " + pathToSetupFolder);
                }
                // Both outputs sit in the DISK1 folder and are named after localList, the same
                // name BuildSetup gives the ManagedProject. For example "...\DISK1\X RT Client
                // 2.msi" and "...\DISK1\X RT Client 2.exe".
                string setupMsiFilePath = pathToSetupFolder + "\\" + localList + ".msi";
                string setupExeFilePath = pathToSetupFolder + "\\" + localList + ".exe";

                // These strings are parsed with new Guid in BuildSetup, so a value that is not in
                // GUID format throws there.
                string upgradeCode = CurrentBuildConfig.UpgradeCodeRTClient;
                string productCode = CurrentBuildConfig.ProductCodeRTClient;
                string productNameLocal = CurrentBuildConfig.ProductName;

                // These values and the running NumberOfBuilds are passed to InstallCheck on each
                // pass of the loop below.
                AllowedBuild = 5;
                InstallMinSizeMb = 50;

                // Measured once, before the loop, over the whole temporary folder. Every rebuild
                // therefore writes the same INSTALLSIZE property.
                var installSize = 0L;
                installSize += WixHlpCommon.SizeInByte(tempDirectory.FullName);
                // Builds at least once and rebuilds while InstallCheck.Check returns false. A
                // fresh InstallCheck gets the updated NumberOfBuilds on every pass.
                do
                {
                    BuildSetup(localList, pathToLocalAppDataProductName, directoryWithPreparedFilesClient,
                        productNameLocal,
                        upgradeCode, productCode, pathToSetupFolder, setupMsiFilePath, setupExeFilePath,
                        installSize);
                    NumberOfBuilds++;
                    CheckAllInstall = new InstallCheck(setupExeFilePath, setupMsiFilePath, AllowedBuild,
                        NumberOfBuilds, InstallMinSizeMb);
                } while (!CheckAllInstall.Check());

                // The returned value comes from GoodName applied to the exe path and the suffix,
                // not from the raw path.
                var result = WixHlpCommon.GoodName(setupExeFilePath, ProductSuffix);

                if (DebugVersion)
                {
                    BuildLog.AddLine("Удаление временных файлов");
                    BuildLog.AddLine("----------------------------");
                }
                if (DebugVersion)
                {
                    BuildLog.AddLine(tempDirectory.FullName);
                }
                // Cleanup runs only after a successful build. An exception earlier in the method
                // skips it and leaves the temporary folder on disk.
                WixHlpCommon.DeleteFilesByMask(tempDirectory.FullName, "*.*", DebugVersion);
                if (DebugVersion)
                {
                    BuildLog.AddLine("----------------------------");
                    BuildLog.AddLine("Временные файлы удалены");
                    BuildLog.AddLine("");
                }
                Directory.Delete(tempDirectory.FullName, true);
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // The full exception is printed first. It is then rethrown as a plain Exception
                // carrying only the message, so callers see neither the original type nor its
                // stack trace.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Сборка установщика wixsharp
        /// </summary>
        /// <param name="ProjectName">Имя проекта</param>
        /// <param name="FolderForProgFilesName">Путь в ProgramFiles, гда будут установлены файлы</param>
        /// <param name="RTDirClient">Директория, где находятся файлы для добавления в установщик</param>
        /// <param name="ProductNameLocal">Имя продукта</param>
        /// <param name="UpgradeCodeLocal">Код обновления</param>
        /// <param name="ProductCodeLocal">Код продукта</param>
        /// <param name="setupFolderFullPath">Путь к выкладке установщика</param>
        /// <param name="setupMsiFullPath">Путь и имя к msi-файлу установщика</param>
        /// <param name="setupExeFullPath">Путь и имя к exe-файлу установщика</param>
        /// <param name="installSize">Размер файлов, которые будут установлены</param>
        private void BuildSetup(string ProjectName, string FolderForProgFilesName, DirectoryInfo RTDirClient,
                                string ProductNameLocal, string UpgradeCodeLocal, string ProductCodeLocal,
                                string setupFolderFullPath, string setupMsiFullPath, string setupExeFullPath,
                                long installSize)
        {
            // Produces one msi and one exe per call. The project is described in full, built into
            // setupFolderFullPath, signed, and wrapped by the bootstrapper. FolderForProgFilesName
            // starts with a backslash, so it is appended directly to the Program Files path.
            string Project = ProjectName;

            // The Program Files path is resolved by Environment.GetFolderPath on the machine
            // running the build, not on the target machine. If WixHlpCommon.x86() is true the
            // plain ProgramFiles folder is used, otherwise ProgramFilesX86.
            var project = new ManagedProject(Project,
                new Dir(new Id("INSTALLDIR"),
                    (WixHlpCommon.x86() ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)) +
                    FolderForProgFilesName,
                    new Files(RTDirClient.FullName + @"\*.*")),
                new Property("FileName", ProjectName),
                new Property("NameWithSuffix", ProjectName.removeEmpty()),
                new Property("MASTERPLCSERVERFORROAMING", ProjectName.removeEmpty()),
                new Property("MASTERPLCAPPDATAWORKDIR", " "),
                new Property("INSTALLSIZE", installSize.ToString()),
                new Property("MASTERPLCSERVER", " "),
                new Property("MASTERPLCSERVERTARGET", " "),
                new Property("WDClient", " "),
                new Property("BaseInstallDir", FolderForProgFilesName),
                new Property("ERRORREPORTSROAMING", " "),
                new Property("ALLUSERS", ""),
                new Dir(new Id("MASTERPLCSERVER"), "SomeNameForDir"),
                new Dir(new Id("MASTERPLCAPPDATAWORKDIR"), "SomeDir",
                    new WixSharp.File(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\ErrorReport_exe.exe"),
                    new WixSharp.File(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\Ionic.Zip.dll")),
                new Dir(new Id("ERRORREPORTSROAMING"), "SomeDir1"),
                new Dir(@"%ProgramMenu%\Alvavio\" + ProjectName + @"\",
                    new ExeFileShortcut(new Id("a5"), "Uninstall", "[SystemFolder]msiexec.exe", "/x [ProductCode]"),
                    new ExeFileShortcut(new Id("a12"), ProductNameLocal + " Client", "[WDClient]SelbeLia4DClient.exe",
                        "http://127.0.0.1:8043") {WorkingDirectory = "WDClient"},
                    new ExeFileShortcut(new Id("a4"), ProjectName, @"[MASTERPLCSERVERTARGET]SolreVel.exe", "")
                    {IconFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\275.ico"},
                    new ExeFileShortcut(new Id("g112"), "Отчет об ошибках", "[MASTERPLCAPPDATAWORKDIR]ErrorReport_exe.exe",
                        "\"[MASTERPLCSERVER]\" \"[ERRORREPORTSROAMING]\"")),
                new Property("ALLOWDESCTOPCHECK", "no"),
                new Binary(new Id("En_Lic_File_RT"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\RT_En.rtf"),
                new Binary(new Id("Server_MSI.exe"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\Server_MSI.exe"),
                new Binary(new Id("XP_MSI.exe"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\XP_MSI.exe"),
                new Property("PRODUCTSUFFIX", ProductSuffix),
                new ElevatedManagedAction(CustomActions.OnInstallRTClient, Return.ignore, When.After, Step.InstallFiles,
                    Condition.Always),
                new ElevatedManagedAction(CustomActions.OnUninstallRTClient, Return.check, When.Before,
                    Step.RemoveFiles, Condition.BeingRemoved))
            {
                // GUID and UpgradeCode both come from the upgrade code string, and ProductId comes
                // from the product code string. Each build of the same configuration therefore
                // carries the same product identity.
                GUID = new Guid(UpgradeCodeLocal),
                UpgradeCode = new Guid(UpgradeCodeLocal),
                ProductId = new Guid(ProductCodeLocal),
                ManagedUI = new ManagedUI(),
            };

            // The same handler is attached to UILoaded and to Load. ProjectRT_Load is attached to
            // Load later, so on Load it runs after Project_UILoaded.
            project.UILoaded += Project_UILoaded;

            project.Load += Project_UILoaded;
            project.Language = "ru-RU";
            // new Version throws if ProductVersion is not a dotted numeric version string.
            project.Version = new Version(ProductVersion);
            project.BackgroundImage = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\D1.png";
            project.BannerImage = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\B1.png";
            project.ControlPanelInfo.NoModify = true;
            project.ControlPanelInfo.NoRepair = true;
            project.ControlPanelInfo.Manufacturer = "AlvaVio";
            project.ControlPanelInfo.UrlInfoAbout = "http://www.vendor.example";
            project.ControlPanelInfo.Contact = "support@vendor.example";
            project.LicenceFile = pathVariables.GetPathByDynFolder("ISProjectFolder") + @"config\Help\License.rtf";
            project.ControlPanelInfo.ProductIcon = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\246.ico";


            // The managed UI shows these install dialogs in the order added. Modify mode uses only
            // ModifyDialogRT.
            project.ManagedUI.InstallDialogs
                .Add<WelcomeDialogRTClient>()
                .Add<LicenceDialogRTClient>()
                .Add<InstallDirDialogRTClient>()
                .Add<ProgressDialogRTClient>()
                .Add<ExitDialogRTClient>();

            project.ManagedUI.ModifyDialogs
                .Add<ModifyDialogRT>();


            project.OutDir = setupFolderFullPath;
            project.BeforeInstall += Project_BeforeInstall;
            project.Load += ProjectRT_Load;

            // WiX identifiers must begin with a letter or underscore. Every generated element
            // whose Id starts with '.' gets an underscore prefix, for example ".config" becomes
            // "_.config".
            project.WixSourceGenerated +=
                document =>
                {
                    document.Descendants()
                        .Where(x => x.HasAttribute("Id", value => value.StartsWith(".")))
                        .ForEach(x => x.SetAttribute("Id", "_" + x.Attribute("Id").Value));
                };

            // The msi is signed before the bootstrapper takes it as PrimaryFile, so the exe embeds
            // the signed msi.
            project.BuildMsi();
            SignBase.SignFile(setupMsiFullPath);
            new NativeBootstrapperEx(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES"))
            {
                PrimaryFile = setupMsiFullPath,
                PrerequisiteFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\dotNetFx40_Full_x86_x64.exe",
                OutputFile = setupExeFullPath,
                PrerequisiteRegKeyValue = ProductCodeLocal + ">RT>HKLM:SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full:Version"
            }.Build(300000);
        }

        /// <summary>
        /// On uninstall, the autorun value is removed and the running process stopped, and any
        /// error is swallowed so removal goes on. On install on XP or later, a Windows Installer
        /// older than 4.5 triggers install_Msi with the bundle chosen by XP_2003: 0 gives the XP
        /// bundle, 1 the server bundle, and -1 or any other value runs nothing.
        /// </summary>
        private static void ProjectRT_Load(SetupEventArgs e)
        {
            if (e.IsUninstalling)
            {
                try
                {
                    WixHlpCommon.DelRegValueFromAutorun();
                    WixHlpCommon.StopMPLC();
                }
                catch (Exception)
                {
                }
            }
            // When not installing, or when the version check fails, the method returns here
            // without touching e.Result.
            if (!e.IsInstalling || !WixHlpCommon.WinVerCorrect(WixHlpCommon.WinVersion.XP))
                return;
            if (!WixHlpCommon.IsMsi45orHigher())
            {
                switch (WixHlpCommon.XP_2003())
                {
                    case -1:
                        break;
                    case 0:
                        install_Msi(e, true);
                        break;
                    case 1:
                        install_Msi(e, false);
                        break;
                    default:
                        break;
                }
            }
            e.Result = ActionResult.Success;
        }

        /// <summary>
        /// Shares the version logic with ProjectRT_Load but only for installs. Unlike
        /// ProjectRT_Load, it rejects a Windows version below XP with a message, a Failure result
        /// and WixHlpCommon.Exit.
        /// </summary>
        private static void Project_UILoaded(SetupEventArgs e)
        {
            if (!e.IsInstalling)
                return;
            if (WixHlpCommon.WinVerCorrect(WixHlpCommon.WinVersion.XP))
            {
                if (!WixHlpCommon.IsMsi45orHigher())
                {
                    switch (WixHlpCommon.XP_2003())
                    {
                        case -1:
                            break;
                        case 0:
                            install_Msi(e, true);
                            break;
                        case 1:
                            install_Msi(e, false);
                            break;
                        default:
                            break;
                    }
                }
                e.Result = ActionResult.Success;
            }
            else
            {
                MessageBox.Show(@"Устанолвка возможна на ОС не ниже Windows XP");

                e.Result = ActionResult.Failure;
                WixHlpCommon.Exit();
            }
        }

        /// <summary>
        /// Entry points for the two ElevatedManagedAction entries in BuildSetup. Each runs its
        /// MonitorHlp call through session.HandleErrors with the INSTALLDIR property and the
        /// RTClient version kind.
        /// </summary>
        public class CustomActions
        {
            [CustomAction]
            public static ActionResult OnInstallRTClient(Session session)
            {
                return session.HandleErrors(() => { MonitorHlp.OnInstall(session.Property("INSTALLDIR"), WixHlpCommon.SCADAVersion.RTClient); });
            }

            [CustomAction]
            public static ActionResult OnUninstallRTClient(Session session)
            {
                return session.HandleErrors(() => { MonitorHlp.OnUnInstall(session.Property("INSTALLDIR"), WixHlpCommon.SCADAVersion.RTClient); });
            }
        }

        /// <summary>
        /// Repeats the Windows Installer 4.5 check, so it does nothing once a newer version is
        /// present. Otherwise it writes the chosen embedded bundle to a temp path with an .exe
        /// extension, runs it with /passive /norestart, waits for it to exit, then asks the user to
        /// restart the installer and ends this run with Failure.
        /// </summary>
        private static void install_Msi(SetupEventArgs e, bool XP)
        {
            if (WixHlpCommon.IsMsi45orHigher())
                return;
            string pathToMsi = Path.ChangeExtension(Path.GetTempFileName(), ".exe");
            string msiBundle;
            if (XP)
            {
                msiBundle = "XP_MSI.exe";
            }
            else
            {
                msiBundle = "Server_MSI.exe";
            }
            // The bundle name goes through Expand before the lookup, so it must resolve to the Id
            // under which BuildSetup embedded the Binary.
            var nameMsiExecute = msiBundle.Expand();
            e.Session.SaveBinary(nameMsiExecute, pathToMsi);
            System.Diagnostics.Process injectedProcess = System.Diagnostics.Process.Start(pathToMsi, "/passive /norestart");
            injectedProcess.WaitForExit();
            MessageBox.Show("Перезапустите инсталлятор");

            e.Result = ActionResult.Failure;
            WixHlpCommon.Exit();
        }

        /// <summary>
        /// Runs only for installs. It turns the placeholder properties into real folders: the
        /// install dir for the server target and WDClient, and AppData subfolders for the roaming
        /// server, work and error-report directories. Any exception sets Failure and is written to
        /// the session log instead of being rethrown.
        /// </summary>
        private static void Project_BeforeInstall(SetupEventArgs e)
        {
            if (e.IsInstalling)
            {
                try
                {
                    e.Session.Log("-------------");
                    e.Session["MASTERPLCSERVERTARGET"] = e.Session["INSTALLDIR"];
                    e.Session.Log(e.Session["MASTERPLCSERVERTARGET"]);
                    // ApplicationData is resolved in the installing process, so it points at the
                    // roaming folder of the user running the installer. MASTERPLCSERVERFORROAMING
                    // was fixed at build time from the project name.
                    e.Session["MASTERPLCSERVER"] = Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData) + "\\AlvaVio\\" + e.Session["MASTERPLCSERVERFORROAMING"]
                                                   + "\\";
                    e.Session.Log(e.Session["MASTERPLCSERVER"]);
                    e.Session["MASTERPLCAPPDATAWORKDIR"] =
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\AlvaVio\\";
                    e.Session.Log(e.Session["MASTERPLCAPPDATAWORKDIR"]);
                    e.Session["WDClient"] = e.Session["INSTALLDIR"];
                    e.Session.Log(e.Session["WDClient"]);
                    e.Session["ERRORREPORTSROAMING"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\AlvaVio\ErrorReports\";
                    e.Session.Log(e.Session["ERRORREPORTSROAMING"]);

                    // e.InstallDir is concatenated with the file name directly, which relies on
                    // Windows Installer directory values ending with a backslash. The autorun
                    // value name carries the product suffix, so installs with different suffixes
                    // register separate entries.
                    WixHlpCommon.SetRegValueToAutorun(e.InstallDir + "SolreVel.exe", "SolreVel_" + e.Session["PRODUCTSUFFIX"]);
                    e.Session.Log(e.InstallDir + "run_hmi.lnk");
                    e.Session.Log("Все переменные присвоены верно");
                }
                catch (Exception ex)
                {
                    e.Result = ActionResult.Failure;
                    e.Session.Log("Project_BeforeInstall error:");
                    e.Session.Log(ex.Message);
                }
            }
        }

        /// <summary>
        /// Adds ten named components, each paired with a folder path from pathVariables. Several
        /// components share the bare INSTALLDIR path, and only their names tell them apart.
        /// </summary>
        private void PrepareComponents()
        {
            allComponents.Add(new WixCommon.Component("AppDataFiles",
                pathVariables.GetPathByDynFolder("AppDataFolder") + "AlvaVio\\MasterPLCHMI"));
            allComponents.Add(new WixCommon.Component("BinFiles",
                pathVariables.GetPathByDynFolder("INSTALLDIR") + "\\bin"));
            allComponents.Add(new WixCommon.Component("DesktopShortcut",
                pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new WixCommon.Component("DocFiles",
                pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new WixCommon.Component("DynConfigFiles",
                pathVariables.GetPathByDynFolder("INSTALLDIR") + "\\bin\\Config"));
            allComponents.Add(new WixCommon.Component("DynFiles",
                pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new WixCommon.Component("NewComponent1",
                pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new WixCommon.Component("ProjectEditor.exe",
                pathVariables.GetPathByDynFolder("INSTALLDIR") + "\\bin"));
            allComponents.Add(new WixCommon.Component("RootFiles",
                pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new WixCommon.Component("StartMenuShortcuts",
                pathVariables.GetPathByDynFolder("INSTALLDIR")));
            
        }
    }
}

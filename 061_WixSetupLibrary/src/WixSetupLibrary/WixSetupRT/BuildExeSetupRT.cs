/*
 * Builds the RT installer in three stages. First it reads a BuildConfig from XML and copies the
 * project folder into a fresh build folder. It rewrites properties in the listed files and stages
 * the runtime files, the OPC Core package and the Guardant drivers under a random temp folder. It
 * then uses WixSharp to build and sign an MSI and wraps it in a bootstrapper exe with a .NET 4
 * prerequisite, rebuilding until InstallCheck passes. The static handlers run inside the finished
 * installer: they check the OS and MSI version, can extract and run an embedded MSI 4.5 package,
 * and fill directory properties from INSTALLDIR and AppData. The instance field pathVariables, the
 * static StaticPath.ProductName and CurrentBuildConfig carry state between the steps.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using WixSetupLibrary.WixCommon;
using Microsoft.Build.Framework;
using System;
using System.Collections.Generic;
using WixSharp;
using System.Windows.Forms;
using System.Diagnostics;
using WixSharp.UI.Forms;
using Microsoft.Deployment.WindowsInstaller;
using WixSetupLibrary.WixSetupRT.Dialogs;
using File = System.IO.File;
namespace WixSetupLibrary.WixSetupRT
{
    /// <summary>
    /// Only BuildSetupExe does any work; the constructors just store values, and BuildSetup and
    /// PrepareComponent are called from it in a fixed order.
    /// </summary>
    public class BuildExeSetupRT : BuildClass
    {
        /// <summary>
        /// Created in BuildSetupExe from the project's folder, so it must exist before
        /// PrepareComponent and BuildSetup, which read every source path from it; PathVariables
        /// entries in the config re-point its folders partway through the build.
        /// </summary>
        private StaticPath pathVariables;

        /// <summary>
        /// Создает экземпляр класса Setup.exe
        /// </summary>
        /// <param name="ProjectPath"></param>
        public BuildExeSetupRT(string projectPath, string productSuffix, string productVersion, string config, string release, ITaskItem configItem, BuildConfig buildConfig)
        {
            // These are stored only; buildConfig is replaced in BuildSetupExe by the configuration
            // read from ConfigItem or from the fallback path.
            ProductSuffix = productSuffix;
            ProjectPath = projectPath;
            Config = config;
            Release = release;
            ProductVersion = productVersion;
            ConfigItem = configItem;
            CurrentBuildConfig = buildConfig;
        }
        /// <summary>
        /// Leaves every property at its default; with ConfigItem null, BuildSetupExe opens the
        /// fixed fallback configuration file.
        /// </summary>
        public BuildExeSetupRT()
        {
        }

        /// <summary>
        /// Создает setup.exe с помощью WixSharp
        /// </summary>
        public override string BuildSetupExe()
        {
            // Any exception from here on reaches the catch block at the end, which prints it and
            // rethrows a new Exception carrying only its message.
            try
            {
                string setupFileName, MainFolder;

                //чуть ниже инициализация файла с конфигурацией (настройки)
                using (FileStream configStream = File.OpenRead(ConfigItem == null ? @"C:\MS4\Main\Source\AlvaVio.Framework\Setup\Russian\BuildConfigs\SelbeLia4D.xml" : ConfigItem.ItemSpec))
                {
                    // The deserialized object overwrites CurrentBuildConfig, so whatever the
                    // constructor received is not used from here on.
                    XmlSerializer ser = new XmlSerializer(typeof(BuildConfig));
                    CurrentBuildConfig = (BuildConfig)ser.Deserialize(configStream);
                }
  
 
                //
                // Задаем переменные для параметров
                //
                string ProductName = CurrentBuildConfig.ProductName + " " + ProductSuffix;
                // Example: product name "Demo+" with suffix "01" gives ProductName "Demo+ 01" and
                // setupFileName "Demo+ RT 01", which names the msi and exe.
                setupFileName = CurrentBuildConfig.ProductName + " RT " + ProductSuffix;

                // Continuing the example, "Demo+ 01" becomes "Demo 01"; this plus-free name is
                // used for the static product name and for the build folder.
                string nameWithoutPlus = ProductName.Replace("+", "");
                // The value is static, so it is shared by every instance and is set here before
                // StaticPath is constructed.
                StaticPath.ProductName = nameWithoutPlus;
                //static переменная в классе StaticPath содержит название продукта
                
                MainFolder = Path.GetDirectoryName(ProjectPath);
                //находим путь к директории setup
                pathVariables = new StaticPath(MainFolder);
               
                //Здесь будет установщик
                string setupFolderFullPath =
                    Path.Combine(pathVariables.GetPathByDynFolder("ISProjectDataFolder"), this.Config, Release);
                // The msi, exe and RT.log all end up in the DiskImages\DISK1 folder under the
                // project data folder, the configuration name and the release name.
                setupFolderFullPath = Path.Combine(setupFolderFullPath, @"DiskImages\DISK1");
                //если DebugVersion =true в файл RT.log будут добавляться сообщения
                if (this.DebugVersion)
                {
                    // The old log is deleted so that RT.log holds only the messages from this run.
                    BuildLog.pathToLog = setupFolderFullPath + @"\RT.log";
                    if (File.Exists(BuildLog.pathToLog))
                    {
                        File.Delete(BuildLog.pathToLog);
                    }
                }
                //вывод сообщения в RT.log
                if (this.DebugVersion)
                    BuildLog.AddLine(pathVariables.ISProjectFolder());
                // The build folder sits beside MainFolder, under its parent directory; for
                // example, MainFolder C:\src\Setup gives C:\src\Demo 01.
                string buildFolder = Path.Combine(Path.GetDirectoryName(MainFolder), nameWithoutPlus);//directory build
                // A previous build folder is first emptied file by file, which is logged in debug
                // mode, and then removed recursively, so that Share.Copy starts from an empty
                // target.
                if (Directory.Exists(buildFolder))
                {
                    //если директория сборки есть то можно провести чистку
                    if (this.DebugVersion)
                    {
                        BuildLog.AddLine(buildFolder);
                        BuildLog.AddLine("Удаление файлов из директории сборки");
                        BuildLog.AddLine("----------------------------");
                    }
                    //Удаление файлов по маске
                    WixHlpCommon.DeleteFilesByMask(
                        buildFolder,
                         "*.*",
                        this.DebugVersion);
                    // These lines only close the log block that was opened before the deletion.
                    if (this.DebugVersion)
                    {
                        BuildLog.AddLine("----------------------------");
                        BuildLog.AddLine("Удаление файлов из директории сборки завершено");
                        BuildLog.AddLine("");
                    }
                    // The recursive delete also removes the subfolders that DeleteFilesByMask left
                    // behind.
                    Directory.Delete(buildFolder, true);
                }
                //
                // создаем директорию сборки и копируем объекты проекта 
                //
                Share.Copy(MainFolder, buildFolder, null);
                //
                //Выполним поиск папки "Temp"
                //
                string dirToBuild = Path.GetTempPath();//получаем полный путь к папке "Temp"
                //Генерируем случайное имя папки
                string dirName = Path.GetRandomFileName();
                // A random name rarely exists already, but if it does, the folder is removed so
                // that RootDir is created empty.
                if (Directory.Exists(Path.Combine(dirToBuild, dirName)))
                {
                    if (DebugVersion)
                    {
                        BuildLog.AddLine(Path.Combine(dirToBuild, dirName));
                    }
                    Directory.Delete(Path.Combine(dirToBuild, dirName), true);
                }
                //
                // создаем папку
                //
                DirectoryInfo RootDir = Directory.CreateDirectory(Path.Combine(dirToBuild, dirName));
                //папка RT, в которую будут выгружаться объекты установщика
                DirectoryInfo RTDir = Directory.CreateDirectory(Path.Combine(RootDir.FullName, "RT"));
                

                //
                // Создание директорий для компонентов OPC Core и Guardant
                //
                string opcCoreDir = Path.Combine(RootDir.FullName, "OPC_Core");
                // OPC_Core lies beside RT, not inside it, so its msi is not among the RT files
                // installed on the target. BuildSetup embeds it as a Binary instead.
                WixHlpCommon.IsDirectoryExist(opcCoreDir);//если информация о данной директории не имеется создаем ее
                // GuardantDrivers lies inside RTDir, the folder whose contents BuildSetup
                // installs.
                string guardantDrivers = Path.Combine(RTDir.FullName, "GuardantDrivers");
                WixHlpCommon.IsDirectoryExist(guardantDrivers);//если информация о данной директории не имеется создаем ее
                //
                // Копирование конфигурационных файлов и настройка их параметров
                //
                //если есть файлы для подстановки свойств
                if (CurrentBuildConfig.ResolvePropsInFiles != null)
                {
                    // Each entry is a path relative to buildFolder. The whole file is read into
                    // memory, its properties are resolved, and then it is overwritten in place.
                    foreach (string file in CurrentBuildConfig.ResolvePropsInFiles)
                    {
                        string filePath = Path.Combine(buildFolder, file);
                        // File.CreateText below cannot overwrite a read-only file, so the
                        // attribute is cleared first.
                        Share.RemoveReadonly(filePath);
                        string replace;
                        // Считываем весь файл
                        using (StreamReader sr = File.OpenText(filePath))
                        {
                            // The reader is closed before the writer opens the same path;
                            // otherwise the file would still be locked.
                            replace = sr.ReadToEnd();
                        }
                        //меняем в файле свойства на значения из файла конфигурации
                        replace = WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, replace);
                        // Запись полученного контента в файл
                        using (StreamWriter sw = File.CreateText(filePath))
                        {
                            // CreateText truncates the file, so the resolved text fully replaces
                            // the old content.
                            sw.Write(replace);
                        }

                        // Переносим измененный MasterPLC.xml для версии RT
                        if (file.Contains("MasterPLC.xml"))
                        {
                            try
                            {
                                // The target may be read-only, so the attribute is cleared before
                                // File.Copy overwrites it.
                                Share.RemoveReadonly(pathVariables.GetPathByDynFolder("ISProjectFolder") + @"config\Settings\MasterPLC.xml");
                                File.Copy(filePath, pathVariables.GetPathByDynFolder("ISProjectFolder") + @"config\Settings\MasterPLC.xml", true);

                                // Only the first line of version.txt is used, trimmed. An empty
                                // file gives the placeholder text, while a missing file throws and
                                // lands in the catch below.
                                var version = (File.ReadAllLines(pathVariables.GetPathByDynFolder("ISProjectFolder") + @"..\..\..\Common\version.txt").FirstOrDefault() ?? "<ошибка при считывании версии>").Trim();
                                MonitorHlp.SetServiceData(
                                    RTDir.FullName,
                                    ProductSuffix,
                                    version,
                                    pathVariables.GetPathByDynFolder("ISProjectFolder") + @"config\Settings\MasterPLC.xml",
                                    null);
                            }
                            catch (Exception e)
                            {
                                // A failure in this block is only printed to the console, and the
                                // loop and the build carry on.
                                Console.WriteLine(e.Message + "!!!!!!!!!!!!!!!!!!!!!!");
                            }
                        }
                    }
                }


                //
                // Настройка переменных папок в зависимости от типа сборки
                //
                if (CurrentBuildConfig.PathVariables != null)
                {
                    foreach (VarConfig pathSettings in CurrentBuildConfig.PathVariables)
                    {
                        // This runs after the file rewriting above, so those steps used the
                        // original paths. PrepareComponent and every copy below see the re-pointed
                        // folders.
                        pathVariables.ChangeDynFolderPath(pathSettings.Name, WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, pathSettings.Value));
                    }
                }

                //
                // Настройка компонентов
                //
                //заполняет коллекцию allComponents
                PrepareComponent();
                // Each config component is matched by name against allComponents. Config names
                // with no match are skipped, and every component with a matching name is updated.
                if (CurrentBuildConfig.Components != null)
                {
                    foreach (ComponentConfig Component in CurrentBuildConfig.Components)
                    {
                        foreach (Component Компонент in allComponents)
                        {
                            if (Компонент.ComponentName == Component.Name)
                            {
                                // Destination is resolved the same way as file contents, so
                                // property placeholders in it are replaced.
                                if (Component.Destination != null)
                                    Компонент.InstallPath = WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, Component.Destination);
                                if (Component.DynFiles != null)
                                {
                                    // A null Exclude and a set Exclude both produce one DynFolder
                                    // per DynFiles entry; only the second argument differs.
                                    List<DynFolder> tmpDynFolders = new List<DynFolder>();
                                    foreach (DynFileConfig file in Component.DynFiles)
                                    {
                                        if (file.Exclude != null)
                                            tmpDynFolders.Add(new DynFolder(file.Folder, file.Exclude));
                                        else
                                            tmpDynFolders.Add(new DynFolder(file.Folder, null));
                                    }
                                    // The array replaces any DynFolders the component had rather
                                    // than adding to them.
                                    Компонент.DynFolders = tmpDynFolders.ToArray();
                                }
                            }
                        }
                    }
                }


                //выгружаем msi в ~Russian,а в Russian должна быть директория DiskImages
                WixHlpCommon.IsDirectoryExist(setupFolderFullPath);
                //
                // Копирование компонентов Guardant в директории сборки
                //
                File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\OPC Core Components Redistributable (x86)_105.msi", opcCoreDir + @"\OPCx86.msi");
                // These copies do not overwrite. They rely on opcCoreDir, guardantDrivers and
                // RTDir having been created empty above, and on the OPC package being renamed to
                // OPCx86.msi, the path BuildSetup embeds.
                File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\GrdDrivers.exe", guardantDrivers + @"\GrdDrivers.exe");
                // The service executable goes straight into RTDir, so it is installed with the
                // other runtime files.
                File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\mplc_service.exe", RTDir.FullName + @"\mplc_service.exe");


                // The help file comes from the deploy tree, not from the other-files folder, so
                // PATH_TO_DEPLOY must point to a built deploy folder.
                File.Copy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"), @"SelbeLia4D\bin\Config\Help\debug.chm"), RTDir.FullName + @"\debug.chm");

                //
                // Копирование файлов RT из папки под конфигурацию сборки
                //
                //файлы из deploy\MasterPLC\bin\Config\MasterPLC\WIN32\ в папку RT
                WixHlpCommon.DirectoryCopy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"), @"MasterPLC\bin\Config\MasterPLC\WIN32"), RTDir.FullName, true, null, this.DebugVersion);

                //файлы из deploy\HMI\bin\Config\MasterPLC\WIN32\ в папку RT
                WixHlpCommon.DirectoryCopy(Path.Combine(pathVariables.GetPathByDynFolder("PATH_TO_DEPLOY"), @"HMI\bin\Config\MasterPLC\WIN32"), RTDir.FullName, true, null, this.DebugVersion);

                // Files from the second DirectoryCopy land in the same RTDir as the first, so a
                // file present in both trees comes from the second.
                if (this.DebugVersion)
                {
                    BuildLog.AddLine(@"Путь выкладки " + setupFolderFullPath);
                }
                //
                // Создаем установщик
                //
                string ProjectName = setupFileName;
                // The leading backslash lets BuildSetup append this name directly to the Program
                // Files path; the name is also stored in the BaseInstallDir property.
                string FolderForProgFilesName = @"\AlvaVio\" + ProjectName;
                // For "Demo+ RT 01" this gives DISK1\Demo+ RT 01.msi and DISK1\Demo+ RT 01.exe.
                // The msi path must match the file that BuildMsi writes into OutDir under the
                // project name.
                string setupMsiFullPath = setupFolderFullPath + @"\" + ProjectName + ".msi";
                string setupExeFullPath = setupFolderFullPath + @"\" + ProjectName + ".exe";
                // Both codes are strings from the config; BuildSetup parses them with new Guid,
                // which throws if either is not a valid GUID.
                string UpgradeCode = CurrentBuildConfig.UpgradeCodeRT;
                string ProductCode = CurrentBuildConfig.ProductCodeRT;
                // This is the config name without the suffix; BuildSetup uses it for the client
                // shortcut title.
                string ProductName1 = CurrentBuildConfig.ProductName;//название продукта для выкладки только, если нужно изменению не подлежит
                //
                // задаем количество билдов, которе проверит скрипт по результатам инсталяции
                //
                AllowedBuild = 5;
                //
                // размер установщика (на сколько предполагаем увеличение в процентах при его установке)
                //
                InstallMinSizeMb = 50;

                //
                // количество Mb установщика
                //
                long Size = 0;//измеряет размер каталога выкладки в байтах
                // The size is measured once, before the loop. It covers RootDir, that is RT plus
                // OPC_Core, and is written into the INSTALLSIZE property of every build.
                Size += WixHlpCommon.SizeInByte(RootDir.FullName);//размер в байтах
                //
                // Сборка и автоматический тест
                //
                do
                {
                    // Each pass rebuilds the msi and exe from scratch at the same paths,
                    // increments NumberOfBuilds and creates a new InstallCheck. The loop repeats
                    // while Check returns false, so when it stops depends entirely on
                    // InstallCheck.
                    BuildSetup(setupFileName,//имя файла установщика без расширения
                        FolderForProgFilesName,//название каталога объектов установщика
                        RTDir,//папка с выгружаемыми объектами Runtime
                        opcCoreDir,//папка с OPC Core
                        ProductName1,//название продукта
                        UpgradeCode,//UpgradeCode объекта SelbeLia4D
                        ProductCode,//ProductCode объекта SelbeLia4D
                        setupFolderFullPath,//папка выкладки
                        setupMsiFullPath,//полный путь к msi
                        setupExeFullPath,//полный путь к exe
                        Size);//Размер временного каталога сборки

                    // The counter is raised after each build so that InstallCheck receives the
                    // number of builds finished so far.
                    NumberOfBuilds++;

                    CheckAllInstall = new InstallCheck(setupExeFullPath, setupMsiFullPath, AllowedBuild, NumberOfBuilds, InstallMinSizeMb);
                } while (!CheckAllInstall.Check());
                // GoodName is computed from the exe path and the suffix, and its result is the
                // value this method returns.
                string goodName = WixHlpCommon.GoodName(setupExeFullPath, ProductSuffix);
                if (DebugVersion)
                {
                    // These lines open the log block for the temp cleanup below.
                    BuildLog.AddLine(@"Удаление временных файлов");
                    BuildLog.AddLine("----------------------------");
                }

                //
                // удаление временных файлов из папки RootDir
                //
                if (DebugVersion)
                {
                    // RootDir is removed only after the loop ends, since every pass rebuilds from
                    // its contents.
                    BuildLog.AddLine(RootDir.FullName);
                }
                //удаление временных файлов из папки RootDir по маске *.*
                WixHlpCommon.DeleteFilesByMask(
                    RootDir.FullName,
                     "*.*",
                    DebugVersion
                    );

                // These lines close the cleanup log block.
                if (DebugVersion)
                {
                    BuildLog.AddLine("----------------------------");
                    BuildLog.AddLine(@"Временные файлы удалены");
                    BuildLog.AddLine("");
                }
                //удаление директории RootDir
                Directory.Delete(RootDir.FullName, true);
                // The caller receives the name produced by GoodName, not the setupExeFullPath that
                // was built.
                return goodName;
            }
            catch (Exception e)
            {
                // The full exception, including its type and stack, goes to the console; callers
                // get a plain Exception with the same message.
                System.Console.WriteLine(e);
                throw new System.Exception(e.Message);
            }

        }
        /// <summary>
        /// Создаем установщик на основе файла с настройками
        /// </summary>
        /// <param name="ProjectName">название проектf</param>
        /// <param name="FolderForProgFilesName">путь к файлам приложения</param>
        /// <param name="RTDir">папка с объектами структуры выкладки msi</param>
        /// <param name="ProductNameLocal">название продукта</param>
        /// <param name="UpgradeCodeLocal">код типа MSI</param>
        /// <param name="ProductCodeLocal">код продукта типа MSI</param>
        /// <param name="setupFolderFullPath">конечный путь выгрузки установочного файла для готового продукта</param>
        /// <param name="setupMsiFullPath">полный путь к выгружаемому объекту Setup.msi</param>
        /// <param name="setupExeFullPath">полный путь к выгружаемому объекту Setup.exe</param>
        void BuildSetup(string ProjectName, string FolderForProgFilesName, DirectoryInfo RTDir, string opcCoreDir, string ProductNameLocal, string UpgradeCodeLocal, string ProductCodeLocal, string setupFolderFullPath, string setupMsiFullPath, string setupExeFullPath, long installSize)
        {
            //
            // Название итогового установщика получается в свойствах самого проекта
            //
            var project = new ManagedProject(ProjectName,
                              new Dir(new Id("INSTALLDIR"), 
                                      ((WixHlpCommon.x86()) ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)) + 
                                        FolderForProgFilesName,
                                  new WixEntity[]
                                  { 
                                      new Files(RTDir.FullName + @"\*.*"), 
                                      new ExeFileShortcut(new Id("a13"), "Uninstall", "[SystemFolder]msiexec.exe", "/x [ProductCode]"),
                                  }
                                 ),
                              new Property("FileName", ProjectName),
                              new Property("NameWithSuffix", WixHlpCommon.removeEmpty(ProjectName)),
                              new Property("MASTERPLCSERVERFORROAMING", WixHlpCommon.removeEmpty(ProjectName)),
                              new Property("MASTERPLCAPPDATAWORKDIR", " "),
                              new Property("INSTALLSIZE", installSize.ToString()),
                              new Property("MASTERPLCSERVER", " "),
                              new Property("MASTERPLCSERVERTARGET", " "),
                              new Property("WDClient", " "),
                              new Property("BaseInstallDir", FolderForProgFilesName),//имя каталога для объектов установщика
                              new Property("ERRORREPORTSROAMING", " "),
                              new Property("InstallPrivileges", "elevated"),
                              new Property("InstallScope", "perMachine"),
                              new Property("AdminImage", "yes"),
                              new Dir(new Id("MASTERPLCSERVER"), "SomeNameForDir"
                                  ),
                              new Dir(new Id("MASTERPLCAPPDATAWORKDIR"), "SomeDir",
                                  new WixSharp.File(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\ErrorReport_exe.exe"),
                                  new WixSharp.File(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\Ionic.Zip.dll")),
                              new Dir(new Id("ERRORREPORTSROAMING"), "SomeDir1"),
                              new Dir(@"%ProgramMenu%\Alvavio\" + ProjectName + @"\", //пункт меню Пуск
                                  new ExeFileShortcut(new Id("a4"), ProjectName, @"[MASTERPLCSERVERTARGET]SolreVel.exe", "") { IconFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\275.ico" },
                                  new ExeFileShortcut(new Id("a12"), ProductNameLocal + " Client", @"[WDClient]SelbeLia4DClient.exe", "http://127.0.0.1:8043") { WorkingDirectory = "WDClient" },
                                  new ExeFileShortcut(new Id("g112"), "Отчет об ошибках", @"[MASTERPLCAPPDATAWORKDIR]ErrorReport_exe.exe", @"""[MASTERPLCSERVER]"" ""[ERRORREPORTSROAMING]""")
                                  ),
                              new Property("ALLOWDESCTOPCHECK", "no"),
                              new Binary(new Id("OPCx86.msi"), opcCoreDir + @"\OPCx86.msi"),
                              new Binary(new Id("En_Lic_File_RT"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\RT_En.rtf"),
                              new Binary(new Id("GrdDrivers.exe"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\GrdDrivers.exe"),
                              new Binary(new Id("Server_MSI.exe"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\Server_MSI.exe"),
                              new Binary(new Id("XP_MSI.exe"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\XP_MSI.exe"),
                              new Property("ALLUSERS", "1"),
                              new Property("PRODUCTSUFFIX", ProductSuffix),
                              new ElevatedManagedAction(new CustomActionMethod(CustomActions.OnInstallRT),
                                  Return.asyncNoWait,
                                  When.After,
                                  Step.InstallFiles,
                                  Condition.Always),
                              new ElevatedManagedAction(new CustomActionMethod(CustomActions.OnUninstallRT),
                                  Return.asyncWait,
                                  When.Before,
                                  Step.RemoveFiles,
                                  Condition.BeingRemoved))
            {
                // GUID and UpgradeCode both come from the upgrade code, and ProductId comes from
                // the fixed product code, so every build from one config has the same codes.
                // Directories such as MASTERPLCSERVER are declared above with ids equal to the
                // properties that project_BeforeInstall sets, because in MSI a directory id is
                // also a property.
                GUID = new Guid(UpgradeCodeLocal),
                UpgradeCode = new Guid(UpgradeCodeLocal),
                ProductId = new Guid(ProductCodeLocal),
                ManagedUI = new ManagedUI(),
            };
            // project_UILoaded handles both UILoaded and Load. Load also gets ProjectRT_Load
            // below, so at Load both version checks run.
            project.UILoaded += new ManagedProject.SetupEventHandler(project_UILoaded);
            project.Load += new ManagedProject.SetupEventHandler(project_UILoaded);
            project.Language = "ru-RU";
            project.Version = new Version(ProductVersion);
            project.BackgroundImage = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\D1.png";
            project.BannerImage = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\B1.png";
            // NoModify and NoRepair hide the Change and Repair options for the product in the list
            // of installed programs.
            project.ControlPanelInfo.NoModify = true;
            project.ControlPanelInfo.NoRepair = true;
            project.ControlPanelInfo.Manufacturer = "AlvaVio";
            project.ControlPanelInfo.UrlInfoAbout = "http://www.vendor.example";
            project.ControlPanelInfo.Contact = "support@vendor.example";
            // The licence text comes from the project folder, while the images and icons come from
            // the other-files folder.
            project.LicenceFile = pathVariables.GetPathByDynFolder("ISProjectFolder") + @"config\Help\License.rtf";
            project.ControlPanelInfo.ProductIcon = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\246.ico";

            // The dialogs are shown in this order during install; the last dialog before
            // ExitDialogRT is the one that follows progress.
            project.ManagedUI.InstallDialogs
                .Add<WelcomeDialogRT>()
                .Add<LicenceDialogRT>()
                .Add<InstallDirDialogRT>()
                .Add<ProgressDialogRT>()
                .Add<InstallListForm>()
                .Add<ExitDialogRT>();
            // Maintenance runs show only this one dialog.
            project.ManagedUI.ModifyDialogs
                .Add<ModifyDialogRT>();

            // BuildMsi writes ProjectName.msi here, which is the file that setupMsiFullPath names
            // and SignFile signs.
            project.OutDir = setupFolderFullPath;

            project.BeforeInstall += project_BeforeInstall;
            project.Load += new ManagedProject.SetupEventHandler(ProjectRT_Load);
            // Every generated element whose Id starts with "." gets "_" prepended; for example,
            // ".config" becomes "_.config".
            project.WixSourceGenerated += doc =>
            {
                //we have to do ID renaming as early MSIs cannot handle well "." prefixes
                //even for secondary files
                doc.Descendants()
                   .Where(x => x.HasAttribute("Id", value => value.StartsWith(".")))
                   .ForEach(x => x.SetAttribute("Id", "_" + x.Attribute("Id").Value));
            }; //better to have valid names for files

            // The order matters: build the msi, sign it, then wrap the signed msi in the
            // bootstrapper.
            project.BuildMsi();
            WixSetupLibrary.Sign.SignBase.SignFile(setupMsiFullPath);

            // The bootstrapper runs the .NET 4 prerequisite file and then the signed msi, and
            // writes setupExeFullPath. Its registry key string is the product code, "RT" and the
            // path to the Full:Version value, joined with ">".
            new Bootstrapper.NativeBootstrapperEx(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES"))
            {
                PrimaryFile = setupMsiFullPath,
                PrerequisiteFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + @"\dotNetFx40_Full_x86_x64.exe",
                OutputFile = setupExeFullPath,//For setup.exe
                PrerequisiteRegKeyValue = ProductCodeLocal + ">RT>HKLM:SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4" +
                                                            @"\Full:Version"
            }.Build(300000);
        }

        /// <summary>
        /// Runs at Load. On uninstall it removes the autorun value and stops the service, ignoring
        /// any exception so that removal can go on. On install it repeats the MSI 4.5 check from
        /// project_UILoaded, without its message-and-exit branch.
        /// </summary>
        static void ProjectRT_Load(SetupEventArgs e)
        {
            if (e.IsUninstalling)
            {
                try
                {
                    WixHlpCommon.DelRegValueFromAutorun();
                    WixHlpCommon.StopMPLC();
                }
                catch (Exception) { }
            }
            
            if (e.IsInstalling)
            {
                // The MSI runtime package is chosen only when WinVerCorrect passes and the
                // installed MSI is below 4.5. XP_2003 returning 0 picks XP_MSI.exe, 1 picks
                // Server_MSI.exe, and -1 or any other value installs nothing.
                if (WixHlpCommon.WinVerCorrect(WixHlpCommon.WinVersion.XP))
                {
                    if (!WixHlpCommon.IsMsi45orHigher())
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
                            default: break;
                        }
                    e.Result = ActionResult.Success;
                }
            }
          

        }

        /// <summary>
        /// Also handles Load. Unlike ProjectRT_Load, it stops the installer with a message when
        /// WinVerCorrect fails for XP.
        /// </summary>
        static void project_UILoaded(SetupEventArgs e)
        {
            if (e.IsInstalling)
            {
                if (WixHlpCommon.WinVerCorrect(WixHlpCommon.WinVersion.XP))
                {
                    if (!WixHlpCommon.IsMsi45orHigher())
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
                            default: break;
                        }
                    e.Result = ActionResult.Success;
                }
                else
                {
                    // The result is set to Failure before Exit so that the session reports the
                    // stop as a failed run.
                    MessageBox.Show("Устанолвка возможна на ОС не ниже Windows XP");
                    e.Result = ActionResult.Failure;
                    WixHlpCommon.Exit();
                }
            }
        }


        /// <summary>
        /// Подготовка Installer 4.5 Kb942288 и Msi 4.5
        /// </summary>
        /// <param name="e"></param>
        /// <param name="XP"></param>
        static void install_Msi(SetupEventArgs e, bool XP)
        {
            // This repeats the callers' check, so the method is a no-op wherever MSI 4.5 or higher
            // is already present.
            if (WixHlpCommon.IsMsi45orHigher())
                return;
            // GetTempFileName creates an empty .tmp file. ChangeExtension only changes the name,
            // so the exe is written to a separate path beside that file.
            string exePath = Path.ChangeExtension(Path.GetTempFileName(), ".exe");
            string namexe;
            
            if (XP)
                namexe = "XP_MSI.exe";
            else
                namexe = "Server_MSI.exe";

            // The name matches the Binary Id given in BuildSetup after Expand, so SaveBinary
            // extracts that embedded executable from the running package.
            var file = namexe.Expand();
            e.Session.SaveBinary(file, exePath);
            // The package runs without a restart prompt, and the call blocks until it exits.
            Process.Start(exePath, "/passive /norestart").WaitForExit();
            // After installing the runtime, the user must start the installer again; this run ends
            // with Failure.
            MessageBox.Show("Перезапустите инсталлятор");
            e.Result = ActionResult.Failure;
            WixHlpCommon.Exit();
        }

        /// <summary>
        /// Задание переменных, которые будут записаны в файл журнала
        /// </summary>
        /// <param name="e"></param>
        static void project_BeforeInstall(SetupEventArgs e)
        {
            // Runs only when installing. It fills the directory properties that BuildSetup
            // declared with a single-space value, so the files and shortcuts tied to them resolve
            // to real folders.
            if (e.IsInstalling)
            {
                try
                {
                    e.Session.Log("-------------");
                    // MSI directory properties end with a backslash; for example, INSTALLDIR
                    // "C:\Apps\X\" makes WDClient below "C:\Apps\X\client\".
                    e.Session["MASTERPLCSERVERTARGET"] = e.Session["INSTALLDIR"];
                    e.Session.Log(e.Session["MASTERPLCSERVERTARGET"]);
                    // MASTERPLCSERVERFORROAMING was set at build time to removeEmpty(ProjectName),
                    // so each product name gets its own folder under the roaming AppData
                    // subfolder.
                    e.Session["MASTERPLCSERVER"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\AlvaVio\" + e.Session["MASTERPLCSERVERFORROAMING"] + @"\";
                    e.Session.Log(e.Session["MASTERPLCSERVER"]);
                    e.Session["MASTERPLCAPPDATAWORKDIR"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\AlvaVio\";
                    e.Session.Log(e.Session["MASTERPLCAPPDATAWORKDIR"]);
                    e.Session["WDClient"] = e.Session["INSTALLDIR"] + @"client\";
                    e.Session.Log(e.Session["WDClient"]);
                    e.Session["ERRORREPORTSROAMING"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\AlvaVio\ErrorReports\";
                    e.Session.Log(e.Session["ERRORREPORTSROAMING"]);
                    // The autorun value name includes PRODUCTSUFFIX, so installs with different
                    // suffixes get separate entries.
                    WixHlpCommon.SetRegValueToAutorun(e.InstallDir + "SolreVel.exe", "SolreVel_" + e.Session["PRODUCTSUFFIX"]);
                    e.Session.Log(e.InstallDir + @"run_hmi.lnk");
                    e.Session.Log("Все переменные присвоены верно");
                }
                catch (Exception e1)
                {
                    // Any exception while setting properties fails the install, and the message is
                    // written to the MSI log.
                    e.Result = ActionResult.Failure;
                    e.Session.Log("Project_BeforeInstall error:");e.Session.Log(e1.Message);
                }
            }
        }

        /// <summary>
        /// Заполнение таблицы setup.exe-компонентов
        /// </summary>
        private void PrepareComponent()
        {
            // Each call appends ten components. The paths come from pathVariables as they stand at
            // call time, after the PathVariables changes. BuildSetupExe then matches config
            // components to these entries by name.
            allComponents.Add(new Component("AppDataFiles", pathVariables.GetPathByDynFolder("AppDataFolder") + @"AlvaVio\MasterPLCHMI"));
            allComponents.Add(new Component("BinFiles", pathVariables.GetPathByDynFolder("INSTALLDIR") + @"\bin"));
            allComponents.Add(new Component("DesktopShortcut", pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new Component("DocFiles", pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new Component("DynConfigFiles", pathVariables.GetPathByDynFolder("INSTALLDIR") + @"\bin\Config"));
            allComponents.Add(new Component("DynFiles", pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new Component("NewComponent1", pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new Component("ProjectEditor.exe", pathVariables.GetPathByDynFolder("INSTALLDIR") + @"\bin"));
            allComponents.Add(new Component("RootFiles", pathVariables.GetPathByDynFolder("INSTALLDIR")));
            allComponents.Add(new Component("StartMenuShortcuts", pathVariables.GetPathByDynFolder("INSTALLDIR")));
        }
    }
}

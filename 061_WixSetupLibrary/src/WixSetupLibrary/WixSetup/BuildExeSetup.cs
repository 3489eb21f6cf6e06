/*
 * Builds a self-extracting installer for a desktop product from an XML build configuration.
 * BuildSetupExe reads the configuration, using a fixed default file when no ConfigItem is passed.
 * It copies the project directory beside itself under the product name and stages the files to
 * install in a new random folder under %TEMP%, split into InstallDir, appDataFolder and ComDir
 * subtrees. Components registered by PrepareComponents are matched by name to configuration
 * entries, which can override their destination and source folders, and are then copied into the
 * staging tree. BuildSetup turns that tree into a WixSharp managed MSI, signs it and wraps it into
 * an exe, and this repeats until an InstallCheck accepts the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Build.Framework;
using Microsoft.Deployment.WindowsInstaller;
using WixSetupLibrary.Bootstrapper;
using WixSetupLibrary.Sign;
using WixSetupLibrary.WixCommon;
using WixSetupLibrary.WixSetup.Dialogs;
using WixSetupLibrary.WixSetupRT.Dialogs;
using WixSharp;
using File = System.IO.File;


namespace WixSetupLibrary.WixSetup
{
  /// <summary>
  /// Setup с запуском клиентской части
  /// </summary>
  public class BuildExeSetup : BuildClass
  {
    /// <summary>
    /// Resolves named dynamic folders such as INSTALLDIR, ISProjectFolder and the PATH_TO_* entries
    /// to real paths. It is created in BuildSetupExe from the project directory, and BuildSetup and
    /// PrepareComponents read it afterwards, so neither may run before it is assigned.
    /// </summary>
    private StaticPath pathVariables; // Пути к файлам

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="projectPath"></param>
    /// <param name="productSuffix"></param>
    /// <param name="productVersion"></param>
    /// <param name="config"></param>
    /// <param name="release"></param>
    /// <param name="configItem"></param>
    public BuildExeSetup(string projectPath, string productSuffix, string productVersion, string config, string release, ITaskItem configItem, BuildConfig buildConfig)
    {
      // Only stores the arguments, and no file or directory is touched until BuildSetupExe runs.
      // The buildConfig passed here is replaced there by the configuration deserialized from disk.
      ProductSuffix = productSuffix;
      ProjectPath = projectPath;
      Config = config;
      Release = release;
      ProductVersion = productVersion;
      ConfigItem = configItem;
      CurrentBuildConfig = buildConfig;
    }

    /// <summary>
    /// Сборка Bundle
    /// зависит от файла конфигурации
    /// <param name="target">тип сборки</param>
    /// </summary>
    public override string BuildSetupExe()
    {
      // Any exception in the build is printed to the console and rethrown as a new Exception
      // carrying only the message, so callers get the text but not the original exception type.
      try
      {
        //По-умолчанию правим под рутовую
        using (FileStream configStream = File.OpenRead( ConfigItem == null ? "C:\\MS4\\Main\\Source\\AlvaVio.Framework\\Setup\\Russian\\BuildConfigs\\SelbeLia4D.xml" : ConfigItem.ItemSpec))
        {
          //Читаем переданный конфигурационный файл
          CurrentBuildConfig = (BuildConfig)new System.Xml.Serialization.XmlSerializer(typeof(BuildConfig)).Deserialize(configStream);
        }

        // Разбор шаблонов файлов, которые нужно заменить
        string fullProductName = CurrentBuildConfig.ProductName + " " + ProductSuffix;                      // Задание имени архива
        // Plus signs are stripped so the name can serve as a folder name. For example, product
        // name "X" with suffix "+RT" gives "X +RT" as fullProductName, which is later used for the
        // msi and exe names, but "X RT" here.
        string prName = fullProductName.Replace("+","");
        // This assignment goes to a static member, so every StaticPath use shares the name, and it
        // is set before the instance is created from the project directory below.
        StaticPath.ProductName = prName;
        // Получение пути к проекту
        string projectDirPath = Path.GetDirectoryName(ProjectPath);
        // Подготовка путей
        pathVariables = new StaticPath(projectDirPath);
        // Выкладка сборки
        string PathForSetup = Path.Combine(pathVariables.GetPathByDynFolder("ISProjectDataFolder"), Config, Release, "DiskImages\\DISK1");

        // Удаление лог-файла
        if (DebugVersion)
        {
          // In debug builds the log is written into the output disk image folder, and any log from
          // an earlier run is deleted so each build starts a fresh one.
          BuildLog.pathToLog = PathForSetup + "\\4D.log";
          if (File.Exists(BuildLog.pathToLog))
          {
            File.Delete(BuildLog.pathToLog);
          }
        }

        // Полный путь до установочных файлов
        string setupFolderFullPath = Path.Combine(Path.GetDirectoryName(projectDirPath), prName);

        // The earlier copy of the project under the product name is emptied file by file and then
        // removed with its subfolders. This lets Share.Copy start from an empty target so no stale
        // files carry over from a previous build.
        if (Directory.Exists(setupFolderFullPath))
        {
          if (DebugVersion)
          {
            BuildLog.AddLine(setupFolderFullPath);
            BuildLog.AddLine(pathVariables.ISProjectFolder());
            BuildLog.AddLine("Удаление файлов из директории сборки");
            BuildLog.AddLine("----------------------------");
          }
          // Удаляем все лишние файлы
          WixHlpCommon.DeleteFilesByMask(setupFolderFullPath, "*.*", DebugVersion);
          if (DebugVersion)
          {
            BuildLog.AddLine("----------------------------");
            BuildLog.AddLine("Удаление файлов из директории сборки завершено");
            BuildLog.AddLine("");
          }

          Directory.Delete(setupFolderFullPath, true);
        }


        // Копируем файлы в директорию
        Share.Copy(projectDirPath, setupFolderFullPath);

        // Получаем доступ к временной папке пользователя (%TEMP% для текущего юзера)
        string localTempPath = Path.GetTempPath();
        // Генерация имени для временной папки
        string tempDirName = System.IO.Path.GetRandomFileName();
        // GetRandomFileName only produces a name and creates nothing, so an existing folder with
        // that name is a leftover and is deleted before the staging tree is created.
        if (Directory.Exists(Path.Combine(localTempPath, tempDirName)))
        {
          if (DebugVersion)
          {
            BuildLog.AddLine(Path.Combine(localTempPath, tempDirName));
          }

          Directory.Delete(Path.Combine(localTempPath, tempDirName), true);
        }

        // Создаем и получем доступ к папке во временной директории
        DirectoryInfo tempDirInfo = Directory.CreateDirectory(Path.Combine(localTempPath, tempDirName));
        // Директория Profile
        DirectoryInfo appDataDir = Directory.CreateDirectory(Path.Combine(tempDirInfo.FullName, "appDataFolder"));
        // Директория установочного пути
        DirectoryInfo installDir = Directory.CreateDirectory(Path.Combine(tempDirInfo.FullName, "InstallDir"));
        // Директория COMDOCFFOLDER
        DirectoryInfo comDir = Directory.CreateDirectory(Path.Combine(tempDirInfo.FullName, "ComDir"));
        // Создаем пути для файлов и папок
        // OPC_COre
        string opcCoreDir = (Path.Combine(installDir.FullName, "OPC_Core"));
        // Создаем в AppData все требуемые директории
        WixHlpCommon.IsDirectoryExist(Path.Combine(appDataDir.FullName, "AlvaVio\\MasterPLCHMI"));
        // Создаем требуемые директории в InstallDir
        WixHlpCommon.IsDirectoryExist(Path.Combine(installDir.FullName, "bin"));
        // These folders must exist before the File.Copy calls further down, because File.Copy does
        // not create missing target directories.
        WixHlpCommon.IsDirectoryExist(Path.Combine(installDir.FullName, "bin\\Config"));
        WixHlpCommon.IsDirectoryExist(Path.Combine(installDir.FullName, "bin\\Config\\Settings"));
        WixHlpCommon.IsDirectoryExist(opcCoreDir);

        // Подменяем название и версию продукта в файлах
        if (CurrentBuildConfig.ResolvePropsInFiles != null)
        {
          // Each listed file is taken relative to the copied project folder, run through
          // ResolveProps with the configuration and suffix, and rewritten in place. A missing file
          // makes File.OpenText throw, which aborts the whole build through the outer catch.
          foreach (string fileName in CurrentBuildConfig.ResolvePropsInFiles)
          {
            string pathToFile = Path.Combine(setupFolderFullPath, fileName);
            Share.RemoveReadonly(pathToFile);
            string fileData;
            // The reader is disposed before File.CreateText reopens the same path for writing,
            // which would otherwise clash with the still-open handle.
            using (StreamReader streamReader = File.OpenText(pathToFile))
            {
              fileData = streamReader.ReadToEnd();
            }

            // The configuration is passed by ref, so ResolveProps is able to replace
            // CurrentBuildConfig itself, and later calls would then see that instance.
            fileData = WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, fileData);

            // File.CreateText truncates the file, so the resolved text fully replaces the old
            // contents.
            using (StreamWriter streamWriter = File.CreateText(pathToFile))
            {
              streamWriter.Write(fileData);
            }
            // A resolved MasterPLC.xml is also copied over the settings file in the
            // ISProjectFolder config tree, which is the source copied into the staging InstallDir
            // further down. A failure here only prints to the console, and the build goes on with
            // whatever file is already there.
            if (fileName.Contains("MasterPLC.xml"))
            {
              try
              {
                Share.RemoveReadonly(pathVariables.GetPathByDynFolder("ISProjectFolder")+"config\\Settings\\MasterPLC.xml");
                File.Copy(pathToFile, pathVariables.GetPathByDynFolder("ISProjectFolder")+"config\\Settings\\MasterPLC.xml", true);
              }
              catch (Exception e)
              {
                Console.WriteLine(e.Message + "!!!!!!!!!!!!!!!!!!!!!!");
              }

            }
          }


        }

        // Определение переменных для динамических путей

        if (CurrentBuildConfig.PathVariables != null)
        {
          foreach (VarConfig variable in CurrentBuildConfig.PathVariables)
          {
            // Each configured path variable overrides a dynamic folder after its value is resolved
            // with the same props as the files. Every later GetPathByDynFolder call, including the
            // ones in PrepareComponents, therefore sees the override.
            pathVariables.ChangeDynFolderPath(variable.Name, WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, variable.Value));
          }
        }

        // Must run after the path variables are applied, because each component's default install
        // path is read from the dynamic folders at this point.
        PrepareComponents();

        // Доработка из конфигурации
        if (CurrentBuildConfig.Components != null)
        {
          // Configuration entries are matched to components by exact name. An entry with no
          // matching component is silently ignored, and if several components shared a name, each
          // would receive the same override.
          foreach (ComponentConfig componentConfig in CurrentBuildConfig.Components)
          {
            foreach (WixCommon.Component component in allComponents)
            {
              if (component.ComponentName == componentConfig.Name)
              {
                if (componentConfig.Destination != null)
                {
                  // Корректируем путь
                  component.InstallPath = WixHlpCommon.ResolveProps(ref CurrentBuildConfig, ProductSuffix, componentConfig.Destination);
                }
                // DynFiles replace the component's folder list outright rather than extending it.
                // An entry with no Exclude gets a null exclusion list.
                if (componentConfig.DynFiles != null)
                {
                  List<DynFolder> dynFoldersAbc = new List<DynFolder>();
                  foreach (DynFileConfig dynFiles in componentConfig.DynFiles)
                  {
                    if (dynFiles.Exclude != null)
                    {
                      dynFoldersAbc.Add(new DynFolder(dynFiles.Folder, dynFiles.Exclude));
                    }
                    else
                    {
                      dynFoldersAbc.Add(new DynFolder(dynFiles.Folder, null));
                    }
                  }
                  component.DynFolders = dynFoldersAbc.ToArray();
                }
              }
            }
          }
        }

        // Для всех компонент меняем установочный путь
        foreach (WixCommon.Component componentItem in allComponents)
        {
          // Заменяем путь
          string installPath = installDir.FullName;
          // Maps the component's install path onto the staging tree. The INSTALLDIR prefix becomes
          // the staging InstallDir, and [AppDataFolder] or [_COMDOCFOLDER_] become appDataFolder
          // or ComDir. For example, INSTALLDIR plus "\bin" ends up as <staging>\InstallDir\bin,
          // and a path matching none of these falls back to the InstallDir root.
          string componentSourceInstallPath = componentItem.InstallPath;
          if (DebugVersion)
          {
            BuildLog.AddLine(componentItem.InstallPath);
          }

          if (componentItem.InstallPath.Contains(pathVariables.GetPathByDynFolder("INSTALLDIR")))
          {
            installPath = componentSourceInstallPath.Replace(pathVariables.GetPathByDynFolder("INSTALLDIR"), installDir.FullName);
          }
          else
          {
            // Only the bracketed token is replaced, with a trailing backslash added so the rest of
            // the path is joined as a subfolder of the staging folder.
            if (componentItem.InstallPath.Contains("AppDataFolder"))
            {
              installPath = componentSourceInstallPath.Replace("[AppDataFolder]", appDataDir.FullName + "\\");
              if (DebugVersion)
              {
                BuildLog.AddLine(installPath);
              }
            }
            else if (componentItem.InstallPath.Contains("_COMDOCFOLDER_"))
            {
              installPath = componentSourceInstallPath.Replace("[_COMDOCFOLDER_]", comDir.FullName + "\\");
              if (DebugVersion)
              {
                BuildLog.AddLine(installPath);
              }
            }
          }

          // Every dynamic folder of the component is copied into the same target, along with its
          // exclusions. SourceDir is first turned into a dynamic-folder name by ReplaceName and
          // then resolved through pathVariables. A component with an empty DynFolders list
          // contributes nothing here.
          foreach (var dynFolders in componentItem.DynFolders)
          {
            string dynFolderNameFromCommon = WixHlpCommon.ReplaceName(dynFolders.SourceDir);
            // Проверяем есть ли конечная директория для сборки
            WixHlpCommon.IsDirectoryExist(installPath);
            if (DebugVersion)
            {
              BuildLog.AddLine("Удаляем не прошедшие фильтр файлы для " + dynFolders.SourceDir);
              BuildLog.AddLine("----------------------------");
            }
            WixHlpCommon.DirectoryCopy(pathVariables.GetPathByDynFolder(dynFolderNameFromCommon), installPath, true, dynFolders.ExludeFiles, DebugVersion);
            if (DebugVersion)
            {
              BuildLog.AddLine("----------------------------");
              BuildLog.AddLine("Удаление не прошедших фильтр файлов для " + dynFolders.SourceDir + " завершено");
              BuildLog.AddLine("");
            }
          }
        }
        // Переносим файлы для доп компонент

        // Путь для opc библиотек
        string pathToOPCCore = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\OPC Core Components Redistributable (x86).msi";
        string pathToOPCCore64 = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\OPC Core Components Redistributable (x64).msi";

        // Переносим файлы текущей версии в Profile

        File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_COMMON_FILES") + "\\version.txt", Path.Combine(appDataDir.FullName, "AlvaVio\\MasterPLCHMI") + "\\version.txt", true);

        // License в InstallDir
        File.Copy(pathVariables.GetPathByDynFolder("ISProjectFolder")+ "config\\Help\\License.rtf", Path.Combine(installDir.FullName, "bin\\Config") + "\\License.rtf", true);
        // Переносим Setting.xml в InstallDir
        File.Copy(pathVariables.GetPathByDynFolder("ISProjectFolder")+ "config\\Settings\\MasterPLC.xml", Path.Combine(installDir.FullName, "bin\\Config\\Settings") + "\\MasterPLC.xml", true);

        // Сервер запуска в InstallDir
        File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_BASE_FILES") + "\\bin\\ProjectEditor.exe", Path.Combine(installDir.FullName, "bin") + "\\ProjectEditor.exe", true);
        // Version.txt в InstallDir
        File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_COMMON_FILES") + "\\version.txt", installDir.FullName + "\\version.txt", true);

        // WhatsNew.rtf в InstallDir\bin\Config
        File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\WhatsNew.rtf", Path.Combine(installDir.FullName, "bin\\Config") + "\\WhatsNew.rtf", true);

        // None of the explicit directory calls above create bin\Config\MasterPLC\WIN32, so this
        // copy needs that folder to already exist in the staging InstallDir from the component
        // copies.
        File.Copy(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\mplc_service.exe", Path.Combine(installDir.FullName, "bin\\Config\\MasterPLC\\WIN32") + "\\mplc_service.exe", true);
        // The two redistributables are stored under the fixed names OPCx86.msi and OPCx64.msi,
        // which BuildSetup embeds as Binary entries. Unlike the other copies, these two do not
        // overwrite an existing file.
        File.Copy(pathToOPCCore, opcCoreDir + "\\OPCx86.msi");
        File.Copy(pathToOPCCore64, opcCoreDir + "\\OPCx64.msi");

        // Проверяем путь
        if (DebugVersion)
        {
          BuildLog.AddLine("Путь выкладки " + PathForSetup);
        }

        // Путь к директории установки
        string ProgFilesDirLocal = fullProductName;
        // Installation goes one folder deeper below Program Files. BuildSetup appends this path to
        // the Program Files folder and also stores it as the BaseInstallDir property.
        string ProgFilesDirNameForPathLocal = "\\AlvaVio\\" + ProgFilesDirLocal;

        // These strings must parse as GUIDs, because BuildSetup passes them to new Guid and a
        // malformed value throws there.
        string UpgradeCodeLocal = CurrentBuildConfig.UpgradeCode;
        string ProductCodeLocal = CurrentBuildConfig.ProductCode;
        string ProductNameLocal = CurrentBuildConfig.ProductName;

        // For example, fullProductName "X +RT" gives "<DISK1>\X +RT.msi" and "<DISK1>\X +RT.exe".
        // The msi becomes the bootstrapper's primary file, and both paths are handed to
        // InstallCheck.
        string setupMsiFullPath = PathForSetup + "\\" + ProgFilesDirLocal + ".msi";
        string setupExeFullPath = PathForSetup + "\\" + ProgFilesDirLocal + ".exe";

        // These are limits handed to every InstallCheck: an allowed build count and a minimum size
        // in megabytes, passed along with the number of builds made so far.
        AllowedBuild = 5;
        InstallMinSizeMb = 200;

        // Подсчет директории
        long installDirSize = 0;
        // The whole staging tree, including appDataFolder and ComDir, is measured once before
        // building and passed to the installer as the INSTALLSIZE property.
        installDirSize += WixHlpCommon.SizeInByte(tempDirInfo.FullName);

        // BuildSetup is repeated, each time incrementing NumberOfBuilds and creating a fresh
        // InstallCheck, until Check returns true. The loop has no bound of its own, so any cap on
        // attempts comes from InstallCheck, which receives AllowedBuild and the running count.
        do
        {
          BuildSetup(ProgFilesDirLocal, ProgFilesDirNameForPathLocal, installDir, appDataDir, comDir, opcCoreDir, ProductNameLocal, UpgradeCodeLocal, ProductCodeLocal, PathForSetup, setupMsiFullPath, setupExeFullPath, installDirSize);

          NumberOfBuilds++;
          CheckAllInstall = new InstallCheck(setupExeFullPath, setupMsiFullPath, AllowedBuild, NumberOfBuilds, InstallMinSizeMb);
        }
        while (!CheckAllInstall.Check());
        // The returned path is whatever GoodName makes of the exe path and suffix, not the raw exe
        // path built above.
        string pathToSetup = WixHlpCommon.GoodName(setupExeFullPath, ProductSuffix);
        // Удаление директории после сборки
        if (DebugVersion)
        {
          BuildLog.AddLine("Удаление временных файлов");
          BuildLog.AddLine("----------------------------");
        }
        if (DebugVersion)
        {
          BuildLog.AddLine(tempDirInfo.FullName);
        }
        // The staging tree is removed in two steps, first its files by mask and then the folder
        // recursively, the same sequence used for the copied project folder.
        WixHlpCommon.DeleteFilesByMask(tempDirInfo.FullName, "*.*", DebugVersion);
        if (DebugVersion)
        {
          BuildLog.AddLine("----------------------------");
          BuildLog.AddLine("Временные файлы удалены");
          BuildLog.AddLine("");
        }

        // Удаляем директорию со всеми файлами
        Directory.Delete(tempDirInfo.FullName, true);
        return pathToSetup;
      }

      catch (Exception e)

      {
        // The full exception, not only its message, reaches the console before the rethrow.
        Console.WriteLine(e);
        throw new Exception(e.Message); ;
      }
    }
    /// <summary>
    /// Программа установки
    /// </summary>
    /// <param name="ProjectName"></param>
    /// <param name="FolderForProgFilesName"></param>
    /// <param name="InstallDir"></param>
    /// <param name="AppDataDir"></param>
    /// <param name="ComDocDir"></param>
    /// <param name="ProductNameLocal"></param>
    /// <param name="UpgradeCodeLocal"></param>
    /// <param name="ProductCodeLocal"></param>
    /// <param name="setupFolderFullPath"></param>
    /// <param name="setupMsiFullPath"></param>
    /// <param name="setupExeFullPath"></param>
    private void BuildSetup(string ProjectName, string FolderForProgFilesName, DirectoryInfo InstallDir, DirectoryInfo AppDataDir, DirectoryInfo ComDocDir, string opcCoreDir, string ProductNameLocal, string UpgradeCodeLocal, string ProductCodeLocal, string setupFolderFullPath, string setupMsiFullPath, string setupExeFullPath, long installSize)
    {
      //////////////////////////////////
      // Создаем файлы установки
      ManagedProject project =
        new ManagedProject(ProjectName,
          new Dir(new Id("INSTALLDIR"), (WixHlpCommon.x86() ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86))
            + FolderForProgFilesName,
            new Files(InstallDir.FullName + "\\*.*"),
            new ExeFileShortcut(ProjectName, "ProjectEditor.exe", ""
                            ) { IconFile = "" },
                      new ExeFileShortcut(new Id("f25"), "Uninstall", "[SystemFolder]msiexec.exe", "/x [ProductCode]")),
           new Dir("%AppDataFolder%",
            new Files(AppDataDir.FullName + "\\*.*")),

          // Переменные для установщика
          // Для скриптов
          // В SetupEventArgs.Session ими можно будет пользоваться в скрипте
          new Property("FileName", ProjectName),
          new Property(new Id("NameWithSuffix"), WixHlpCommon.removeEmpty(ProjectName)),
          new Property(new Id("ShortMenu1"), " "),
          new Property(new Id("ShortMenu2"), " "),
          new Property(new Id("ShortMenu3"), " "),
          new Property(new Id("RUS"), "yes"),
          new Property(new Id("EN"), "no"),
          new Property(new Id("MasterPLCWorkDir"), " "),
          new Property(new Id("MASTERPLCAPPDATAWORKDIR"), " "),
          new Property(new Id("INSTALLSIZE"), installSize.ToString()),
          new Property(new Id("MASTERPLCSERVER"), " "),
          new Property(new Id("MASTERPLCSERVERTARGET"), " "),
          new Property(new Id("WDClient"), " "),
          new Property(new Id("BaseInstallDir"), FolderForProgFilesName),
          new Property("LIBS", "C:\\123\\"),
          new Dir(new Id("LIBS"), "SomeNameForDir", new Files(ComDocDir.FullName + "\\*.*")),
          new Dir(new Id("MASTERPLCSERVER"), "SomeNameForDir"),



          // Ярлыки в меню пуск
          new Dir("%ProgramMenu%\\Alvavio\\" + ProjectName + "\\",
              new ExeFileShortcut(new Id("a3"), ProjectName, "[MasterPLCWorkDir]ProjectEditor.exe", "") { IconFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\246.ico", WorkingDirectory = "MasterPLCWorkDir" },
              new ExeFileShortcut(new Id("a4"), ProductNameLocal + " RT", "[MASTERPLCSERVERTARGET]run_hmi.bat", "") { IconFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\275.ico", WorkingDirectory = "MASTERPLCSERVER" },
              new ExeFileShortcut(new Id("a12"), ProductNameLocal + " Client", "[WDClient]SelbeLia4DClient.exe", "http://127.0.0.1:8043") { WorkingDirectory = "WDClient" },
              new ExeFileShortcut(new Id("Rus13"), "Что нового", "[ShortMenu1]WhatsNew.rtf", "") { Condition = new WixSharp.Condition("RUS=\"yes\""), WorkingDirectory = "ShortMenu1" },


              new ExeFileShortcut(new Id("Rus7"), "Остановить сервер", "[MASTERPLCSERVERTARGET]stop_hmi.bat", "") { Condition = new WixSharp.Condition("RUS=\"yes\""), WorkingDirectory = "MASTERPLCSERVER" },
              new ExeFileShortcut(new Id("En13"), "Whats new", "[ShortMenu1]WhatsNew.rtf", "") { Condition = new WixSharp.Condition("EN=\"yes\""), WorkingDirectory = "ShortMenu1" },
              new ExeFileShortcut(new Id("En7"), "Stop server", "[MASTERPLCSERVERTARGET]stop_hmi.bat", "") { Condition = new WixSharp.Condition("EN=\"yes\""), WorkingDirectory = "MASTERPLCSERVER" },

              new Dir("Doc",

              new ExeFileShortcut(new Id("Rus1"), "Лицензионное соглашение", "[ShortMenu1]License.rtf", "") { Condition = new WixSharp.Condition("RUS=\"yes\""), WorkingDirectory = "ShortMenu1" },
              new ExeFileShortcut(new Id("Rus2"), "Справка", "[ShortMenu2]plcd.chm", "") { Condition = new WixSharp.Condition("RUS=\"yes\""), WorkingDirectory = "ShortMenu2" },
              new ExeFileShortcut(new Id("En1"), "License agreement", "[ShortMenu1]License.rtf", "") { Condition = new WixSharp.Condition("EN=\"yes\""), WorkingDirectory = "ShortMenu1" },
              new ExeFileShortcut(new Id("En2"), "Help", "[ShortMenu2]plcd.chm", "") { Condition = new WixSharp.Condition("EN=\"yes\""), WorkingDirectory = "ShortMenu2" },
              new ExeFileShortcut(new Id("Rus3"), "Разработка драйверов и ФБ в SelbeLia", "[ShortMenu3]Разработка драйверов и ФБ в SelbeLia 4D.docx", "") { Condition = new WixSharp.Condition("RUS=\"yes\""), WorkingDirectory = "ShortMenu3" },
              new ExeFileShortcut(new Id("En3"), "Development drivers and FB in SelbeLia 4D", "[ShortMenu3]Разработка драйверов и ФБ в SelbeLia 4D.docx", "") { Condition = new WixSharp.Condition("EN=\"yes\""), WorkingDirectory = "ShortMenu3" }
                  )
          ),
          new Property("ALLOWDESCTOPCHECK", "no"),
          new Property("ALLUSERS", "1"),
          new Binary(new Id("OPCx86.msi"), opcCoreDir + "\\OPCx86.msi"),
          new Binary(new Id("OPCx64.msi"), opcCoreDir + "\\OPCx64.msi"),
          // Свойство, отображающее лиц. соглашения
          new Binary(new Id("En_Lic_File_4D"), pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\4D_En.rtf"),
          // Ярлык для проекта на рабочем столе
          new Dir("%Desktop%", new ExeFileShortcut(ProjectName, "[MasterPLCWorkDir]ProjectEditor.exe", "") { Condition = new WixSharp.Condition("ALLOWDESCTOPCHECK=\"yes\""), WorkingDirectory = "MasterPLCWorkDir", IconFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\246.ico" })
            )

          {
            // GUID and UpgradeCode both come from the configuration's UpgradeCode, and ProductId
            // from its ProductCode, so every build of one configuration keeps the same product
            // identity. ProductCode is also part of the bootstrapper's PrerequisiteRegKeyValue
            // below.
            GUID = new Guid(UpgradeCodeLocal),
            UpgradeCode = new Guid(UpgradeCodeLocal),
            ProductId = new Guid(ProductCodeLocal),
          };
      // The same handler is attached to both UILoaded and Load, so the OS check and the uninstall
      // step in Project_UILoaded run on both events.
      project.ManagedUI = new ManagedUI();
      project.UILoaded += Project_UILoaded;
      project.Load += Project_UILoaded;

      project.Language = "ru-RU";
      project.Version = new Version(ProductVersion);

      project.BackgroundImage = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\D1.png";
      project.BannerImage = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\B1.png";
      // Запрет изменения и восстановления программы из панели управления
      project.ControlPanelInfo.NoModify = true;
      // Sets the Control Panel flags that suppress Modify and Repair for the installed product,
      // while a ModifyDialogs sequence is still registered below.
      project.ControlPanelInfo.NoRepair = true;
      // Информация для панели управления (вывода информации об установке)
      project.ControlPanelInfo.Manufacturer = "AlvaVio";
      project.ControlPanelInfo.UrlInfoAbout = "http://www.vendor.example";
      project.ControlPanelInfo.Contact = "support@vendor.example";
      // License.rtf
      project.LicenceFile = pathVariables.GetPathByDynFolder("ISProjectFolder")+ "config\\Help\\License.rtf";                     // Лицензионное соглашение RTF
      project.ControlPanelInfo.ProductIcon = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\246.ico";              // Картинка для Icon в панели управления

      // Dialogs appear in the order they are added, so InstallListForm is shown after
      // ProgressDialog and before ExitDialog.
      project.ManagedUI.InstallDialogs

          .Add<WelcomeDialog>()
        .Add<LicenceDialog>()
        .Add<InstallDirDialog>()
        .Add<ProgressDialog>()

          .Add<InstallListForm>()
        .Add<ExitDialog>();

      project.ManagedUI.ModifyDialogs

          .Add<ModifyDialog>();

      // Выкладка сборки в PathForSetup
      project.OutDir = setupFolderFullPath;

      // Project_BeforeInstall fills the folder properties that the shortcut targets and working
      // directories reference, such as ShortMenu1-3, MasterPLCWorkDir, MASTERPLCSERVERTARGET and
      // WDClient. Above they are declared with a single space as their value.
      project.BeforeInstall += Project_BeforeInstall;

      // Before the WiX source is compiled, every element Id starting with a dot gets an underscore
      // in front, so ".abc" becomes "_abc". MSI identifiers must begin with a letter or an
      // underscore.
      project.WixSourceGenerated += doc =>
       {
         doc.Descendants()
             .Where(x => x.HasAttribute("Id", value => value.StartsWith(".")))
             .ForEach(x => x.SetAttribute("Id", "_" + x.Attribute("Id").Value));
       };

      // OutDir is the same DISK1 folder that setupMsiFullPath is built from, and the project name
      // matches, so the MSI produced here is the file signed next and used by the bootstrapper.
      project.BuildMsi(null);

      // Signing happens before the MSI is wrapped, so the exe carries the signed package.
      SignBase.SignFile(setupMsiFullPath);

      // Сборка exe файла
      NativeBootstrapperEx setup = new NativeBootstrapperEx(pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES"))
      {
        PrimaryFile = setupMsiFullPath,
        PrerequisiteFile = pathVariables.GetPathByDynFolder("PATH_TO_OTHERFILES_FILES") + "\\dotnetfx471_full_x86_x64.exe",
        OutputFile = setupExeFullPath,
        // Ключевой метод
        PrerequisiteRegKeyValue = ProductCodeLocal + ">DT>HKLM:SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full:Release:393295"
      };
      // The bootstrapper writes OutputFile, which is the exe that the next InstallCheck examines.
      setup.Build(300000);
    }

    /// <summary>
    /// Действия при загрузке диалогов установки MSI
    /// </summary>
    /// <param name="e"></param>
    private static void Project_UILoaded(SetupEventArgs e)
    {
      // Условия при установке
      if (e.IsInstalling)
      {
        // Installation continues only when WinVerCorrect accepts the running Windows for WinSp1.
        // Otherwise the user is told Windows 7 SP1 is the minimum, the result is set to Failure
        // and WixHlpCommon.Exit is called.
        if (WixHlpCommon.WinVerCorrect(WixHlpCommon.WinVersion.WinSp1))
        {
          e.Result = ActionResult.Success;
        }
        else
        {
          MessageBox.Show("Установка возможна на ОС не ниже Windows 7 SP1");
          e.Result = ActionResult.Failure;
          WixHlpCommon.Exit();
        }
      }
      // Условия при удалении
      if (e.IsUninstalling)
      {
        // On uninstall StopMPLC runs from these UI hooks, which fire before the uninstall's own
        // actions.
        WixHlpCommon.StopMPLC();
      }
    }

    /// <summary>
    /// Действия перед установкой (перенос папок)
    /// </summary>
    /// <param name="e"></param>
    private static void Project_BeforeInstall(SetupEventArgs e)
    {
      // Подготовка путей при установке
      if (e.IsInstalling)
      {
        try
        {
          e.Session.Log("-------------");
          // Устанавливаем переменные
          e.Session["ShortMenu1"] = e.Session["INSTALLDIR"] + "bin\\Config\\";
          e.Session.Log(e.Session["ShortMenu1"]);
          e.Session["ShortMenu2"] = e.Session["INSTALLDIR"] + "bin\\Config\\Help\\";
          e.Session.Log(e.Session["ShortMenu2"]);
          e.Session["ShortMenu3"] = e.Session["INSTALLDIR"] + "API\\Doc\\";
          e.Session.Log(e.Session["ShortMenu3"]);

          e.Session["MasterPLCWorkDir"] = e.Session["INSTALLDIR"] + "bin\\";
          e.Session.Log(e.Session["MasterPLCWorkDir"]);
          e.Session["MASTERPLCSERVERTARGET"] = e.Session["INSTALLDIR"] + "bin\\Config\\MasterPLC\\WIN32\\";
          e.Session.Log(e.Session["MASTERPLCSERVERTARGET"]);

          // Unlike the INSTALLDIR-based values, this one points into the roaming AppData of the
          // user running the hook, under the NameWithSuffix value that BuildSetup fills from
          // removeEmpty(ProjectName).
          e.Session["MASTERPLCSERVER"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\AlvaVio\\" + e.Session["NameWithSuffix"];
          e.Session.Log(e.Session["MASTERPLCSERVER"]);
          e.Session["WDClient"] = e.Session["INSTALLDIR"] + "bin\\Config\\MasterPLC\\WIN32\\client\\";
          e.Session.Log(e.Session["WDClient"]);

          e.Session["MASTERPLCAPPDATAWORKDIR"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\AlvaVio\\";
          e.Session.Log(e.Session["MASTERPLCAPPDATAWORKDIR"]);
          e.Session.Log("Все переменные присвоены верно");

        }
        catch (Exception ex)
        {
          // A failure only sets the result and logs the message, and any properties assigned
          // before the error keep their new values.
          e.Result = ActionResult.Failure;
          e.Session.Log("Project_BeforeInstall error:");
          e.Session.Log(ex.Message);
        }
      }
    }

    /// <summary>
    /// Компоненты для доработки
    /// </summary>
    private void PrepareComponents()
    {
      // С уникальными названиями лежат в ProgramData папке
      allComponents.Add(new WixCommon.Component("AppDataFiles", pathVariables.GetPathByDynFolder("AppDataFolder") + "AlvaVio\\MasterPLCHMI"));
      // Each component gets a default install path from the dynamic folders. Configuration
      // Components entries can override it by name, and the main loop in BuildSetupExe then maps
      // it onto the staging tree. These entries are appended to whatever allComponents already
      // holds.
      allComponents.Add(new WixCommon.Component("BinFiles", pathVariables.GetPathByDynFolder("INSTALLDIR") + "\\bin"));
      // Ярлык для установки
      allComponents.Add(new WixCommon.Component("DesktopShortcut", pathVariables.GetPathByDynFolder("INSTALLDIR")));
      // Директория с документацией
      allComponents.Add(new WixCommon.Component("DocFiles", pathVariables.GetPathByDynFolder("INSTALLDIR")));
      // Директория с едиными настройками
      allComponents.Add(new WixCommon.Component("DynConfigFiles", pathVariables.GetPathByDynFolder("INSTALLDIR") + "\\bin\\Config"));
      allComponents.Add(new WixCommon.Component("DynFiles", pathVariables.GetPathByDynFolder("INSTALLDIR")));
      allComponents.Add(new WixCommon.Component("NewComponent1", pathVariables.GetPathByDynFolder("INSTALLDIR")));

      // baseFiles
      allComponents.Add(new WixCommon.Component("ProjectEditor.exe", pathVariables.GetPathByDynFolder("INSTALLDIR") + "\\bin"));
      allComponents.Add(new WixCommon.Component("RootFiles", pathVariables.GetPathByDynFolder("INSTALLDIR")));
      // Компоненты директории ProgramData для создания ярлыков в меню пуск
      allComponents.Add(new WixCommon.Component("StartMenuShortcuts", pathVariables.GetPathByDynFolder("INSTALLDIR")));
    }
  }
}

using System;
using System.IO;
using Microsoft.Win32;
using AlvaVio.Library;
using AlvaVio.Library.IO;

namespace SelbeLia.Common
{
    /// <summary>
    /// Статический класс, содержащий информацию о расположении файлов и каталогов, необходимых для работы программы.
    /// </summary>
    public class Locations
    {
        /// <summary>
        /// Private constructor keeps the class from being instantiated; every member is static.
        /// </summary>
        private Locations()
        { }

        /// <summary>
        /// Номер инстанса. Используется в серверной части
        /// </summary>
        public static int InstanceNumber = 0;

        /// <summary>
        /// Relative path; callers must combine it with a base folder before use.
        /// </summary>
        public const string ConfigDBFolder = @"Config\DB";

        /// <summary>Путь к программной папке Config</summary>
        public static string ProgramConfigPath { get { return Path.Combine(PathUtils.ExecutableDirectory, "Config"); } }

        /// <summary>
        /// Sits under the program's own Config folder, not under ScadaWorkingConfigFolder.
        /// </summary>
        public static string ProgrammConfigDllPath { get { return Path.Combine(ProgramConfigPath, "Dll"); } }

        public static string ProgrammConfigDynamicFBPath { get { return Path.Combine(ProgramConfigPath, "DynamicFBConfig"); } }

        /// <summary> Путь к папке Config системы</summary>
        public static string ScadaWorkingConfigFolder { get { return Path.Combine(ScadaWorkingFolder, "Config"); } }

        /// <summary> Путь к папке Dll системы</summary>
        public static string ScadaWorkingDllFolder { get { return Path.Combine(ScadaWorkingConfigFolder, "Dll"); } }

        /// <summary> Путь к папке Temp системы</summary>
        public static string ScadaWorkingTempFolder { get { return Path.Combine(ScadaWorkingFolder, "Temp"); } }

        /// <summary>
        /// Like every Working folder, this moves with ScadaWorkingFolder, so it changes with
        /// InstanceNumber and the registry value.
        /// </summary>
        public static string ScadaWorkingProjectsFolder { get { return Path.Combine(ScadaWorkingFolder, "Projects"); } }
        /// <summary> Путь к папке, в которой располагаются лог-файлы</summary>
        public static string LogFolder { get { return Path.Combine(ScadaWorkingFolder, "sys_log"); } }

        /// <summary> Путь к папке, в которой располагаются лог-файлы со статистикой</summary>
        public static string StatisticFolder { get { return Path.Combine(LogFolder, "Statistics"); } }

        /// <summary> Путь к папке, в которую записываются дампы исключений</summary>
        public static string RtCrashDumpsFolder { get { return Path.Combine(LogFolder, "RTCrashDumps"); } }

        /// <summary>
        /// Путь к папке MasterLogic в подпапке Config программы
        /// </summary>
        public static string MasterLogicConfigPath { get { return Path.Combine(Locations.ProgramConfigPath, "MasterLogic"); } }

        /// <summary> Путь к программной папке в папке <c>[CommonApplicationData]</c> для хранения конфигурации установленных вкладок  и кэширования данных</summary>
        public static string CommonAppDataPath
        {
            get
            {
                // The subfolder depends on ProgramName, so each program mode keeps its own data,
                // for example "AlvaVio\MasterTrend".
                return Path.Combine(EnvironmentHlp.GetStorage(EnvironmentStorages.CommonApplicationData), @"AlvaVio\" + ProgramName);
            }
        }

        /// <summary>
        /// Key name depends on ProgramName, so each program mode reads its own MainPath value.
        /// </summary>
        private static string RegMainKeyWithMainPath
        { get { return @"SOFTWARE\BriroVio\" + ProgramName; } }

        /// <summary> Путь к папке, в которой составлен проект (задается через реестр Windows, если рядом с программой нет файла AppConfig.xml).
        /// Если путь не указан, используется путь к файлам программы</summary>
        public static string ScadaWorkingFolder
        {
            get
            {
                string result = "";
                // Leading backslash is needed because the name is joined by plain concatenation,
                // not Path.Combine.
                string appConfigFileName = "\\AppConfig.xml";
                string exeDirectory = PathUtils.ExecutableDirectory;
                string appConfigPath1 = exeDirectory + appConfigFileName;
                string appConfigPath2 = exeDirectory + "\\.." + appConfigFileName;
                // An AppConfig.xml next to the executable or one level above turns off the
                // registry lookup, so the result falls back to the executable directory.
                if (!File.Exists(appConfigPath1) && !File.Exists(appConfigPath2))
                {
                    try
                    {
                        // LocalMachine is read first; CurrentUser is used only when that gives
                        // nothing or an empty string.
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(RegMainKeyWithMainPath);
                        if (key != null && key.GetValue("MainPath") != null)
                        {
                            // A non-string registry value makes this cast throw; the catch below
                            // then logs it and the result falls back to the executable directory.
                            result = (string)key.GetValue("MainPath");
                        }
                        if(string.IsNullOrEmpty(result))
                        {
                            key = Registry.CurrentUser.OpenSubKey(RegMainKeyWithMainPath);
                            if (key != null)
                            {
                                result = (string)key.GetValue("MainPath");
                            }
                        }
                        // Instances above zero get their own subfolder, for example MainPath
                        // "D:\Scada" with instance 2 gives "D:\Scada\2". If no path was found,
                        // no subfolder is added and the executable directory is used below.
                        if (InstanceNumber > 0 && !string.IsNullOrEmpty(result)) result = Path.Combine(result, InstanceNumber.ToString());
                    }
                    catch (Exception e)
                    {
                        // Registry failures are only logged, so this getter never throws from the
                        // lookup.
                        TimedTrace.WriteException(e);
                    }
                }
                // Covers both the AppConfig.xml case and a missing or empty registry value.
                if (Utils.IsEmpty(result)) result = PathUtils.ExecutableDirectory;
                return result;
            }
        }

        static public string ProgramName
        {
            get
            {
                // The result feeds the registry key and the CommonAppData folder, so changing a
                // name here moves both locations.
                switch (SelbeLia.Config.ProgramFeatures.ProgramMode)
                {
                    case SelbeLiaLib.EProgramMode.pmABV:
                        return @"SelbeLia ABV";
                    case SelbeLiaLib.EProgramMode.pmMasterLogic:
                        return @"MasterLogic";
                    case SelbeLiaLib.EProgramMode.pmMasterTrend:
                        return @"MasterTrend";
                    case SelbeLiaLib.EProgramMode.pmMasterReport:
                        return @"MasterReport";

                    default:
                        return @"SelbeLia";
                }
            }
        }
    }
}

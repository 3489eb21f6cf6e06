/*
 * Gathers the constants shared by the controller driver code: extension function codes, file
 * names, timeouts, UDP ports and program version numbers. SystemCode and CurrentVersion are
 * computed on first read and cached in static fields, where zero means not yet known. Program
 * versions are 32-bit values in two layouts. Values below BaseNewProgramVersion use an old layout,
 * and larger ones hold Major, Minor, Build and Revision in 4, 4, 8 and 16 bits. CurrentVersion
 * packs this assembly's version into the new layout, ParseProgramVersion decodes either layout,
 * and GetMainVersionPart drops the Revision.
 */
using System;
using System.Runtime.InteropServices;
using SelbeLia.Common;
using SelbeLia.Interfaces;
using AlvaVio.Library;
using Controllers.RT;
using AlvaVio.Library.Interop;

namespace Controllers
{
    public class Const
    {
        /// <summary>
        /// Function codes as single bytes, grouped by tens: list reads start at 21, group writes at
        /// 31, configuration, file loading and restart control at 50, and debugging, status,
        /// archive, time and data functions run from 64 up to 75.
        /// </summary>
        public class ModbusExtensionFunctions
        {
            public const byte ReadList = 21;
            public const byte ReadModuleFault = 22;
            public const byte ReadListByID = 23;
            public const byte ReadSystemListByID = 24;
            public const byte ReadListEx = 25;

            public const byte WriteGroup = 31;
            public const byte WriteGroupByID = 32;
            public const byte WriteGroupR = 33;
            public const byte WriteGroupByIDR = 34;

            public const byte StartLoadConfig = 50;
            public const byte SendConfigPart = 51;
            public const byte EndLoadConfig = 52;
            public const byte StartLoadExec = 53;
            public const byte StartLoadFile = 54;
            public const byte UploadCommand = 55;
            public const byte DeleteFileCommand = 56;
            public const byte Restart = 60;
            public const byte WaitUntilRestarted = 61;
            public const byte CheckSystemCode = 62;
            public const byte ResetUDPConnection = 63;

            public const byte DebugerCommand = 64;
            public const byte GetStatus = 65;
            public const byte ReadArchive = 66;
            public const byte TimeSync = 67;
            public const byte SetRTConfigId = 68;

            public const byte WriteFBConfig = 69;
            public const byte ReadArchiveEx= 70;
            public const byte ReatsrtArchiveTask = 73;
            
            public const byte SyncScan = 74;

            public const byte GetData = 75;
        }

        public class ControllerFiles
        {
            public const string ConfigDir = "cfg";
            public const string WebDir = "htdocs";
            public const string TempDir = "temp";
            public const string IndexFile = "_files.xml";
            public const string ConfigFile = "config.bin";
            public const string ConfigRedFile = "config_r.bin";
        }

        static public readonly Guid clsidPin = new Guid("55795F2B-E1B1-11D2-95EA-000000000000");
        static public readonly Guid clsidPout = new Guid("A6590624-D3E5-11D3-AA8C-00504E05B4C7");

        /// <summary>
        /// Zero means the code has not been read yet; if the timer itself reports zero, every
        /// access repeats the COM call.
        /// </summary>
        private static uint _systemCode = 0;

        public static uint SystemCode
        {
            get 
            { 
                if (_systemCode == 0)
                {
                    // Creates the main timer through COM from its class ID with throwOnError set,
                    // so a failed class lookup surfaces as an exception.
                    SelbeLia.Interfaces.IMainTimer mainTimer = (SelbeLia.Interfaces.IMainTimer)Activator.CreateInstance(Type.GetTypeFromCLSID(SelbeLia.Common.ClassIDs.MainTimer, true));
                    _systemCode = mainTimer.SystemCode;
                }
                return _systemCode; 
            }
        }
        public const uint StartProgramVersion = 16777531;
        public const uint ProgramVersion060619 = 16777533;
        public const uint ProgramVersion060815 = 16777534;
        public const uint ProgramVersion071227 = 16777535;
        
        public const uint BaseNewProgramVersion = 0x10000000; //  {1.0.0.0}

        //Const for ModBus

        public const int MaxReplyLength = 1000;
        public const int MaxReplyErrorsCount = 3;
        public const byte ModbusExtensionCommandCode = 0x41;
        
        public const int CheckingConnectionInterval = 10000;  //мсек
        public const int ModemCheckingConnectionInterval = 60000;  //мсек
        public const int SerialCheckingConnectionInterval = 30000;  //мс
        public const long DebugStateCheckingInterval = 1000;
        /// <summary>
        /// Время ожидания пока контроллер придет в норму. В секундах.
        /// </summary>
        public const double WaitingUntilRestarted = 120;
        public const double WaitUntilRestartedTimeout = 1 * 1000;
        public const int LoadConfigWaitRestartSleep = 1 * 1000;
        public const int LoadConfigRestartSleep = 1 * 1000;

        public const int ControllerRestarting = 0x7F;//127 restart
        public const int ErrorControllerNotAnswer = 50;

        public const int NumberOfSecondsForTemporaryRef = 10;

        public const double MinLoadFilePacketTimeout = 1000;
        public const double MinUploadFilePacketTimeout = 5000;

        public const int MinModemReadTimeout = 2000;    // ms;

        public const int RedundantStateAfterChangeTimeout = 10 * 1000;      // ms;

        public const int TimeSyncTimeout = 60;              //time sync if time difference greater seconds

        //driver config
        public const int ControllerCyclePeriod = 50;//ms;
        /// <summary>
        /// CommandProcessor holds back the next send until more than this many milliseconds have
        /// passed since a packet ended with an error.
        /// </summary>
        public const int TimeoutAfterPacketError = 100;

        public const string ResourceFbName = "Ресурсы";
        public const string ValuesConfigFile = "values.bin";
        public const string ArchiveConfigFile = "archives.bin";
        public const string MplcKeyFile = "mplc.key";

        public static uint CurrentVersion
        {
            get
            {
                if (_currentVersion == 0)
                {
                    Version v = typeof(Const).Assembly.GetName().Version;
                    _currentVersion = (uint)(v.Major * 0x10000000 + v.Minor * 0x1000000 + v.Build * 0x10000 + v.Revision);
                }
                return _currentVersion;
            }
        }

        /// <summary>
        /// Zero marks CurrentVersion as not computed yet; the getter fills it on first read.
        /// </summary>
        private static uint _currentVersion = 0;

        public static Version ParseProgramVersion(uint v)
        {
            // Old layout, e.g. 0x1234: (v/0x1000)%0x10 = 1, (v/0x100)%0x10 = 2, v%0x100 = 0x34 =
            // 52, giving 1.2.52; bits above the lowest 16 are ignored.
            if (v < Const.BaseNewProgramVersion)
            {
                //Старая версия
                return new Version((int)((v / 0x1000) % 0x10), (int)((v / 0x100) % 0x10), (int)((v / 0x1) % 0x100));
            }
            else
            {
                // New layout, e.g. 0x12030004: Major (v/0x10000000)%0x10 = 1, Minor
                // (v/0x1000000)%0x10 = 2, Build (v/0x10000)%0x100 = 3, Revision v%0x10000 = 4,
                // giving 1.2.3.4.
                return new Version((int)((v / Const.BaseNewProgramVersion) % 0x10), (int)((v / 0x1000000) % 0x10), (int)((v / 0x10000) % 0x100), (int)((v / 0x1) % 0x10000));
            }
        }

        public static uint GetMainVersionPart(uint v)
        {
            // Clears the low 16 bits, which hold the Revision in the new layout: 0x12030004
            // becomes 0x12030000, so versions that differ only in Revision compare equal.
            return v & 0xFFFF0000;
        }
        public static ushort Number
        {
            get
            {
                // Low 16 bits of SystemCode, e.g. 0x00012345 gives 0x2345; reading it may trigger
                // the COM lookup behind SystemCode.
                return (ushort)(SystemCode % 0x10000);
            }
        }

        public const uint OEMSystemCode = 2767406523;
        public const uint DemoSystemCode = 2767406526;

        //IP

        public const int UDPLocalPort = 30293;
        public const int UDPRemotePort = 30550;
        public const int UDPFastCGIPort = 30750;

        public const int UDPRemotePortForMasterLink = 30548;
        public const int UDPFirstDynamicPort = 30900;

        //Priority System Parameters
        public const int NumberOfSecondsForPriorityParameter = 2;
        public const int StaticPriorityOfParam = 2;
    }

    /// <summary>
    /// Fixed user-facing texts for a node that does not answer and for a reply that is not correct.
    /// </summary>
    public class ErrorStrings
    {
        public const string NoReply = "Узел не отвечает";
        public const string ReplyNotCorrect = "Некорректный ответ узла";
    }
}

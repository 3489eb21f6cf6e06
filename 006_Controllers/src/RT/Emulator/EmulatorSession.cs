/*
 * Manages one emulator process reached over UDP on the loopback address. Start reuses a matching
 * running instance or picks a port, builds the command line and launches the process on a
 * background thread. Output is either hidden, minimized or captured into the session log file.
 * KillProcess asks the process to quit with a UDP frame and waits for it to close, and Restart and
 * Dispose build on it. Log writes to the session file and to the hardware log category.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Controllers.ControllerTypes;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.IO.Limited;
using AlvaVio.Library.Interop;
using SelbeLia.Common.Logging;

namespace Controllers.RT.Emulator
{
    public class EmulatorSession : IDisposable
    {
        /// <summary>
        /// Size passed to the log writer for the captured-output file, 10 MiB.
        /// </summary>
        public const int MaxLogFileLength = 10*1024*1024;

        #region Fileds

        /// <summary>
        /// Static, so sessions in one process run the instance scan and port choice one at a time.
        /// </summary>
        private static object _lockStart = new object();
        private LimitedStreamWriter _logStream = null;
        private readonly HighPerformanceTimer _startTimer = new HighPerformanceTimer();
        private string _logFileName;
        public ShowTerminalWindowMode ShowTerminalWindowMode;

        public bool AutostartHMI = true;

        /// <summary>
        /// Путь у файлу пример: "iX86_CEMP4.exe" - для 386 Pentium
        /// </summary>
        public string PathToExe;

        public string StartArguments = "";

        /// <summary>
        /// 0 - выбрать свободный порт
        /// </summary>
        public int UDPRemotePort = 0;

        /// <summary>
        /// Имя сессии на которую будут выводиться логи.
        /// </summary>
       public string Name = "";

       /// <summary>
       /// Set in every mode except None, which uses _newProcessHlp instead, so at most one of the
       /// two handles is set per launch.
       /// </summary>
       private Process _newProcess;

        /// <summary>
        /// Рабочая папка контроллера.
        /// </summary>
        public string WorkingDirectory;

        private Thread _startThread;
        private ProcessHlp.ProcessHlpInfo _newProcessHlp;

        #endregion Fileds

        #region Events

        /// <summary>
        /// Вызывается перед запуском процесса.
        /// </summary>
        public event StartDelegate BeforeStart;
        /// <summary>
        /// isNewProcess is false when an existing instance is reused, and true just before a new
        /// one is launched.
        /// </summary>
        public delegate void StartDelegate(EmulatorSession sender, bool isNewProcess);
        protected virtual void OnBeforeStart(bool isNewProcess)
        {
            var handler = BeforeStart;
            if (handler != null) handler(this, isNewProcess);
        }

        public event EventHandler Stopped;
        public void OnStopped()
        {
            EventHandler handler = Stopped;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion Events

        #region Properties

        public string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }

        public HighPerformanceTimer StartTimer
        {
            get { return _startTimer; }
        }
        #endregion

        public int EthAddress = 0;

        #region Methods

        /// <summary>
        /// message is a composite format string used with args. The file line gets a UTC timestamp
        /// and the session name; the log manager receives it only when the Hardware category is
        /// enabled.
        /// </summary>
        public void Log(string message, params object[] args)
        {
            if (_logStream != null)
                _logStream.WriteLine( DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm:ss.fff")+ "|EmulatorSession " + Name + "|" + message, args);

            if (!LogManager.IsEnabled(LogCategories.Hardware)) return;
            LogManager.Write(Name, "EmulatorSession", LogCategories.Hardware, string.Format(message, args));

        }

        public void Start()
        {
            // The log file is opened once per session and kept across restarts; each start adds a
            // marker line.
            if (ShowTerminalWindowMode == ShowTerminalWindowMode.WriteToFile)
            {
                if (_logStream == null)
                {
                    string filePath = _logFileName;
                    DirectoryHlp.CheckDirectory(filePath);
                    _logStream = new LimitedStreamWriter(filePath, true, Encoding.GetEncoding(1251), 256, MaxLogFileLength);
                }

                _logStream.WriteLine("--------------Started " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
            }
            lock (_lockStart)
            {
                Log("Started port={0} log={1} ea={2}", UDPRemotePort, _logFileName, EthAddress);

                // The executable name is upper-cased and stripped of its extension, so process
                // names match by prefix regardless of case.
                string searchPath = Path.GetFileNameWithoutExtension(PathToExe).ToUpper();
                ManagementBaseObject[] maListOfProcesses = ProcessHlp.GetRunningProcesses();
                var freeports = new System.Collections.Generic.HashSet<int>();
// ReSharper disable PossibleNullReferenceException
// ReSharper disable AssignNullToNotNullAttribute
                foreach (ManagementBaseObject mo in maListOfProcesses)
                {
                    var name = (String)mo["Name"];
                    if (name == null)
                        continue;
                    // Processes named like the emulator executable, or starting with IWIN32, are
                    // treated as candidate instances.
                    if (!(name.ToUpper().StartsWith(searchPath) || name.ToUpper().StartsWith("IWIN32")))
                        continue;
// ReSharper restore AssignNullToNotNullAttribute
// ReSharper restore PossibleNullReferenceException
                    var commandLine = (String)mo["CommandLine"];
                    int port = 0;
                    if (commandLine != null) // Процесс filemon.exe не имеет агрументов, и commandLine==null
                    {
                        // A /udp:30901 argument yields port 30901 and no such argument leaves 0; a
                        // non-numeric value makes int.Parse throw out of Start.
                        string udpArg = commandLine.Split(' ').FirstOrDefault(s => s.StartsWith(@"/udp:"));
                        if (udpArg != null)
                            port = int.Parse(udpArg.Split(':')[1]);
                    }
                    // The set records ports used by candidate instances and is consulted below
                    // when a new port is chosen.
                    if (!freeports.Contains(port))
                        freeports.Add(port);
                    // Reuse rule: a nonzero port equal to UDPRemotePort matches, and so does a
                    // process with no /udp argument when UDPRemotePort is 30550, because the
                    // launch below omits /udp for that port. A match raises BeforeStart with false
                    // and launches nothing.
                    if (port == UDPRemotePort && port != 0 || (UDPRemotePort == 30550 && port == 0))
                    {
                        Log("Found running instance for port={0} pid={1}", UDPRemotePort, mo["ProcessId"]);

                        OnBeforeStart(false);

                        return;
                    }
                }

                if (UDPRemotePort == 0)
                {
                    // With port 0 requested, the lowest port from 30900 upward not used by a
                    // candidate is taken: used {30900, 30901} gives 30902. The port is stored, so
                    // a later Restart reuses it.
                    int freeport = 30900;
                    while (freeports.Contains(freeport))
                        ++freeport;
                    UDPRemotePort = freeport;
                }

                string arguments = UDPRemotePort != 30550 ? @" /udp:" + UDPRemotePort : "";

                if (EthAddress != 0)
                {
                    arguments += string.Format(" /ea:{0}", EthAddress);
                }

                // In captured-output mode the emulator's output goes to the session log, so no
                // /log argument is passed.
                if (ShowTerminalWindowMode != ShowTerminalWindowMode.WriteToFile)
                {
                    if (!string.IsNullOrEmpty(_logFileName))
                        arguments = arguments + " /log:\"" + _logFileName + "\"";
                }

                Log(@"Create process for port=" + UDPRemotePort);
                _startTimer.Start();
                // The launch runs on a separate thread, so Start returns without waiting for the
                // process. BeforeStart(true) fires before that thread starts, and launch
                // exceptions are only traced, not thrown to the caller.
                _startThread = new Thread(o =>
                {
                    try
                    {
                        if (ShowTerminalWindowMode == ShowTerminalWindowMode.None)
                        {
                            _newProcessHlp = ProcessHlp.StartProcess(PathToExe, StartArguments + arguments,
                                WorkingDirectory, true, false);
                        }
                        else
                        {
                            _newProcess = new Process();
                            _newProcess.StartInfo.FileName = PathToExe;
                            _newProcess.StartInfo.Arguments = StartArguments + arguments;
                            _newProcess.StartInfo.WorkingDirectory = WorkingDirectory;
                            _newProcess.StartInfo.CreateNoWindow = true;

                            if (ShowTerminalWindowMode == ShowTerminalWindowMode.WriteToFile)
                            {
                                // Output redirection requires UseShellExecute to be false; the
                                // other modes use the shell to apply the window style.
                                _newProcess.StartInfo.UseShellExecute = false;
                            }
                            else
                            {
                                _newProcess.StartInfo.UseShellExecute = true;
                                _newProcess.StartInfo.WindowStyle = (ShowTerminalWindowMode == ShowTerminalWindowMode.Min || ShowTerminalWindowMode == ShowTerminalWindowMode.MinInactive)
                                    ? ProcessWindowStyle.Minimized
                                    : ProcessWindowStyle.Hidden;
                            }
                            if (ShowTerminalWindowMode == ShowTerminalWindowMode.WriteToFile)
                            {
                                _newProcess.StartInfo.RedirectStandardOutput = true;
                                // Each output line is passed as an argument to the {0} format, so
                                // braces in it are not parsed as placeholders.
                                _newProcess.OutputDataReceived += (sender, args) => Log("{0}", args.Data);
                            }
                            _newProcess.Start();
                            _newProcess.Exited += NewProcessOnExited;
                            Log("Started process (pid={0})", _newProcess.Id);

                            if (ShowTerminalWindowMode == ShowTerminalWindowMode.WriteToFile)
                            {
                                _logStream.WriteLine("--------------Started process ({0}) : {1} ", _newProcess.Id, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                                // Asynchronous reading starts after the marker line and feeds each
                                // line through OutputDataReceived into Log.
                                _newProcess.BeginOutputReadLine();
                            }
                        }
                    }
                    catch (Exception fb)
                    { TimedTrace.WriteException(false, fb, ToString()); }
                });
                OnBeforeStart(true);
                _startThread.Start();
            }
        }

        public override string ToString()
        {
            return string.Format("{0} (port={0} log={1})", UDPRemotePort, LogFileName);
        }

        #endregion Methods
        private void NewProcessOnExited(object sender, EventArgs eventArgs)
        {
            Log("Exitted");
        }

        const int MaxCountMiniDumps = 20;

        /// <summary>
        /// Raises Stopped first, tracing any handler error, then stops output reading, sends the
        /// quit frame and waits for whichever handle exists to close. Both handles are cleared
        /// afterwards, so a repeated call only raises Stopped and writes the stop marker.
        /// </summary>
        private void KillProcess()
        {
            try
            {
                OnStopped();
            }
            catch (Exception fb)
            {
                TimedTrace.WriteException(false, fb, this);
            }

            if (_newProcess != null
                || _newProcessHlp != null)
            {

                try
                {
                    if (ShowTerminalWindowMode == ShowTerminalWindowMode.WriteToFile && _newProcess != null)
                    {
                        _newProcess.CancelOutputRead();
                    }
                }
                catch (Exception fb)
                {
                    TimedTrace.WriteException(false, fb);
                }

                // The process is asked to exit over UDP before the wait.
                SendRestartCommand(true);

                if (_newProcess != null)
                {
                    ProcessHlp.WaitProcessClosed(_newProcess);
                }
                if (_newProcessHlp != null)
                {
                    _newProcessHlp.WaitProcessClosed();
                }

                Log("Stopped");
            }
            _newProcess = null;
            if (_newProcessHlp != null)
                _newProcessHlp.Dispose();
            _newProcessHlp = null;

            if (_logStream != null)
            {
                _logStream.WriteLine("--------------Stopped " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
            }
        }
        public void SendRestartCommand(bool quit)
        {
            UdpClient udpClient = new UdpClient();
            // Byte 3 carries the quit flag, 1 when quit is requested and 0 otherwise. The CRC of
            // the seven bytes is appended, and the frame goes to the loopback port in
            // UDPRemotePort.
            var data = new byte[] { 0x01, (byte)'A', 0x3C, 0x00, 0x00, 0x00, 0x00 };
            data[3] = (byte) (quit ? 1 : 0);
            var crc = BitConverter.GetBytes(CRC.Calculate(data));
            data = data.Concat(crc).ToArray();
            udpClient.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, UDPRemotePort));
        }


        public void Dispose()
        {

            // The process is stopped before the log stream is closed, so the stop marker can still
            // be written.
            KillProcess();

            if (_logStream != null)
            {
                _logStream.Close();
                _logStream = null;
            }
        }

        public void Restart()
        {
            // The dump is taken first, while the process is still alive.
            CreateHangupDump();
            KillProcess();
            // After the pause Start runs again with UDPRemotePort as stored, so the new instance
            // gets the same port.
            Thread.Sleep(1000);
            Start();
        }

        public void CreateHangupDump()
        {
            // Only a live process started through Process is dumped; a process launched in None
            // mode has no such handle.
            if(_newProcess != null && !_newProcess.HasExited)
            {
                var dir = Path.Combine(WorkingDirectory, "HangupDumps");
                Directory.CreateDirectory(dir);
                // Old .dmp files are pruned with MaxCountMiniDumps as the limit before a new
                // time-named dump is written.
                FileHlp.CleanupFolder(dir, "*.dmp", MaxCountMiniDumps);
                string name = PathUtils.CreateNameOnTime(".dmp");
                MiniDumpHlp.Write(_newProcess, Path.Combine(dir, name), true, false);
            }
        }
    }
}

/*
 * Supervises one instance of an external executable. It starts the executable hidden with the
 * given path, arguments and working folder, checks whether the recorded process id is still alive,
 * and stops it by killing it or through an ExitCodeNotifier. CurrentId is the state every method
 * consults, and zero means no known process. Start and Stop check it against the operating system
 * before acting. EnsureRunning and EnsureStopped wrap them, turn failures into ProcException and
 * add the messages to an error buffer that callers drain with FlushRepeatingErrorsInfo and clear
 * with ResetErrors.
 */
using SoltaRio.Managers.Log;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Shared.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace SoltaRio.Managers.Processes
{
    public class ProcKernel
    {
        /// <summary>
        /// Counts errors added since the last flush, while RepeatingErrorCount keeps counting until
        /// ResetErrors.
        /// </summary>
        private int _unflushedErrorCount = 0;
        private StringBuilder _errorText = new StringBuilder();
        private bool _isErrorTextFriendly = true;
        private ILogManager _logManager;
        private bool _personalLogOption;
        /// <summary>
        /// Set only when Start runs with doLog and the personal log option. Stop closes it and sets
        /// it back to null.
        /// </summary>
        private TraceSource _traceSource;
        private string _suffix;

        /// <summary>
        /// Created on each real start and never cleared here, so every kill or stop after the first
        /// Start goes through it.
        /// </summary>
        private ExitCodeNotifier CurrentExitCodeNotifier;

        public bool ShouldBeRunning { get; set; }
        public bool IsRunning { get; private set; }
        public string FullPath { get; private set; }
        public string Name { get; private set; }
        public string Arguments { get; private set; }
        public int InstanceNumber { get; private set; }
        public string WorkFolder { get; private set; }
        public string StopCommand { get; private set; }
        public bool KillAllOption { get; private set; }
        public DateTime? StartTime { get; private set; }
        public int? PortNumber { get; private set; }
        public ReturnCodeInfo ReturnCode { get; set; }
        public ProjInfo ProjInfo { get; private set; }
        public long VirtualMemory { get; private set; }
        public int NumThreads { get; private set; }
        public int RepeatingErrorCount { get; set; }
        /// <summary>
        /// Zero means no process is known. A non-zero value is the id taken from the last
        /// successful Process.Start.
        /// </summary>
        public int CurrentId { get; private set; }
        /// <summary>
        /// Upper bound shown in the retry messages of EnsureRunning and EnsureStopped, next to
        /// RepeatingErrorCount.
        /// </summary>
        public const int MaxTryCount = 10;

        public ProcKernel(string name, int instanceNumber,
            string fullPath,
            string arguments,
            string workFolder,
            string stopCommand,
            bool killAllOption,
            int? portNumber,
            ILogManager logManager, bool personalLogOption, string suffix)
        {
            this.IsRunning = false;
            this.Name = name;
            this.FullPath = fullPath;
            this.Arguments = arguments;
            this.InstanceNumber = instanceNumber;
            this.WorkFolder = workFolder;
            this.StopCommand = stopCommand;
            this.KillAllOption = killAllOption;
            this.PortNumber = portNumber;
            this._logManager = logManager;
            _personalLogOption = personalLogOption;
            _suffix = suffix;
        }

        /// <summary>
        /// Returns a ProcInfo in every non-exception path. If the recorded process is alive, it
        /// reports its figures without restarting it. If the executable file is missing, it returns
        /// HasError with a user-friendly message instead of throwing. Otherwise it launches a new
        /// process.
        /// </summary>
        public ProcInfo Start(bool doLog = false)
        {
            ProcInfo res = new ProcInfo
            {
                ProcName = this.Name,
                InstanceNumber = this.InstanceNumber,
                ShouldBeRunning = true
            };

            try
            {
                long currentVirtualMemory = 0;
                int currenrNumThreads = 0;
                // Checks whether the process with the recorded id still exists. If the lookup
                // throws, the id is cleared so the launch branch below runs.
                if (this.CurrentId != 0)
                {
                    try
                    {
                        Process p = Process.GetProcessById(this.CurrentId);

                        this.IsRunning = true;
                        // Peak, not current, virtual memory size is what gets stored as
                        // VirtualMemory.
                        currentVirtualMemory = p.PeakVirtualMemorySize64;
                        currenrNumThreads = p.Threads.Count;
                    }
                    catch (Exception ex)
                    {
                        _logManager.WriteDebugInfo(string.Format("{0}#{1} not running ", this.Name, this.InstanceNumber) + ex.Message);
                        IsRunning = false;
                        this.CurrentId = 0;
                    }
                }

                if (this.CurrentId != 0 && !this.IsRunning)
                {
                    throw new ProcException(this.Name, this.InstanceNumber, string.Format("Внутренняя ошибка при запуске процесса {0} #{1} заданно неверно", this.Name, this.InstanceNumber), true);
                }

                // Already running: StartTime stays the time of the original launch, and only the
                // memory, thread and project figures are refreshed.
                if (this.CurrentId != 0 && this.IsRunning)
                {
                    res.ProcId = this.CurrentId;
                    res.IsRunning = this.IsRunning;
                    res.HasError = false;
                    res.StartTime = this.StartTime;
                    res.VirtualMemory = this.VirtualMemory = currentVirtualMemory;
                    res.NumThreads = this.NumThreads = currenrNumThreads;
                    res.ProjInfo = this.ProjInfo = ProjInfoHelper.GetProjInfo(this.Name, this.InstanceNumber, this.WorkFolder);

                    return res;
                }

                if (this.CurrentId == 0 && !this.IsRunning)
                {
                    // A missing executable is reported in the result rather than thrown, and
                    // ReturnCode is cleared so no earlier exit code is reported.
                    if (!File.Exists(this.FullPath))
                    {
                        this.ReturnCode = null;
                        res.ProcId = this.CurrentId;
                        res.IsRunning = this.IsRunning;
                        res.StartTime = this.StartTime;

                        res.HasError = true;
                        res.ErrorInfo = new ErrorInfo
                        {
                            IsUserFriendly = true,
                            ErrorText = string.Format("Расположение процесса {0} #{1} заданно неверно", this.Name, this.InstanceNumber)
                        };

                        return res;
                    }

                    Process p = new Process();
                    p.StartInfo.FileName = this.FullPath;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    p.StartInfo.WorkingDirectory = this.WorkFolder;
                    p.StartInfo.Arguments = this.Arguments;
                    // Without doLog, no output is redirected and UseShellExecute stays at its
                    // default.
                    if (doLog)
                    {
                        if (_personalLogOption)
                        {

                            _traceSource = new TraceSource(string.Format("Trace {0}{1}:",
    this.Name,
    this.InstanceNumber));

                            // The file name joins name, instance number and date, so for example
                            // Name "srv" and instance 2 give "srv2_yyyy.MM.dd.txt". This makes one
                            // file per instance per day.
                            string d = DateTime.Now.ToString("yyyy.MM.dd");
                            string nameOfFile = $"{this.Name}{this.InstanceNumber}_{d}.txt";
                            // Trailing backslashes are trimmed before one is added, so the folder
                            // path gets exactly one separator whether or not it ends with one.
                            string pathOfFile = _logManager.LogsFolderAbsolutePath.TrimEnd('\\') + '\\' + nameOfFile;

                            _traceSource.Listeners.Add(new TextWriterTraceListener(pathOfFile));
                            // Both streams go to the same trace file. Redirection needs
                            // UseShellExecute false, which is set a few lines below, before Start.
                            p.StartInfo.RedirectStandardOutput = true;
                            p.StartInfo.RedirectStandardError = true;
                            p.OutputDataReceived  += (sender, args) => { TraceWriteLine(args.Data); };
                            p.ErrorDataReceived  += (sender, args) => { TraceWriteLine(args.Data); };
                        }
                        _logManager?.WriteInfo("process.start(" + this.Name + "): " + p.StartInfo.FileName + " " + p.StartInfo.Arguments);
                        p.StartInfo.UseShellExecute = false;
                    }
                    // The notifier is created before Start and gets the real id right after it,
                    // because the id only exists once the process has started.
                    CurrentExitCodeNotifier = ExitCodeNotifier.BeforeProcessStart(this, p, _suffix);

                    this.IsRunning = p.Start();
                    // One id is stored in three places: the result, CurrentId, and the notifier's
                    // Id.
                    res.ProcId = this.CurrentId = this.CurrentExitCodeNotifier.Id = p.Id;
                    if (doLog)
                    {
                        if (_personalLogOption)
                        {
                            // Asynchronous reading must begin after Start. Until then, the
                            // OutputDataReceived and ErrorDataReceived handlers do not fire.
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                        }
                        _logManager?.WriteInfo(string.Format("looks like process {0} started, id is {1}", this.Name, p.Id));
                    }

                    this.StartTime = DateTime.Now;
                    res.StartTime = this.StartTime;
                    res.IsRunning = this.IsRunning;
                    res.HasError = false;
                    // Read right after launch, so these figures describe the freshly started
                    // process.
                    res.VirtualMemory = this.VirtualMemory = p.PeakVirtualMemorySize64;
                    res.NumThreads = this.NumThreads = p.Threads.Count;
                    res.ProjInfo = this.ProjInfo = ProjInfoHelper.GetProjInfo(this.Name, this.InstanceNumber, this.WorkFolder);

                    return res;
                }

                throw new ProcException(this.Name, this.InstanceNumber, string.Format("Внутренняя ошибка при запуске процесса {0} #{1} заданно неверно", this.Name, this.InstanceNumber), true);
            }

            catch (ProcException)
            {
                throw;
            }

            catch (Exception ex)
            {
                throw new ProcException(this.Name, this.InstanceNumber, string.Format("Ошибка при попытке остановки процесса {0} #{1}", this.Name, this.InstanceNumber), ex, true);
            }
        }

        /// <summary>
        /// Checks CurrentId against the operating system, then ends the process. A process that is
        /// already gone counts as a clean stop with no error. It also closes the trace log and
        /// clears StartTime and ReturnCode.
        /// </summary>
        public ProcInfo Stop()
        {
            ProcInfo res = new ProcInfo
            {
                ProcName = this.Name,
                InstanceNumber = this.InstanceNumber,
                ShouldBeRunning = false
            };
            try
            {
                _logManager.WriteInfo(string.Format("Stopping process {0} #{1} with process id ={2}", this.Name, this.InstanceNumber, this.CurrentId));
                if (this.CurrentId != 0)
                {
                    try
                    {
                        Process.GetProcessById(this.CurrentId);
                        this.IsRunning = true;
                    }
                    catch (Exception ex)
                    {
                        _logManager.WriteDebugInfo(string.Format("{0}#{1} not running ", this.Name, this.InstanceNumber) + ex.Message);
                        IsRunning = false;
                        this.CurrentId = 0;
                    }
                }
                // Nothing to stop: the result reports success and also carries the port number,
                // which only this branch fills in.
                if (this.CurrentId == 0 && !this.IsRunning)
                {
                    this.ReturnCode = null;
                    this.StartTime = null;

                    res.ProcId = this.CurrentId;
                    res.HasError = false;
                    res.IsRunning = this.IsRunning;
                    res.StartTime = this.StartTime;
                    res.PortNumber = this.PortNumber;

                    return res;
                }

                if (this.CurrentId == 0 && this.IsRunning)
                {
                    throw new ProcException(this.Name, this.InstanceNumber, string.Format("Внутренняя ошибка при остановке процесса {0} #{1} заданно неверно", this.Name, this.InstanceNumber), true);
                }

                if (this.CurrentId != 0 && this.IsRunning)
                {

                    // The process is looked up again. If it has vanished since the check above, p
                    // is null and CurrentId is left unchanged, though IsRunning still becomes
                    // false below.
                    Process p = Process.GetProcesses().FirstOrDefault(o => o.Id == this.CurrentId);

                    if (p != null)
                    {
                        if (!this.KillAllOption)
                        {
                            // The name "mplc" is the only one that goes through StopOtherProcess.
                            // Every other name is killed.
                            if (this.Name != "mplc")
                                this.KillOtherProcess(p);
                            else
                                this.StopOtherProcess(p);
                        }
                        else
                        {
                            // With KillAllOption, every process whose name equals Name is killed,
                            // not just the one with CurrentId.
                            foreach (var item in Process.GetProcessesByName(this.Name))
                            {
                                KillOtherProcess(item);
                            }
                        }

                        this.CurrentId = 0;
                    }
                    _traceSource?.Close();
                    _traceSource = null;
                    this.IsRunning = false;
                    this.StartTime = null;
                    this.ReturnCode = null;

                    res.ProcId = this.CurrentId;
                    res.IsRunning = this.IsRunning;
                    res.StartTime = this.StartTime;
                    res.HasError = false;

                    return res;

                }

                throw new ProcException(this.Name, this.InstanceNumber, string.Format("Внутренняя ошибка при остановке процесса {0} #{1} заданно неверно", this.Name, this.InstanceNumber), true);

            }
            catch (ProcException)
            {
                throw;
            }

            catch (Exception ex)
            {
                throw new ProcException(this.Name, this.InstanceNumber, string.Format("Ошибка при попытке остановки процесса {0} #{1}", this.Name, this.InstanceNumber), ex, true);
            }
        }

        /// <summary>
        /// Uses the notifier when one exists, and otherwise kills the process directly. It waits
        /// for exit in both cases, so it blocks until the process has ended.
        /// </summary>
        public void KillOtherProcess(Process p)
        {
            if (CurrentExitCodeNotifier != null)
            {
                CurrentExitCodeNotifier.KillOtherProcess(p);
            }
            else
            {
                // в остальных случаях просто убиваем экземпляр полцесса
                p.Kill();
            }
            p.WaitForExit();
        }

        /// <summary>
        /// Same routing as KillOtherProcess, but it asks the notifier for a stop instead of a kill.
        /// It still kills directly when no notifier exists.
        /// </summary>
        public void StopOtherProcess(Process p)
        {
            if (CurrentExitCodeNotifier != null)
            {
                CurrentExitCodeNotifier.StopOtherProcess(p);
                p.WaitForExit();
            }
            else
            {
                // в остальных случаях просто убиваем экземпляр полцесса
                p.Kill();
                p.WaitForExit();
            }          
        }

        /// <summary>
        /// Starts the process when no id is recorded or the recorded process is gone. A live
        /// process is left alone, and only its trace output is flushed.
        /// </summary>
        public void EnsureRunning(bool doLog = false)
        {
            try
            {
                // Запуска процесса не было
                if (this.CurrentId == 0)
                {
                    Start(doLog);
                    return;
                }
                else
                {
                    // Процесс завершен
                    Process p = ProcHelper.GetProcess(this.CurrentId);
                    // Start's result is discarded here, so a missing executable shows up only in
                    // Start's return value and not as an error.
                    if (p == null)
                    {
                        Start(doLog);
                    }
                }
                // Reached only when CurrentId was non-zero, so a first start returns before this
                // flush.
                _traceSource?.Flush();
            }

            catch (ProcException ex)
            {
                // The message is buffered and the exception rethrown, so the caller sees the
                // failure and a later flush reports it.
                AddError(ex.Message);
                throw;
            }

            catch (Exception ex)
            {
                // The text is built before AddError increments RepeatingErrorCount. On the first
                // failure it therefore shows "0/10".
                string message = string.Format("Ошибка при перезапуске процесса {0} (#{1}), попытка {2}/{3}", this.Name, this.InstanceNumber, this.RepeatingErrorCount, ProcKernel.MaxTryCount);
                AddError(ex.Message);
                throw new ProcException(this.Name, this.InstanceNumber, message, ex, true);
            }
        }

        /// <summary>
        /// Calls Stop only when both CurrentId and IsRunning say a process is running. Otherwise it
        /// does nothing.
        /// </summary>
        public void EnsureStopped()
        {
            try
            {
                if (this.CurrentId != 0 && this.IsRunning)
                {
                    Stop();
                }
            }

            catch (ProcException ex)
            {
                AddError(ex.Message);
                throw;
            }

            catch (Exception ex)
            {
                string message = string.Format("Ошибка при остановке процесса {0} (#{1}), попытка {2}/{3}", this.Name, this.InstanceNumber, this.RepeatingErrorCount, ProcKernel.MaxTryCount);
                AddError(ex.Message);
                throw new ProcException(this.Name, this.InstanceNumber, message, ex, true);
            }
        }

        /// <summary>
        /// Returns null when nothing is pending. Otherwise it returns every buffered message and
        /// empties the buffer. RepeatingErrorCount is not reset.
        /// </summary>
        public ErrorInfo FlushRepeatingErrorsInfo()
        {
            ErrorInfo res = new ErrorInfo();

            if (this._unflushedErrorCount <= 0)
            {
                return null;
            }

            res.IsUserFriendly = this._isErrorTextFriendly;
            res.ErrorText = this._errorText.ToString();
            this._errorText.Clear();
            this._unflushedErrorCount = 0;

            return res;
        }

        /// <summary>
        /// Each call raises both counters by one and adds one line of text.
        /// </summary>
        private void AddError(string text)
        {
            this.RepeatingErrorCount++;
            this._unflushedErrorCount++;
            this._errorText.AppendLine(text);
        }

        /// <summary>
        /// Clears both counters and the text. Buffered messages not yet flushed are lost.
        /// </summary>
        public void ResetErrors()
        {
            this.RepeatingErrorCount = 0;
            this._unflushedErrorCount = 0;
            this._errorText.Clear();
        }

        /// <summary>
        /// Writes straight to each listener. When a stream ends, the event data is null and is
        /// written as an empty line. After Stop has nulled the trace source, late events are
        /// dropped.
        /// </summary>
        private void TraceWriteLine(string text)
        {
            string message = text ?? string.Empty;
            if (_traceSource?.Listeners == null || _traceSource.Listeners.Count == 0) return;
            foreach (var listner in _traceSource.Listeners)
            {
                ((TraceListener)listner).WriteLine(message);
            }
        }
    }
}

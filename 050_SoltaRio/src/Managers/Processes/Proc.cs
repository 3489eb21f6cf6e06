using SoltaRio.Managers.Log;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Shared.Dtos.Processes;
using System;
using System.Diagnostics;

namespace SoltaRio.Managers.Processes
{
    /// <summary>
    /// A general, and not specific, application
    /// that keeps heartbeat operation but not mandatory profile
    /// </summary>
    public class Proc
    {
        /// <summary>
        /// All state and behaviour live in the kernel; this class forwards to it, except for
        /// DebugPortNumber, which is held here.
        /// </summary>
        private readonly ProcKernel _kernel = null;
        private ILogManager _logManager = null;

        #region Public Properties
        /// <summary>
        /// Indicates whether the job should restart itself (by supervisor scenario) 
        /// </summary>
        public bool ShouldBeRunning
        {
            get { return _kernel.ShouldBeRunning; }
            set { _kernel.ShouldBeRunning = value; }
        }

        /// <summary>
        /// Indicates whether the server is alive
        /// </summary>
        public bool IsRunning => _kernel.IsRunning;

        /// <summary>
        /// Full absolute path
        /// </summary>
        public string FullPath => _kernel.FullPath;

        /// <summary>
        /// Shortened name of the process (without .exe extension)
        /// </summary>
        public string Name => _kernel.Name;

        /// <summary>
        /// Arguments for Process.Start (optional)
        /// </summary>
        public string Arguments => _kernel.Arguments;

        /// <summary>
        /// Sets the instance number of the process identity
        /// </summary>
        public int InstanceNumber => _kernel.InstanceNumber;

        /// <summary>
        /// Sets the id of the process
        /// </summary>
        public int CurrentId => _kernel.CurrentId;

        /// <summary>
        /// Defines work folder
        /// </summary>
        public string WorkFolder => _kernel.WorkFolder;

        /// <summary>
        /// Defines a stop command
        /// </summary>
        public string StopCommand => _kernel.StopCommand;

        /// <summary>
        /// Defines whether to kill other instances with the process identity
        /// </summary>
        public bool KillAllOption => _kernel.KillAllOption;

        /// <summary>
        /// Holds a reference to the return code
        /// </summary>
        public ReturnCodeInfo ReturnCode
        {
            get => _kernel.ReturnCode;
            set => _kernel.ReturnCode = value;
        }

        /// <summary>
        /// Holds a reference to project info (for the specific monitoring process)
        /// </summary>
        public ProjInfo ProjInfo => _kernel.ProjInfo;

        /// <summary>
        /// Gets the virtual memory
        /// </summary>
        public long VirtualMemory => _kernel.VirtualMemory;

        /// <summary>
        /// Get number of threads
        /// </summary>
        public int NumThreads => _kernel.NumThreads;

        /// <summary>
        /// Gets the start time of the process
        /// </summary>
        public DateTime? StartTime => _kernel.StartTime;

        /// <summary>
        /// Provide the port number that the process could use
        /// </summary>
        public int? PortNumber => _kernel.PortNumber;

        /// <summary>
        /// Provide the debugging port number that the process could use
        /// </summary>
        public int? DebugPortNumber { get; private set; }
        #endregion Public Properties

        #region Public Ctors
        /// <summary>
        /// Type of server job that implements the process operation (provide an mplc.exe project)
        /// </summary>
        /// <param name="procCandidate"></param>
        /// <param name="logManager"></param>
        /// <param name="suffix"></param>
        public Proc(ProcCandidate procCandidate, ILogManager logManager, string suffix)
        {
            _logManager = logManager;
            // The suffix and log option go to the kernel only; nothing else in this class uses
            // them.
            _kernel = new ProcKernel(procCandidate.Name, procCandidate.InstanceNumber, procCandidate.FullPath, procCandidate.Arguments, procCandidate.WorkFlder, procCandidate.StopCommand, procCandidate.KillAllOption, procCandidate.PortNumber, _logManager, procCandidate.LogOption, suffix);
            // Set after the kernel exists because the setter writes through to it.
            ShouldBeRunning = procCandidate.ShouldBeRunning;
            // The debug port is not passed to the kernel, so only this wrapper knows about it.
            DebugPortNumber = procCandidate.DebugPortNumber;
        }
        #endregion Public Ctors

        #region Controllers
        /// <summary>
        /// Giving the server a kick off
        /// </summary>
        public ProcInfo Start(bool doLog = false)
        {
            return _kernel.Start(doLog);
        }

        /// <summary>
        /// Stopping the process
        /// </summary>
        public ProcInfo Stop()
        {
            return _kernel.Stop();
        }

        /// <summary>
        /// Method sequentially invokes Get()
        /// while permiting a reset upon restart
        /// </summary>
        public void EnsureRunning(bool doLog = false)
        {
            _kernel.EnsureRunning(doLog);
        }

        /// <summary>
        /// Ensures stop on demand
        /// </summary>
        public void EnsureStopped()
        {
            _kernel.EnsureStopped();
        }

        /// <summary>
        /// Given a Windows Process kills it
        /// </summary>
        /// <param name="p"></param>
        public void KillOtherProcess(Process p)
        {
            _kernel.KillOtherProcess(p);
        }

        /// <summary>
        /// Given a Windows Process stops it politely
        /// </summary>
        /// <param name="p"></param>
        public void StopOtherProcess(Process p)
        {
            _kernel.StopOtherProcess(p);
        }

        /// <summary>
        /// When repeating errors has been raised dispose all errors
        /// </summary>
        public ErrorInfo FlushRepeatingErrorsInfo()
        {
            return _kernel.FlushRepeatingErrorsInfo();
        }
        #endregion Controllers
    }
}

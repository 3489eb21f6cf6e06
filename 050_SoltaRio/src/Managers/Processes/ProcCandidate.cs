/*
 * Holds the settings for one wanted process instance: executable path, arguments, instance and
 * port numbers, working folder, pre-start and stop commands, and kill-all and log switches. Every
 * value except ShouldBeRunning is fixed at construction.
 */
namespace SoltaRio.Managers.Processes
{
    public class ProcCandidate
    {
        /// <summary>
        /// The only settable property, so the wanted state can change while the rest of the
        /// settings stay the same. The constructor defaults it to true.
        /// </summary>
        public bool ShouldBeRunning { get; set; }
        public string FullPath { get; }
        public string Name { get; }
        public string Arguments { get; }
        public int InstanceNumber { get; }
        public int PortNumber { get; }
        /// <summary>
        /// Nullable, unlike PortNumber, so an instance can have no debug port.
        /// </summary>
        public int? DebugPortNumber { get; }
        public string WorkFlder { get; }
        public string PreStart { get; }
        public string StopCommand { get; }
        public bool KillAllOption { get; }
        public bool LogOption { get; }

        public ProcCandidate(int instanceNumber,
        string fullPath,
        string name,
        string arguments,
        int portNumber,
        int? debugPortNumber,
        string workFolder,
        string preStart,
        string stopCommand,
        bool killAllOption,
        bool logOption,
        bool shouldBeRunning = true
        )
        {
            this.ShouldBeRunning = shouldBeRunning;
            this.FullPath = fullPath;
            this.Arguments = arguments;
            this.Name = name;
            this.InstanceNumber = instanceNumber;
            this.PortNumber = portNumber;
            this.DebugPortNumber = debugPortNumber;
            // The workFolder argument is stored under the property name WorkFlder.
            this.WorkFlder = workFolder;
            this.PreStart = preStart;
            this.StopCommand = stopCommand;
            this.KillAllOption = killAllOption;
            this.LogOption = logOption;
        }
    }
}

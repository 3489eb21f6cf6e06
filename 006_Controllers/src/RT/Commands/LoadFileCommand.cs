/*
 * Sends one file to a named file on the controller, or only checks it against the file's first
 * bytes. The data comes from a stream or from a local path that is read on first send. The Options
 * flags drive both the finish state chosen in the constructor and the fields of the start request.
 */
using System.IO;
using AlvaVio.Library;

namespace Controllers.RT.Commands
{
    public class LoadFileCommand : LoadCommand
    {
        private string _controllerFile;
        private readonly Options _options;
        private int _checkByteCount;

        protected LoadFileCommand() { }

        /// <summary>
        /// Finish state: OnlyCheckFile gives Start, otherwise UseRestartCommand gives
        /// WaitUntilRestarted, otherwise EndLoad; so Normal ends in WaitUntilRestarted and
        /// DontRunRestartCommand in Start.
        /// </summary>
        public LoadFileCommand(ControllerDriver driver,
            Stream inputStream, string controllerFile,
            Options options = 0, int checkByteCount = 0, ConfigLoadingStatus status = ConfigLoadingStatus.UserLoading)
            : base((byte)0x36, driver, status, (options & Options.OnlyCheckFile) != 0
                                            ? State.Start
                                            : (options & Options.UseRestartCommand) != 0
                                                ? State.WaitUntilRestarted
                                                : State.EndLoad)
        {
            _stream = inputStream;
            _controllerFile = controllerFile;
            _options = options;
            _checkByteCount = checkByteCount;
        }

        private string _file;

        /// <summary>
        /// Keeps only the path; SendStart reads the file into memory, so a missing file fails on
        /// send, not here.
        /// </summary>
        public LoadFileCommand(ControllerDriver driver, string file, string controllerFile,
            Options options, int checkByteCount, ConfigLoadingStatus status)
            : this(driver, (Stream)null, controllerFile, options, checkByteCount, status)
        {
            _file = file;
        }

        public override void SendStart()
        {
            // A stream passed through the other constructor takes precedence over _file.
            if (!string.IsNullOrEmpty(_file) && _stream == null)
                _stream = new MemoryStream(File.ReadAllBytes(_file));

            InitRequest();
            AddStartSignature(0x36);
            AddBytesToCommand((byte)_options);
            // Only-check requests announce a size of 0.
            AddBytesToCommand((_options & Options.OnlyCheckFile) == 0 ? StreamSize : 0);
            AddBytesToCommand(ConversionUtils.GetUTF8StringWithLength(ControllerFile));
            // Reads the first _checkByteCount bytes and rewinds both before and after, so later
            // data still starts at offset 0; the count goes out as a 16-bit value before the
            // bytes.
            if ((_options & Options.CheckHeader) != 0)
            {
                var bytes = new byte[_checkByteCount];
                _stream.Seek(0, SeekOrigin.Begin);
                _stream.Read(bytes, 0, _checkByteCount);
                _stream.Seek(0, SeekOrigin.Begin);
                AddBytesToCommand((short)_checkByteCount);
                AddBytesToCommand(bytes);
            }
            AddCrcToMessage();
            _replyMessageLength = 12;
        }

        public enum Options
        {
            None = 0,
            CheckHeader = 1,
            OnlyCheckFile = 2,
            UseRestartCommand = 4,
            // загрузка с проверкой заголовка и перезапуском
            Normal = CheckHeader | UseRestartCommand,
            // только проверка файла по заголовку, без загрузки и перезапуска
            DontRunRestartCommand = CheckHeader | OnlyCheckFile
        }

        protected override void LoadConfigSuccess(bool same)
        {
            // ValuesConfigDiffer is set only for values.bin, and is true only when the reply says
            // the file differs while _state is Start, the finish state of an only-check load.
            if (ControllerFile == "values.bin")
            {
                _driver.State.ValuesConfigDiffer = !same && _state == State.Start;
            }
            base.LoadConfigSuccess(same);
        }

        protected override string LoadingItem
        {
            get { return "файла " + ControllerFile; }
        }

        /// <summary>
        /// Each read builds a new, driverless instance already marked Completed.
        /// </summary>
        public static LoadFileCommand NotUsedInstance
        {
            get { return new LoadFileCommand() { CommandState = CommandState.Completed }; }
        }

        public override string CommandID
        {
            get { return ControllerFile; }
        }

        public string ControllerFile
        {
            get { return _controllerFile; }
        }
    }
}

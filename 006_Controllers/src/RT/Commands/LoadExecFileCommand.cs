/*
 * Uploads an executable-system folder to the controller by turning each file under it into a
 * queued LoadFileCommand. The constructor resolves the folder, walks it recursively into
 * _filesToLoad and sets _state to EndLoad. ChangeStateAndSend then sends one file per reply, using
 * _loadFilesState to mark when sending started and when it finished. Once the queue is empty it
 * hands over to the base LoadCommand flow, whose start and restart requests are built by SendStart
 * and SendRestart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Controllers.Configuration.AdditionFiles;
using SelbeLia.Common;

namespace Controllers.RT.Commands
{

    public class LoadExecFileCommand : LoadCommand
    {

        /// <summary>
        /// When true, SendStart sends version 0 instead of Const.CurrentVersion.
        /// </summary>
        protected bool _forceReloading;
        /// <summary>
        /// Tracks the file queue: NotStarted until ChangeStateAndSend first sees EndLoad with files
        /// queued, SendFiles while they go out, Done after the OK reply to the last one.
        /// </summary>
        private LoadFilesState _loadFilesState;

        /// <summary>
        /// Filled once by the constructor and consumed front to back, so files reach the controller
        /// in enumeration order, each folder's files before its subfolders.
        /// </summary>
        private readonly Queue<AdditionFile> _filesToLoad = new Queue<AdditionFile>();

        protected LoadExecFileCommand()
        {
        }

        public LoadExecFileCommand(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status)
            : this(driver, forceReloading, status, State.WaitUntilRestarted, null)
        {
        }

        /// <summary>
        /// Recursively queues every file under path, pairing its controller-side name under
        /// controllerPath with its local path; for example path\lib\a.so with controllerPath "new"
        /// becomes new\lib\a.so.
        /// </summary>
        private void AddFolderFiles(string controllerPath, string path)
        {
            foreach (var file in Directory.EnumerateFiles(path))
            {
                var fileName = Path.GetFileName(file);
                // These two names are skipped at every folder level, not only at the root.
                if (fileName != "mplc_service" && fileName != "mplc.tar.gz")
                    _filesToLoad.Enqueue(new AdditionFile(Path.Combine(controllerPath, fileName), Path.Combine(path, fileName)));   
            }

            foreach (var dir in Directory.EnumerateDirectories(path))
            {
                // The subfolder name is appended to both the controller-side and the local path,
                // so the tree layout is kept.
                AddFolderFiles(Path.Combine(controllerPath, Path.GetFileName(dir)), Path.Combine(path, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// Resolves pathToDir, queues its files and sets _state to EndLoad; with status
        /// ConfigLoadingStatus.RevertToBaсkup it returns early with an empty queue, leaving only
        /// the base flow.
        /// </summary>
        public LoadExecFileCommand(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status, State finishState, string pathToDir)
            : base((byte)0x35, driver, status, finishState)
        {
            _forceReloading = forceReloading;

            // Starts empty; the queued files travel through their own LoadFileCommand instances,
            // not through this stream.
            _stream = new MemoryStream();
            if (status == ConfigLoadingStatus.RevertToBaсkup)
            {
                return;
            }
            if (string.IsNullOrEmpty(pathToDir))
                throw new System.ArgumentNullException(nameof(pathToDir));

            // A relative path is first looked up under MasterPLC\PLC in the program config folder;
            // if that folder is missing the path is kept as given and checked below.
            if(!Path.IsPathRooted(pathToDir))
            {
                var plDir = pathToDir;
                var plcConfigDir = Path.Combine(Path.Combine(global::SelbeLia.Common.Locations.ProgramConfigPath, @"MasterPLC\PLC"), plDir);
                if (Directory.Exists(plcConfigDir))
                    pathToDir = plcConfigDir;

                if (string.IsNullOrEmpty(pathToDir))
                {
                    if (plDir != string.Empty)
                    {
                        ShowError("Не могу найти исполнительную систему (" + plDir + ")", false);
                    }
                    return;
                }
            }

           
            if (!Directory.Exists(pathToDir))
                throw new System.InvalidOperationException("Ошибка загрузки системы (не найдена папка файл '" + pathToDir + "')");

            // "new" is the root of every controller-side name.
            AddFolderFiles("new", pathToDir);

            _state = State.EndLoad;
        }

        /// <summary>
        /// The start request carries the stream size and the version; a 12-byte reply is expected.
        /// </summary>
        public override void SendStart()
        {
            InitRequest();
            AddStartSignature(0x35);
            AddBytesToCommand(BitConverter.GetBytes(StreamSize));
            if (_forceReloading)
                AddBytesToCommand(BitConverter.GetBytes((uint)0));
            else
                AddBytesToCommand(BitConverter.GetBytes(Const.CurrentVersion));

            AddCrcToMessage();
            _replyMessageLength = 12;
        }

        /// <summary>
        /// The restart request is a single 1 byte followed by three zero bytes; the reply is 9
        /// bytes.
        /// </summary>
        protected override void SendRestart()
        {
            InitRequest();
            AddStartSignature(0x3C);
            AddBytesToCommand((byte)1);
            AddBytesToCommand(new byte[3]);

            AddCrcToMessage();
            _replyMessageLength = 0x9;
        }

        protected override string LoadingItem
        {
            get { return "исполнительной системы"; }
        }

        public override ControllerLoadOptions RestartLoadOptions
        {
            get { return ControllerLoadOptions.NeedRestartConfig | ControllerLoadOptions.NeedRestartController; }
        }
        private enum LoadFilesState
        {
            NotStarted,
            SendFiles,
            Done,
            Error
        }
        /// <summary>
        /// Trace for two queued files: the first call with _state EndLoad switches to SendFiles,
        /// sets file 1 as _mergedCommand and returns false; its OK reply dequeues file 2; the OK
        /// reply to file 2 finds the queue empty, sets Done and falls through to the base class.
        /// Any non-OK reply goes to ProcessError instead.
        /// </summary>
        protected override bool ChangeStateAndSend(ControllerCommand mergedCommand)
        {
            if (mergedCommand != null)
            {
                if (mergedCommand.StatusOfCurrentReplay != ReplyStatus.OK)
                    return ProcessError(string.Format("Ошибка выполнения команды {0} : {1}", mergedCommand, mergedCommand.ReplyErrorMessage));
                if (_loadFilesState == LoadFilesState.SendFiles && _filesToLoad.Count == 0)
                    _loadFilesState = LoadFilesState.Done;

            }
            if (_state == State.EndLoad && _filesToLoad.Count > 0 && _loadFilesState == LoadFilesState.NotStarted)
                _loadFilesState = LoadFilesState.SendFiles;

            if(_loadFilesState == LoadFilesState.SendFiles && _filesToLoad.Count>0)
            {
                var f = _filesToLoad.Dequeue();
                _mergedCommand = new LoadFileCommand(_driver, f.Path, f.Name, 0, 0, _status);
                return false;
            }

            return base.ChangeStateAndSend(mergedCommand);
        }
        /// <summary>
        /// Reports whether the folder exists; unlike the constructor, a relative path counts only
        /// when it exists under MasterPLC\PLC in the program config folder.
        /// </summary>
        public static bool IsDirExists(string pathToDir)
        {
     
            if (!Path.IsPathRooted(pathToDir))
            {
                var plDir = pathToDir;
                var plcConfigDir = Path.Combine(Path.Combine(Locations.ProgramConfigPath, @"MasterPLC\PLC"), plDir);
                if (!Directory.Exists(plcConfigDir))
                    return false;
            }
            else
            {
                if (!Directory.Exists(pathToDir))
                    return false;
            }

            return true;
        }
    }
}

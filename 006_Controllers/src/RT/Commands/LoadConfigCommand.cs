/*
 * Loads the driver's configuration bytes with function 0x32 through the base state machine. When
 * the transfer reaches EndLoad and the configuration has additional files, it synchronizes those
 * files with the controller through a chain of merged commands. The chain downloads the remote
 * index "cfg/_files.xml", optionally uploads an index of unchanged files, uploads changed or new
 * files and deletes removed ones one at a time, then uploads the full index. Each merged command's
 * completion re-enters ChangeStateAndSend, which advances _loadFilesState and hands control back
 * to the base once there is nothing left to send.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using Controllers.Configuration;
using Controllers.Configuration.AdditionFiles;

namespace Controllers.RT.Commands
{
    public class LoadConfigCommand : LoadCommand
    {
        protected bool _forceReloading;
        /// <summary>
        /// Progress of the additional-file sync. It leaves NotStarted only at EndLoad, so the sync
        /// runs after the main transfer and before any restart.
        /// </summary>
        private LoadFilesState _loadFilesState = LoadFilesState.NotStarted;
        private Queue<AdditionFile> _filesToLoad;
        private Queue<string> _filesToDelete;
        private AdditionFilesList _filesList;
        private AdditionFilesList _unchangedFilesList;

        private enum LoadFilesState
        {
            NotStarted,
            GetIndexFile,
            SendUnchangedIndex,
            SendFiles,
            SendIndex,
            Done,
            Error,
        }

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        protected LoadConfigCommand()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver">Драйвер контроллера</param>
        /// <param name="forceReloading">Признак принудительной перезагрузки</param>
        /// <param name="status">Причина загрузки конфигурации</param>
        public LoadConfigCommand(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status)
            : this(driver, forceReloading, status, State.WaitUntilRestarted)
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver">Драйвер контроллера</param>
        /// <param name="forceReloading">Признак принудительной перезагрузки</param>
        /// <param name="status">Причина загрузки конфигурации</param>
        public LoadConfigCommand(ControllerDriver driver, bool forceReloading, ConfigLoadingStatus status, State finishState)
            : base(0x32, driver, status, finishState)
        {
            _forceReloading = forceReloading;
            // For RevertToBaсkup an empty stream is sent, which the base machine turns into a
            // start request followed directly by a restart.
            if (status == ConfigLoadingStatus.RevertToBaсkup)
                _stream = new MemoryStream();
            else
            {
                // Task limits are checked before the stream is created, so an oversized
                // configuration throws from the constructor.
                CheckConfig();
                _stream = new MemoryStream(_driver.ConfigBytes);
            }
        }

        /// <summary>
        /// Counts the TaskFB and TaskSerial tasks and throws through ShowError when either exceeds
        /// the controller's limit. For example, 9 FB tasks against a limit of 8 fails, while 8
        /// passes.
        /// </summary>
        private void CheckConfig()
        {
            int fbTasksCount = 0;
            int serialTasksCount = 0;
            foreach (var task in Config.Tasks)
            {
                if (task is TaskFB)                
                    ++fbTasksCount;
                else if (task is TaskSerial)
                    ++serialTasksCount;
            }

            if (fbTasksCount > _driver.Manager.Ability.MaxNumberOfFbTask)
            {
                ShowError(string.Format("Количество задач пользователя({0}) превышает максимально допустимое({1}).",
                                        fbTasksCount, _driver.Manager.Ability.MaxNumberOfFbTask), true);
            }
            if (serialTasksCount > _driver.Manager.Ability.MaxNumberOfSerialTask)
            {
                ShowError(string.Format("Количество задач опроса УСО({0}) превышает максимально допустимое({1}).",
                                        serialTasksCount, _driver.Manager.Ability.MaxNumberOfSerialTask), true);
            }
        }

        private ControllerConfig Config
        {
            get { return _driver.ProxyFB.Config; }
        }

        public override void SendStart()
        {
            InitRequest();
            AddStartSignature(0x32);
            // Start frame: signature 0x32, the 4-byte stream size, a 16-byte version id and the
            // CRC; a 12-byte reply is expected. A forced reload sends a fresh random GUID, and a
            // normal reload sends the binary config's version id.
            AddBytesToCommand(BitConverter.GetBytes(StreamSize));
            byte[] guid = new byte[16];
            if (_forceReloading)
                guid = Guid.NewGuid().ToByteArray();
            else
                guid = _driver.Manager.BinaryConfig.ConfigVersionID;
            AddBytesToCommand(guid);
            AddCrcToMessage();
            _replyMessageLength = 12;
        }

        protected override string LoadingItem
        {
            get { return "конфигурации"; }
        }

        public override ControllerLoadOptions RestartLoadOptions
        {
            get { return ControllerLoadOptions.NeedRestartConfig; }
        }

        public override string ToString()
        {
            return "загрузка " + LoadingItem;
        }

        protected override bool ChangeStateAndSend(ControllerCommand mergedCommand)
        {
            // The sync begins only once: at EndLoad, with additional files present, and not
            // started yet. The UploadCommand gets IndexStateLoaded as its callback, which fills
            // the load and delete queues, and returning false keeps the command running.
            if (_state == State.EndLoad && Config.AdditionalFiles.Count > 0 && _loadFilesState == LoadFilesState.NotStarted)
            {
                _loadFilesState = LoadFilesState.GetIndexFile;
                _filesList = new AdditionFilesList(Config.AdditionalFiles);
                _mergedCommand = new UploadCommand(_driver, "cfg/_files.xml", IndexStateLoaded);
                return false;
            }

            if (mergedCommand != null)
            {
                // A failed merged command aborts the load, except for the index download and
                // deletions, whose failures let the sync continue.
                if (mergedCommand.StatusOfCurrentReplay != ReplyStatus.OK
                    && _loadFilesState != LoadFilesState.GetIndexFile && !(mergedCommand is DeleteFileCommand))
                {
                    return ProcessError(string.Format("Ошибка выполнения команды {0} : {1}", mergedCommand, mergedCommand.ReplyErrorMessage));
                }

                switch (_loadFilesState)
                {
                    case LoadFilesState.GetIndexFile:
                        // With nothing to load or delete, the sync is done. Otherwise the
                        // unchanged-files index is uploaded first when one exists; it is null when
                        // the remote index could not be read.
                        if (_filesToLoad.Count == 0 && _filesToDelete.Count == 0)
                            _loadFilesState = LoadFilesState.Done;
                        else
                            _loadFilesState = _unchangedFilesList == null ? LoadFilesState.SendFiles : LoadFilesState.SendUnchangedIndex;
                        break;
                    case LoadFilesState.SendUnchangedIndex:
                        _loadFilesState = LoadFilesState.SendFiles;
                        break;
                    case LoadFilesState.SendFiles:
                        // Stays in SendFiles until both queues are empty, then moves on to upload
                        // the full index.
                        if (_filesToLoad.Count == 0 && _filesToDelete.Count == 0)
                            _loadFilesState = LoadFilesState.SendIndex;
                        break;
                    case LoadFilesState.SendIndex:
                        _loadFilesState = LoadFilesState.Done;
                        break;
                }

                switch (_loadFilesState)
                {
                    case LoadFilesState.SendFiles:
                        // All uploads are queued before any deletion.
                        if (_filesToLoad.Count > 0)
                        {
                            var file = _filesToLoad.Dequeue();
                            _mergedCommand = new LoadFileCommand(_driver, file.Path, file.Name, LoadFileCommand.Options.None, 0, _status);
                        }
                        else
                        {
                            var file = _filesToDelete.Dequeue();
                            _mergedCommand = new DeleteFileCommand(_driver, file);
                        }
                        return false;
                    case LoadFilesState.SendUnchangedIndex:
                    case LoadFilesState.SendIndex:
                        // The unchanged-files index goes up before the files, and the full local
                        // index after them.
                        var filesList = _loadFilesState == LoadFilesState.SendIndex ? _filesList : _unchangedFilesList;
                        var stream = XmlSerializerCache.SaveToStream(filesList);                        
                        _mergedCommand = new LoadFileCommand(_driver, stream, "cfg/_files.xml", LoadFileCommand.Options.None, 0, _status);
                        return false;
                }
            }

            // Reached when the sync is done, not running, or has no merged command to continue, so
            // the base machine resumes from EndLoad.
            return base.ChangeStateAndSend(mergedCommand);
        }

        private void IndexStateLoaded(Stream s)
        {
            try
            {
                if (s != null)
                {
                    // Files are matched by Name between the remote index (first list) and the
                    // local list (second list). Pairs with equal Hash go to the unchanged index,
                    // keeping the local entry. Pairs with different Hash, plus the Rights entries,
                    // are queued for upload. The names from Lefts are queued for deletion.
                    var remote = (AdditionFilesList)XmlSerializerCache.Load(typeof(AdditionFilesList), s);
                    var synchRes = Synchronizer.Synchronize(remote.Files, _filesList.Files, (first, second) => first.Name == second.Name);
                    _unchangedFilesList = new AdditionFilesList()
                    {
                        Files = synchRes.Boths.Where(pair => pair.First.Hash == pair.Second.Hash).Select(pair => pair.Second).ToList(),
                    };
                    _filesToLoad = new Queue<AdditionFile>(
                        synchRes.Rights.Concat(
                        synchRes.Boths.Where(pair => pair.First.Hash != pair.Second.Hash).Select(pair => pair.Second)));
                    _filesToDelete = new Queue<string>(synchRes.Lefts.Select(file => file.Name));
                    return;
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
            }
            // если индекса еще не было, или произошла ошибка в его загрузке или чтении, грузим все файлы
            _filesToLoad = new Queue<AdditionFile>(_filesList.Files);
            _filesToDelete = new Queue<string>();
        }
    }
}

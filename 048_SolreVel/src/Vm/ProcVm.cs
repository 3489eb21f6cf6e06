/*
 * Holds the bindable state of one monitored process row and turns user commands into bus requests:
 * starting or stopping the process and, for rows that IsMplc matches, exporting, importing or
 * deleting project folders. Each project command raises a request stamped with a fresh token and
 * keeps that token, so only the response carrying the same token is acted on. The file work for
 * those responses runs on a background task through DoProjectAction, which shows a busy overlay,
 * collects a log and then continues on the caller's synchronization context to publish messages
 * and write the log. Setting State refreshes the bound captions and the process command, and rows
 * that IsNginx matches broadcast their running flag, which project commands on other rows query
 * over the bus before enabling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows;
using Melnovio.MVVM;
using SolreVel.Bus;
using SolreVel.Common;
using SolreVel.Interfaces;
using SolreVel.LocalEvents;
using SolreVel.Notifications;
using SolreVel.SelfContainedCommands;
using SolreVel.Services.Autostarting;
using SolreVel.Services.Logging;
using SolreVel.View;
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Shared.Services;
using Newtonsoft.Json;

namespace SolreVel.Vm
{
    /// <summary>
    /// Registered with TrayBus in InitCommands so that it receives the nginx-state notification and
    /// the three folder responses; Dispose ends that registration.
    /// </summary>
    public class ProcVm : INotificationHandler<NginxStateLocalNotification>, INotifyPropertyChanged, IDisposable,
        IResponseHandler<ProjectDeleteFolderResponse>, IResponseHandler<ProjectExportFolderResponse>,
        IResponseHandler<ProjectImportFolderResponse>
    {
        private IDialogService _dialogService;
        private OpenHmiCommand _OpenHmiCommand;
        /// <summary>
        /// Empty until the first import request; a response is used only when its Token equals the
        /// latest value, so a second click replaces the token and the reply to the earlier request
        /// is dropped.
        /// </summary>
        private string _importToken = string.Empty;
        private string _exportToken = string.Empty;
        private string _deleteToken = string.Empty;
        /// <summary>
        /// Returned by RegisterInstance; disposing it in Dispose stops bus delivery to this
        /// instance.
        /// </summary>
        private IDisposable _unregisterToken = null;

        /// <summary>
        /// A null State means a ChangeProcStateRequest is in flight (see ExecuteProcessCommand),
        /// which yields the waiting caption.
        /// </summary>
        public string CommandName
            =>
            (this.State == false
                ? "Запустить процесс"
                : this.State == true ? "Остановить процесс" : "Ожидание...");

        public string _projInfoFile = string.Empty;

        public VmCommand ProcCommand { get; private set; }
        public VmCommand ExportCommand { get; private set; }
        public VmCommand ImportCommand { get; private set; }
        public VmCommand DeleteCommand { get; private set; }
        public VmCommand ShowProjInfoCommand { get; private set; }

        public OpenHmiCommand OpenHmiCommand
        {
            get { return _OpenHmiCommand; }
            private set
            {
                _OpenHmiCommand = value;
                RaisePropertyChanged("OpenHmiCommand");
            }
        }

        /// <summary>
        /// Must run before anything sets State, because the State setter calls
        /// ProcCommand.RaiseCanExecuteChanged; the constructor calls it first for this reason.
        /// </summary>
        private void InitCommands()
        {
            this.ProcCommand = new VmCommand(this.ExecuteProcessCommand, this.CanExecuteProcessCommand);
            // Export stays enabled whatever the process state, unlike import and delete, which
            // also require the process and the nginx row to be stopped.
            this.ExportCommand = new VmCommand(this.Export, x => true);
            this.ImportCommand = new VmCommand(this.Import, this.CanExecuteProjectCommand);
            this.DeleteCommand = new VmCommand(this.Delete, this.CanExecuteProjectCommand);
            this.ShowProjInfoCommand = new VmCommand(this.ShowProjInfo, this.CanShowProjInfo);
            this._unregisterToken = (TrayBus.Instance as TrayBus).RegisterInstance(this);
        }

        /// <summary>
        /// Chooses the OpenHmiCommand for the given instance in this order: the command held by
        /// AutostartService when its instance matches, else a cached command for that instance,
        /// else a new command when the current one is missing or belongs to another instance.
        /// Example: instNumber 2, AutostartService holds instance 1, the cache has an entry for 2,
        /// so that entry is adopted and nothing is added. If the current command already has
        /// instance 2 and the cache has none, it is kept unchanged.
        /// </summary>
        public void UpdateOpenHmiCommand(int instNumber,
            IList<OpenHmiCommand> existingCashedCommands = null)
        {
            // Null when no cache is passed or the cache has no command for this instance.
            var possibleCachedCommand = existingCashedCommands?.FirstOrDefault(x => x.CurrentInstanceNumber == instNumber);

            if (AutostartService.OpenHmiCommand != null &&
                AutostartService.OpenHmiCommand.CurrentInstanceNumber == instNumber)
            {
                this.OpenHmiCommand = AutostartService.OpenHmiCommand;

                // A different cached command for the same instance is removed before the autostart
                // command is appended to the cache.
                if (possibleCachedCommand != null && possibleCachedCommand != AutostartService.OpenHmiCommand)
                {
                    existingCashedCommands.Remove(possibleCachedCommand);
                }

                if (existingCashedCommands != null)
                {
                    existingCashedCommands.Add(this.OpenHmiCommand);
                    return;
                }
            }
            else
            {
                // A cached command for this instance is adopted as is and the cache is left
                // unchanged.
                if (possibleCachedCommand != null && possibleCachedCommand.CurrentInstanceNumber == instNumber)
                {
                    this.OpenHmiCommand = possibleCachedCommand;
                    return;
                }
                else if (OpenHmiCommand != null && OpenHmiCommand.CurrentInstanceNumber != instNumber)
                {
                    this.OpenHmiCommand = new OpenHmiCommand(instNumber);

                    if (existingCashedCommands != null)
                    {
                        existingCashedCommands.Add(this.OpenHmiCommand);
                        return;
                    }
                }
                else if (this.OpenHmiCommand == null)
                {
                    this.OpenHmiCommand = new OpenHmiCommand(instNumber);

                    if (existingCashedCommands != null)
                    {
                        existingCashedCommands.Add(this.OpenHmiCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Ignored for rows IsMplc does not match; the "N" format gives 32 hex digits with no
        /// hyphens, and the reply is handled in HandleResponse(ProjectExportFolderResponse).
        /// </summary>
        private void Export(object x)
        {
            if (!this.IsMplc) return;
            var token = Guid.NewGuid().ToString("N");
            _exportToken = token;
            var req = new ProjectExportFolderRequest();
            req.Token = token;
            req.InstanceNumber = this.InstanceNumber;
            TrayBus.Instance.Raise(req);
        }

        private void Import(object x)
        {
            if (!this.IsMplc) return;
            var token = Guid.NewGuid().ToString("N");
            _importToken = token;
            var req = new ProjectImportFolderRequest();
            req.Token = token;
            req.InstanceNumber = this.InstanceNumber;
            TrayBus.Instance.Raise(req);
        }

        private void Delete(object x)
        {
            if (!this.IsMplc) return;
            var token = Guid.NewGuid().ToString("N");
            _deleteToken = token;
            var req = new ProjectDeleteFolderRequest();
            req.Token = token;
            req.InstanceNumber = this.InstanceNumber;
            TrayBus.Instance.Raise(req);
        }


        /// <summary>
        /// Shows JsonString in a JsonView dialog with an empty result callback, so the dialog's
        /// result is not used; an exception breaks into an attached debugger.
        /// </summary>
        private void ShowProjInfo(object x)
        {
            try
            {
                if (this.JsonString == null) return;
                // Created on first use, so a row is made without loading the WPF dialog types.
                _dialogService = _dialogService ?? new DialogService();
                var view = new JsonView(this.JsonString, "Информация о проекте");

                _dialogService.ShowDialog<bool>(view, (dialogResult, parameter) =>
                {
                }, false, new Uri("pack://application:,,,/Red.ico", UriKind.RelativeOrAbsolute));
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }


        /// <summary>
        /// Enabled only for rows IsMplc matches that already have project JSON;
        /// RaiseCanExecuteProjectCommands re-queries it because JsonString raises no change event.
        /// </summary>
        private bool CanShowProjInfo(object x)
        {
            if (!this.IsMplc) return false;
            if (this.JsonString == null) return false;
            return true;
        }

        /// <summary>
        /// Enabled only while this process is not running and the nginx row reports not running.
        /// The answer comes through the callback, so it counts only if a handler invokes it before
        /// Raise returns; otherwise nginxIsRunning stays false. A null State counts as not running
        /// here.
        /// </summary>
        private bool CanExecuteProjectCommand(object x)
        {
            if (!this.IsMplc) return false;
            var procIsRunning = this.State.HasValue && this.State.Value;
            var nginxIsRunning = false;
            var args = new NginxStateLocalRequestNotification()
            {
                Callback = b => nginxIsRunning = b
            };
            TrayBus.Instance.Raise(args);
            return !procIsRunning && !nginxIsRunning;
        }

        private bool CanExecuteProcessCommand(object parameter)
        {
            return this.State.HasValue;
        }

        /// <summary>
        /// Toggles the process between running and stopped by raising a ChangeProcStateRequest with
        /// this row's instance, name and token; nothing happens while State is null, which also
        /// keeps CanExecuteProcessCommand false.
        /// </summary>
        private void ExecuteProcessCommand(object parameter)
        {
            if (_State == null) return;

            // Воспрещаем повторный запуск в течение минуты, если при прошлом запуске ключ использовался на другой машине
            var nowm = DateTime.Now;
            // Seconds since the last recorded stop, used for the cooldown check below.
            var secs = nowm.Subtract(this.StopDateTime).TotalSeconds;

            // Example: ReturnCode is -203 and StopDateTime was 45 s ago, so secs is 45, the
            // message reports 15 seconds and no request is raised.
            if (this.ReturnCode == -203 && secs < 60)
            {
                _messageCommand.ShowMessage($"Повторить попытку запуска можно через {(int) (60 - secs)}сек. При прошлом запуске ключ использовался на другой машине.");
                return;
            }


            // _State is non-null here, so the switch always sets nextState to the opposite of the
            // current value.
            var nextState = false;
            switch (_State)
            {
                case false:
                    nextState = true;
                    break;
                case true:
                    nextState = false;
                    break;
            }

            var request = new ChangeProcStateRequest
            {
                InstanceNumber = this.InstanceNumber,
                ProcName = this.ProcName,
                NewState = nextState,
                Token = _token
            };
            // Setting State to null before raising the request disables ProcCommand and shows the
            // waiting captions until a later update assigns a real state.
            this.State = null;
            TrayBus.Instance.Raise(request);
        }

        /// <summary>
        /// Any change in the nginx row's running flag can enable or disable import and delete, so
        /// the project commands are re-queried.
        /// </summary>
        public void HandleNotification(NginxStateLocalNotification @event)
        {
            if (!this.IsMplc) return;
            RaiseCanExecuteProjectCommands();
        }

        /// <summary>
        /// Views re-read CanExecute only when these events fire, so this must be called after
        /// changes to State, JsonString or the nginx state.
        /// </summary>
        public void RaiseCanExecuteProjectCommands()
        {
            this.ExportCommand.RaiseCanExecuteChanged();
            this.ImportCommand.RaiseCanExecuteChanged();
            this.DeleteCommand.RaiseCanExecuteChanged();
            this.ShowProjInfoCommand.RaiseCanExecuteChanged();
        }

        public void Dispose()
        {
            this._unregisterToken?.Dispose();
        }

        /// <summary>
        /// After the token and IsMplc checks, the delete rules run in the background; Project is
        /// cleared right after the task starts, before it finishes and whether or not it succeeds.
        /// </summary>
        public void HandleResponse(ProjectDeleteFolderResponse response)
        {
            if (response.Token != _deleteToken) return;
            if (!this.IsMplc) return;

            this.DoProjectAction(logger =>
            {
                logger.Add("-------------");
                logger.Add("Удаление проекта");

                // A null rule list becomes an empty array, so the loop and the step counter simply
                // do nothing.
                var deleteRules = response.DeleteRules ?? new ProjectFolderDeleteRule[0];
                var deleteRulesCount = deleteRules.Length;
                var stepCount = 0;

                foreach (var deleteRule in deleteRules)
                {
                    stepCount += 1;
                    logger.Add($"- применение правила удаления папки ({stepCount}/{deleteRulesCount})");
                    this.ApplyDeleteRule(deleteRule);
                }
            }, new MessageNotification($"Проект на mplc #{this.InstanceNumber} удален")
            {
            });


            Project = "";
        }

        /// <summary>
        /// Asks for a zip file path, copies every export rule's source into a temporary folder
        /// under the work folder, zips that folder into the chosen file and, on success, deletes
        /// the folder. Nothing happens if the user cancels the dialog or the response has no work
        /// folder.
        /// </summary>
        public void HandleResponse(ProjectExportFolderResponse response)
        {
            if (response.Token != _exportToken) return;
            if (!this.IsMplc) return;
            if (string.IsNullOrWhiteSpace(response.WorkFolder)) return;

            // The default file name is a random five-character prefix plus the local time, for
            // example "3f9a1_" followed by the year and zero-padded month, day, hour, minute and
            // second.
            var projectName = this.GetOrCreateProjectName();

            var savefile = new System.Windows.Forms.SaveFileDialog();
            savefile.FileName = projectName + ".zip";
            savefile.Filter = "Zip файлы (*.zip)|*.zip|Все файлы (*.*)|*.*";

            if (savefile.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            // Trimming the trailing backslash keeps the appended "\Server\..." segment from
            // producing a double separator.
            var workFolder = response.WorkFolder.TrimEnd('\\');

            // Created if missing but not emptied first; it is deleted by the additional action,
            // which runs only when the export succeeds.
            var tmpTargetFolder = workFolder + @"\Server\TemporaryZyx";

            this.DoProjectAction(logger =>
            {
                logger.Add("-------------");
                logger.Add("Экспортирование проекта");

                if (!Directory.Exists(tmpTargetFolder))
                {
                    Directory.CreateDirectory(tmpTargetFolder);
                }

                var exportRules = response.ExportRules ?? new ProjectFolderExportRule[0];
                var exportRulesCount = exportRules.Length;
                var stepCount = 0;

                foreach (var exportRule in exportRules)
                {
                    stepCount += 1;
                    logger.Add($"- применение правила экспортирования ({stepCount}/{exportRulesCount})");
                    this.ApplyExportRule(tmpTargetFolder, exportRule);
                }

                logger.Add("- зазиповка");
                // Recurse is true, the file filter is null and the directory filter is the include
                // list "+cfg;+htdocs", passed to FastZip as is.
                new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(savefile.FileName, tmpTargetFolder, true, null,
                    "+cfg;+htdocs");

                logger.Add("- завершение операции");
            },
                new MessageNotification($"Проект экспортирован из mplc #{InstanceNumber}"), () =>
                {
                    if (Directory.Exists(tmpTargetFolder))
                    {
                        Directory.Delete(tmpTargetFolder, true);
                    }
                });
        }

        /// <summary>
        /// Asks for a zip file, unpacks it into a temporary folder under the work folder, applies
        /// the delete rules to empty their destinations, then copies the named subfolders of the
        /// unpacked content into each copy rule's destination. After success the project caption is
        /// re-read and the temporary folder is removed.
        /// </summary>
        public void HandleResponse(ProjectImportFolderResponse response)
        {
            if (response.Token != _importToken) return;
            if (!this.IsMplc) return;
            if (string.IsNullOrWhiteSpace(response.WorkFolder)) return;

            var openfile = new System.Windows.Forms.OpenFileDialog();
            openfile.Filter = "Zip файлы (*.zip)|*.zip|Все файлы (*.*)|*.*";

            if (openfile.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            var workFolder = response.WorkFolder.TrimEnd('\\');

            var tmpTargetFolder = workFolder + @"\Server\TemporaryXyz";

            this.DoProjectAction(logger =>
            {
                logger.Add("-------------");
                logger.Add("Импорт проекта");

                // Deleting and recreating the folder means each import starts from an empty folder
                // and leftovers from an earlier import are not copied.
                if (Directory.Exists(tmpTargetFolder))
                {
                    Directory.Delete(tmpTargetFolder, true);
                }

                if (!Directory.Exists(tmpTargetFolder))
                {
                    Directory.CreateDirectory(tmpTargetFolder);
                }


                logger.Add("- раззиповка");
                new ICSharpCode.SharpZipLib.Zip.FastZip().ExtractZip(openfile.FileName, tmpTargetFolder, null);

                // Destinations are emptied before copying, so files missing from the archive do
                // not survive the import.
                var deleteRules = response.DeleteRules ?? new ProjectFolderDeleteRule[0];
                var deleteRulesCount = deleteRules.Length;
                var stepCount = 0;

                foreach (var deleteRule in deleteRules)
                {
                    stepCount += 1;
                    logger.Add($"- применение правила удаления папки ({stepCount}/{deleteRulesCount})");
                    this.ApplyDeleteRule(deleteRule);
                }


                var copyRules = response.CopyRules ?? new ProjectFolderCopyRule[0];
                var copyRulesCount = copyRules.Length;
                stepCount = 0;

                foreach (var copyRule in copyRules)
                {
                    stepCount += 1;
                    logger.Add($"- применение правила копирования папки ({stepCount}/{copyRulesCount})");
                    this.ApplyCopyRule(tmpTargetFolder, copyRule);
                }

                logger.Add("- завершение операции");
            }, new MessageNotification($"Проект импортирован в mplc #{InstanceNumber}")
            {
            }, () =>
            {
                // Runs in the continuation and only after success. Example: ProjectName "Plant"
                // and NodeName "N1" give "Plant (N1)"; a null info or empty name sets Project to
                // null.
                var info = ProjInfoHelper.GetProjInfo(this.ProcName, this.InstanceNumber,response.WorkFolder);

                Project = !string.IsNullOrEmpty(info?.ProjectName) ? info?.ProjectName + " (" + info?.NodeName + ")" : null;

                if (Directory.Exists(tmpTargetFolder))
                {
                    Directory.Delete(tmpTargetFolder, true);
                }
            });
        }

        /// <summary>
        /// The first five hex digits of a new GUID, so two exports in the same second still get
        /// different default names.
        /// </summary>
        private string GetProjectName()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 5);
        }

        private string GetOrCreateProjectName()
        {
            var projName = this.GetProjectName();
            var now = DateTime.Now;
            return $"{projName}_{now.Year}-{AddingZeroBeforeIfNeed(now.Month)}-{AddingZeroBeforeIfNeed(now.Day)} {AddingZeroBeforeIfNeed(now.Hour)}_{AddingZeroBeforeIfNeed(now.Minute)}_{AddingZeroBeforeIfNeed(now.Second)}";
        }

        /// <summary>
        /// Pads single-digit values for fixed-width file names: 7 gives "07", 12 stays "12".
        /// </summary>
        private string AddingZeroBeforeIfNeed(int time)
        {
            if (time < 10) return $"0{time}";
            return time.ToString();
        }


        /// <summary>
        /// Deletes the files directly inside Destination and, only when withSubFolders is set,
        /// every subfolder with its contents; the destination folder itself stays, and a missing
        /// destination is a no-op.
        /// </summary>
        private void ApplyDeleteRule(ProjectFolderDeleteRule deleteRule)
        {
            var targetDirInfo = new DirectoryInfo(deleteRule.Destination);

            if (!targetDirInfo.Exists) return;
            foreach (var file in targetDirInfo.GetFiles())
            {
                file.Delete();
            }

            if (!deleteRule.withSubFolders) return;
            foreach (var directory in targetDirInfo.GetDirectories())
            {
                directory.Delete(true);
            }
        }


        /// <summary>
        /// Mirrors sourcePath\Name into copyRule.Destination, overwriting files with the same name.
        /// The source subfolder is created when missing, so an archive without it copies nothing
        /// instead of throwing.
        /// </summary>
        private void ApplyCopyRule(string sourcePath, ProjectFolderCopyRule copyRule)
        {
            var subFoldePath = sourcePath.TrimEnd('\\') + "\\" + copyRule.Name;

            if (!Directory.Exists(subFoldePath))
            {
                Directory.CreateDirectory(subFoldePath);
            }

            if (!Directory.Exists(copyRule.Destination))
            {
                Directory.CreateDirectory(copyRule.Destination);
            }

            // Copy all directories
            foreach (
                var dirPath in Directory.GetDirectories(subFoldePath, "*", System.IO.SearchOption.AllDirectories))
            {
                // Directories are created before files are copied because File.Copy does not
                // create missing target folders.
                Directory.CreateDirectory(dirPath.Replace(subFoldePath, copyRule.Destination));
            }

            // Copy all files and replaces any files with the same name
            foreach (
                var newPath in Directory.GetFiles(subFoldePath, "*.*", System.IO.SearchOption.AllDirectories))
            {
                // The target is built by replacing the source prefix: with source T\cfg and
                // destination D, the file T\cfg\a\b.txt goes to D\a\b.txt.
                File.Copy(newPath, newPath.Replace(subFoldePath, copyRule.Destination), true);
            }
        }

        /// <summary>
        /// Copies the files at the top of exportRule.Source into tmpTargetFolder\Name and, when
        /// withSubFolders is set, each child folder's full tree too; a missing source is skipped
        /// without error.
        /// </summary>
        private void ApplyExportRule(string tmpTargetFolder, ProjectFolderExportRule exportRule)
        {
            var sourcePath = exportRule.Source;

            if (!Directory.Exists(sourcePath)) return;

            var subFoldePath = tmpTargetFolder.TrimEnd('\\') + "\\" + exportRule.Name;

            if (!Directory.Exists(subFoldePath))
            {
                Directory.CreateDirectory(subFoldePath);
            }

            // Копируем файлы в корневой папке

            foreach (
                var newPath in Directory.GetFiles(sourcePath))
            {
                File.Copy(newPath, newPath.Replace(sourcePath, subFoldePath), true);
            }

            if (!exportRule.withSubFolders) return;

            // Копируем файлы в дочерних папках, если будет указано

            foreach (
              var path in Directory.GetDirectories(sourcePath))
            {
                // Example: with sourcePath S and path S\img, subpath is "\img", so that tree goes
                // under tmpTargetFolder\Name\img.
                var subpath = "\\" + path.Replace(sourcePath, "").TrimStart('\\').TrimEnd('\\');

                //Создаем папки
                if (!Directory.Exists(subFoldePath + subpath))
                {
                    Directory.CreateDirectory(subFoldePath + subpath);
                }

                // Copy all directories
                foreach (
                    var dirPath in Directory.GetDirectories(path, "*", System.IO.SearchOption.AllDirectories))
                {
                    Directory.CreateDirectory(dirPath.Replace(path, subFoldePath + subpath));
                }

                // Copy all files and replaces any files with the same name
                foreach (
                    var newPath in Directory.GetFiles(path, "*.*", System.IO.SearchOption.AllDirectories))
                {

                    var destFile = newPath.Replace(path, subFoldePath + subpath);

                    File.Copy(newPath, destFile, true);
                }
            }
        }



        /// <summary>
        /// Runs projectAction on a pool task with a fresh log list, then continues on the
        /// synchronization context current at the call. On success it runs additionalAction (a
        /// failure there is only logged), raises the success message and writes the log; on failure
        /// it raises a generic error message and writes the log after an error line. The busy
        /// overlay is switched off at the end of each branch.
        /// </summary>
        private void DoProjectAction(Action<List<string>> projectAction, MessageNotification message, Action additionalAction = null)
        {
            // Включаем плашку Обработка ..
            TrayBus.Instance.Raise(new BusyNotification(true));

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // The lines are kept in memory and written only in the continuation, so the worker
                // thread never touches LogService or the bus.
                var loggger = new List<string>();
                var operationSuccess = false;
                try
                {
                    // Exceptions from the action are caught here and turned into log lines, so the
                    // task itself still returns a result and the failure shows up as
                    // operationSuccess false.
                    projectAction.Invoke(loggger);
                    operationSuccess = true;
                }
                catch (Exception e)
                {
                    loggger.Add("----------------------------------------------");
                    loggger.Add(e.Message);
                    loggger.Add(e.StackTrace);
                    loggger.Add("----------------------------------------------");
                }

                // Запаковываем лог в List<string>
                return new Tuple<bool, List<string>>(operationSuccess, loggger);
            }).ContinueWith(x =>
            {
                var logger = x.Result.Item2;
                var operationSuccess = x.Result.Item1;

                // The success message is raised even when additionalAction failed; that failure
                // appears only in the written log.
                if (x.IsCompleted && operationSuccess)
                {
                    try
                    {
                        additionalAction?.Invoke();
                    }
                    catch (Exception e)
                    {
                        logger.Add("Ошибка при доп действии");
                        logger.Add(e.Message);
                        logger.Add(e.StackTrace);
                    }

                    TrayBus.Instance.Raise(message);
                    logger.Add(message.Message);
                }
                else if (!operationSuccess && x.IsCompleted)
                {
                    // Only this summary reaches the user; the details are in the log lines written
                    // below.
                    var errMess = "При вып. операции произошла ошибка. Ошибка была записана в лог.";
                    LogService.Instance.WriteError(errMess + " Ход выполнения операции:");
                    TrayBus.Instance.Raise(new MessageNotification(errMess));
                }
                else
                {
                    // Задача завершилась аварийно
                    LogService.Instance.WriteError(x.Exception?.Message ?? "Неизвестная ошибка ..",
                        x.Exception?.StackTrace ?? "");
                    // This branch returns early, so the overlay is switched off here and the
                    // collected log is not written.
                    TrayBus.Instance.Raise(new BusyNotification(false));
                    return;
                }


                foreach (var log in logger)
                {
                    LogService.Instance.WriteLine(log);
                }

                // Отключаем плашку Обработка ..
                TrayBus.Instance.Raise(new BusyNotification(false));

            }, System.Threading.CancellationToken.None,
                System.Threading.Tasks
                    .TaskContinuationOptions.None,
                System.Threading.Tasks
                    .TaskScheduler
                    .FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Starts as false (stopped); null means waiting for a reply after a start or stop request.
        /// </summary>
        private bool? _State = false;

        /// <summary>
        /// StateMessage and CommandName are computed from _State, so their change events are raised
        /// here; NotifyStateIfNginx then passes the new flag to other rows.
        /// </summary>
        public bool? State
        {
            get { return _State; }
            set
            {
                _State = value;
                this.RaisePropertyChanged("State");
                this.RaisePropertyChanged("StateMessage");
                this.RaisePropertyChanged("CommandName");
                this.ProcCommand.RaiseCanExecuteChanged();
                this.NotifyStateIfNginx();
            }
        }

        private int _InstanceNumber;

        public int InstanceNumber
        {
            get { return _InstanceNumber; }
            set
            {
                _InstanceNumber = value;
                this.RaisePropertyChanged("InstanceNumber");
            }
        }

        private int _ProcId;

        public int ProcId
        {
            get { return _ProcId; }
            set
            {
                _ProcId = value;
                this.RaisePropertyChanged("ProcId");
            }
        }

        private int? _PortNumber;

        public int? PortNumber
        {
            get { return _PortNumber; }
            set
            {
                _PortNumber = value;
                this.RaisePropertyChanged("PortNumber");
            }
        }

        private int? _ReturnCode;

        public int? ReturnCode
        {
            get { return _ReturnCode; }
            set
            {
                _ReturnCode = value;
                this.RaisePropertyChanged("ReturnCode");
            }
        }

        private string _ReturnCodeDescription;

        public string ReturnCodeDescription
        {
            get { return _ReturnCodeDescription; }
            set
            {
                _ReturnCodeDescription = value;
                this.RaisePropertyChanged("ReturnCodeDescription");
            }
        }

        private string _ProcName;

        public string ProcName
        {
            get { return _ProcName; }
            set
            {
                _ProcName = value;
                this.RaisePropertyChanged("ProcName");
            }
        }

        private string _StartTime;

        public string StartTime
        {
            get { return _StartTime; }
            set
            {
                _StartTime = value;
                this.RaisePropertyChanged("StartTime");
            }
        }

        private string _StopTime;

        public string StopTime
        {
            get { return _StopTime; }
            set
            {
                _StopTime = value;
                this.RaisePropertyChanged("StopTime");
            }
        }

        /// <summary>
        /// Compared with the current time in ExecuteProcessCommand to enforce the 60-second wait
        /// after return code -203.
        /// </summary>
        private DateTime _StopDateTime;

        public DateTime StopDateTime
        {
            get { return _StopDateTime; }
            set
            {
                _StopDateTime = value;
                this.RaisePropertyChanged("StopDateTime");
            }
        }

        /// <summary>
        /// Setting this also raises a change event for Project so bindings re-read it; Project's
        /// value is assigned separately.
        /// </summary>
        private string _ProjectName;

        public string ProjectName
        {
            get { return _ProjectName; }
            set
            {
                _ProjectName = value;
                this.RaisePropertyChanged("ProjectName");
                this.RaisePropertyChanged("Project");
            }
        }

        private string _ProjNodeName;

        public string ProjNodeName
        {
            get { return _ProjNodeName; }
            set
            {
                _ProjNodeName = value;
                this.RaisePropertyChanged("ProjNodeName");
                this.RaisePropertyChanged("Project");
            }
        }

        private string _Project;

        public string Project
        {
            get { return _Project; }
            set
            {
                _Project = value;
                this.RaisePropertyChanged("Project");
            }
        }

        private string _NodeName;

        public string NodeName
        {
            get { return _NodeName; }
            set
            {
                _NodeName = value;
                this.RaisePropertyChanged("NodeName");
            }
        }

        private string _Comment;

        public string Comment
        {
            get { return _Comment; }
            set
            {
                _Comment = value;
                this.RaisePropertyChanged("Comment");
            }
        }

        private string _VirtualMemory;

        public string VirtualMemory
        {
            get { return _VirtualMemory; }
            set
            {
                _VirtualMemory = value;
                this.RaisePropertyChanged("VirtualMemory");
            }
        }

        private string _NumThreads;

        public string NumThreads
        {
            get { return _NumThreads; }
            set
            {
                _NumThreads = value;
                this.RaisePropertyChanged("NumThreads");
            }
        }

        /// <summary>
        /// Raises no change event; its effect on ShowProjInfoCommand shows only after
        /// RaiseCanExecuteProjectCommands.
        /// </summary>
        public string JsonString { get; set; }

        public string StateMessage
        {
            get { return (_State == false ? "Остановлен" : _State == true ? "Выполняется" : "Ожидание инфо..."); }
        }

        /// <summary>
        /// The empty delegate means RaisePropertyChanged can invoke the event without a null check
        /// even when nothing is bound.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Passed unchanged in every ChangeProcStateRequest this row raises.
        /// </summary>
        private string _token;
        private IInfoMessageCommand _messageCommand;

        /// <summary>
        /// Commands and bus registration are set up before the nginx notification, and State is not
        /// assigned here because the field already starts as false.
        /// </summary>
        public ProcVm(string token, IInfoMessageCommand messageCommand)
        {
            this._token = token;
            this._messageCommand = messageCommand;
            this.InitCommands();
            NotifyStateIfNginx();
        }

        private void RaisePropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Case-insensitive substring match on the process name; a null name gives false, which
        /// disables every project command.
        /// </summary>
        public bool IsMplc => (_ProcName?.ToLower().Contains("mplc") ?? false);
        public bool IsNginx => (_ProcName?.ToLower().Contains("nginx") ?? false);

        /// <summary>
        /// Broadcasts this row's running flag, with a null State counted as not running; rows
        /// IsMplc matches react in HandleNotification by re-querying their project commands.
        /// </summary>
        private void NotifyStateIfNginx()
        {
            if (!this.IsNginx) return;
            var ev = new NginxStateLocalNotification()
            {
                NginxIsRunning = this._State.HasValue && this._State.Value
            };
            TrayBus.Instance.Raise(ev);
        }


    }
}

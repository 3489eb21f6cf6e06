/*
 * Function block that drives one controller node under the block's computer. At runtime it
 * subscribes to restart events from the redundancy manager's main and reserve drivers, storing
 * each event in a per-driver slot. Each UpdateData pass first runs CheckForErrors. It then copies
 * each driver's state onto output pins laid out as a base plus an offset. Rising edges on input
 * pins become queued commands: a connection request, exe/config/values/archive loads per driver,
 * and a file send. The Manager property resolves the redundancy manager again through the
 * controller's tree item on every read.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Runtime.InteropServices;

using FB;

using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLia.RT.ObjectCall;

using AlvaVio.Library;
using AlvaVio.Library.GUI;
using AlvaVio.Library.Interop;

using SelbeLia.Inheritance;

using Controllers.RT;
using Controllers.RT.Commands;
using Controllers.RT.UDP;

namespace Controllers.ControllerTypes.Fb
{
    [Serializable]
    [Guid("4399ABA8-4E6C-4ae3-A675-C54EBF0B8C4D")]
    [CatID("4aa955c0-5167-11d4-ac35-ccf12cf70310")] // в редакторе станции
    [ComVisible(true)]
    [DisplayName("Управление узлом")]
    [FBOptions(FBOptions.Math)]
    [HelpTopic("MSPalette", 9045)]
    public class ControllerManagement : StaticFBBase
    {
        /// <summary>
        /// Edge detector for the ToConnect pin; it keeps the previous pin value between UpdateData
        /// passes.
        /// </summary>
        [NonSerialized]
        private Edge _toConnect = new Edge();



        /// <summary>
        /// Slot 0 holds a pending restart event from the main driver and slot 1 one from the
        /// reserve driver. ControllerRestartDetected fills a slot and UpdateState empties it.
        /// </summary>
        [NonSerialized]
        private ControllerRestartDetectedEventArgs[] _restartDetectedEvents = new ControllerRestartDetectedEventArgs[2];

        #region Пины

        private const int ObjectStateName = 10;
        private const int ToConnect = 1;
        private const int Connected = 2;

        private const int SendFile = 201;
        private const int SendComputerFile = 202;
        private const int SendControllerFile = 203;
        private const int SendFileStatus = 210;

        private const int FirstFailure = 301;
        private const int FirstError = 302;
        private const int FirstCurrent = 303;
        private const int FirstStateIsOK = 304;

        private const int SecondFailure = 401;
        private const int SecondError = 402;
        private const int SecondCurrent = 403;
        private const int SecondStateIsOK = 404;

        /// <summary>
        /// Per-driver pins are this base plus an offset, so PoutStateFlags (5) is pin 305 for the
        /// main driver and 405 for the reserve driver, and PinConfigLoad (11) is 311 and 411.
        /// </summary>
        private const int FirstControllerBase = 300;
        private const int SecondControllerBase = 400;

        private const int PoutStateFlags = 5;
        private const int PoutIPAddress = 6;

        private const int PinConfigLoad = 11;
        private const int PoutConfigDiffer = 12;
        private const int PoutConfigLoadStatus = 13;

        private const int PinValuesLoad = 21;
        private const int PoutValuesDiffer = 22;
        private const int PoutValuesLoadStatus = 23;

        private const int PinArchiveConfigLoad = 31;
        private const int PoutArchiveConfigDiffer = 32;
        private const int PoutArchiveConfigLoadStatus = 33;

        private const int PoutRestartDetected = 41;
        private const int PoutRestartReason = 42;
        private const int PoutRestartReasonText = 43;

        private const int PinExeLoad = 51;
        private const int PoutExeDiffer = 52;
        private const int PoutExeLoadStatus = 53;

        #endregion


        [NonSerialized]
        private Edge _toSendFile = new Edge();
        /// <summary>
        /// ProcessSendFileCommand queues a send only while this command reports
        /// CommandState.Completed.
        /// </summary>
        [NonSerialized]
        private LoadFileCommand _sendCommand = LoadFileCommand.NotUsedInstance;

        /// <summary>
        /// Each two-element Edge array is indexed like _restartDetectedEvents: 0 for the main
        /// driver and 1 for the reserve driver.
        /// </summary>
        [NonSerialized]
        private Edge[] _toLoadConfig = new Edge[] { new Edge(), new Edge() };
        [NonSerialized]
        private Edge[] _toLoadValues = new Edge[] { new Edge(), new Edge() };
        [NonSerialized]
        private Edge[] _toLoadArchiveConfig = new Edge[] { new Edge(), new Edge() };
        [NonSerialized]
        private Edge[] _toLoadExe = new Edge[] { new Edge(), new Edge() };

        private ControllerInfo _controller;
        private bool _breakCurrentConnection = true;

        /// <summary>
        /// Holds only the node's tree ID. Each read of TreeItem resolves the ID again in the
        /// current project, so the name and computer follow the live tree.
        /// </summary>
        [Serializable]
        [ComparisonAttribute]
        public class ControllerInfo
        {
            [DisplayName("Имя")]
            [ComparisonAttribute(ConverterToDisplayValue = typeof(ConvertItemIdToName))]
            public int Id { get; set; }

            public ControllerInfo(ITreeObjectHlp treeObject)
            {
                Id = treeObject.ID;
            }

            public override string ToString()
            {
                if (TreeItem == null)
                {
                    return string.Empty;
                }
                return TreeItem.Name;
            }

            [ComparisonAttribute(Visible = false)]
            public ITreeItemHlp TreeItem
            {
                get
                {
                    try
                    {
                        // Any exception from the lookup, such as an ID missing from the project,
                        // is turned into null. ToString, Computer and CheckForErrors all treat
                        // null as "node not found".
                        return (ITreeItemHlp)SelbeLiaHlp.Instance.CurrentProject.ItemByID(Id);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }

            [ComparisonAttribute(Visible = false)]
            public ITreeItemHlp Computer
            {
                get
                {
                    if(TreeItem == null)
                    {
                        return null;
                    }
                    return ((ITreeObjectHlp)TreeItem).GetParent(EParentType.ptComputer);
                }
            }
        }

        [DisplayName("Узел"), Description("Узел для управления")]
        [ValuesCollection("Controllers")]
        [Editor(typeof(SelectFromArrayEditor), typeof(UITypeEditor))]
        public ControllerInfo Controller
        {
            get
            {
                // When the block sits under a computer and the stored node belongs to a different
                // computer, the selection is dropped and null is returned. A node whose computer
                // cannot be resolved is kept.
                if (_controller != null && _controller.Computer != null && CompTreeItem.ObjectType == EObjectType.otComputer && _controller.Computer.ID != CompTreeItem.ID)
                {
                    _controller = null;
                }

                return _controller;
            }
            set
            {
                _controller = value;
            }
        }

        [Browsable(false)]
        public ICollection Controllers
        {
            get
            {
                ArrayList result=new ArrayList();

                // Collects every object of type otController found by NavigateChilds under the
                // block's computer, wrapped in a ControllerInfo; the callback returns true for
                // each object it visits.
                CompTreeItem.NavigateChilds(delegate(ITreeObjectHlp treeObject)
                    {
                        if (treeObject.ObjectType == EObjectType.otController)
                        {
                            result.Add(new ControllerInfo(treeObject));
                        }
                        return true;
                    }, TreeItemMask.All, false);

                return result;
            }
        }

        /// <summary>
        /// Компьютер, к которому присоединен FB
        /// </summary>
        private ITreeItemHlp CompTreeItem
        {
            get { return TreeItemHlp.GetParent(EParentType.ptComputer); }
        }

        [NonSerialized]
        private bool _showCompNotFound;

        [NonSerialized]
        private bool _showControllerNotFound;

        [NonSerialized]
        private bool _showControllerNotAssigned;

        /// <summary>
        /// CheckForErrors runs before subscribing, so a missing computer or node raises its
        /// exception here. The reserve driver is subscribed only if the manager has one.
        /// </summary>
        protected override void ToRuntime()
        {
            CheckForErrors();

            RedundancyManager manager = Manager;
            if (manager != null)
            {
                manager.MainDriver.ControllerRestartDetected += ControllerRestartDetected;

                ControllerDriver reservDriver = manager.ReservDriver;
                if (reservDriver != null)
                {
                    reservDriver.ControllerRestartDetected += ControllerRestartDetected;
                }
            }
        }

        private void ControllerRestartDetected(object sender, ControllerRestartDetectedEventArgs e)
        {
            // Any sender other than the main driver instance goes to slot 1. SetNeedUpdate is
            // called so that UpdateState can publish the stored event.
            int controllerIndex = sender == Manager.MainDriver ? 0 : 1;
            _restartDetectedEvents[controllerIndex] = e;
            SetNeedUpdate();
        }

        protected override void UpdateData()
        {
            CheckForErrors();
            // Once any of the three error flags is set, every later pass stops here, because
            // CheckForErrors sets the flags and nothing shown resets them.
            if (_showCompNotFound || _showControllerNotAssigned || _showControllerNotFound) return;

            if (UseObjectState)
            {
                var objState = GetPinString(ObjectStateName);
                if (!string.IsNullOrEmpty(objState))
                {
                    // _oldStateName is updated only after a runtime manager is found for the node,
                    // so the lookup is retried on each pass until one exists. A repeated pin value
                    // is then skipped.
                    if (_oldStateName != objState)
                    {
                        var ocManager = RTManager.Instance.GetService<IOcRtManager>();
                        var rtManager = ocManager.FindObjectRtManager(_controller.TreeItem);
                        if(rtManager != null)
                        {
                            _oldStateName = objState;
                            rtManager.GetStateIdByName(objState);
                        }
                    }
                }
            }

            // The cache is fetched once from the driver that is current at that moment and then
            // reused; without a manager the pass ends before any pin is written.
            if (!GetCacheAndFlags()) return;

            RedundancyManager manager = Manager;
            if (manager == null) return;

            // Connected is true only if the current driver's LoadingState is non-zero and the
            // cached flags also report a connection.
            SetPinValue(Connected, manager.CurrentDriver.State.LoadingState != 0 && _cacheAndFlags.Connected);

            ControllerDriver mainDriver = manager.MainDriver;

            SetPinValue(FirstFailure, mainDriver.State.Failure);
            SetPinValue(FirstError, mainDriver.State.HasError);
            SetPinValue(FirstCurrent, mainDriver.DirectMasterState);
            SetPinValue(FirstStateIsOK, mainDriver.State.StateIsOK);

            UpdateState(FirstControllerBase, mainDriver, 0);

            ControllerDriver reservDriver = manager.ReservDriver;

            if (reservDriver != null)
            {
                SetPinValue(SecondFailure, reservDriver.State.Failure);
                SetPinValue(SecondError, reservDriver.State.HasError);
                SetPinValue(SecondCurrent, reservDriver.DirectMasterState);
                SetPinValue(SecondStateIsOK, reservDriver.State.StateIsOK);

                UpdateState(SecondControllerBase, reservDriver, 1);
            }

            // The request is sent only on a leading edge reported after the new pin value is fed
            // in; holding the pin high does not send it again. BreakCurrentConnection chooses
            // whether the current session is interrupted or the request waits for the next turn.
            if (IsValueExist(ToConnect))
            {
                _toConnect.SetNewValue(GetPinBool(ToConnect));
                if (_toConnect.LeadingEdge)
                {
                    manager.RequestConnection(_breakCurrentConnection ? RequestConnectionType.BreakCurrentConnection : RequestConnectionType.OnNextOrder);
                }
            }

            ProccessCommands(0, FirstControllerBase, manager.MainDriver);

            // The manager's reserve driver is read again here, and the reserve pins are processed
            // only when a reserve driver exists.
            ControllerDriver reservDriver2 = manager.ReservDriver;
            if (reservDriver2 != null)
                ProccessCommands(1, SecondControllerBase, reservDriver2);

            ProcessSendFileCommand();
        }

        [DisplayName("Прерывать текущий опрос"), Description("Если установлен, то при подаче импульса на вход 'Опросить', текущий сеанс связи прерывается")]
        public bool BreakCurrentConnection
        {
            get
            {
                return _breakCurrentConnection;
            }
            set
            {
                _breakCurrentConnection = value;
            }
        }

        /// <summary>
        /// index selects the Edge slot and baseIndex the pin range, so (0, 300) handles pins 351,
        /// 311, 321 and 331 for the main driver. Each load is queued with UserLoading status and
        /// only on a leading edge of its pin.
        /// </summary>
        private void ProccessCommands(int index, int baseIndex, ControllerDriver driver)
        {
            if (IsValueExist(baseIndex + PinExeLoad))
            {
                _toLoadExe[index].SetNewValue(GetPinBool(baseIndex + PinExeLoad));
                if (_toLoadExe[index].LeadingEdge)
                {
                    driver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, ControllerRestartFlags.None, null);
                }
            }

            if (IsValueExist(baseIndex + PinConfigLoad))
            {
                _toLoadConfig[index].SetNewValue(GetPinBool(baseIndex + PinConfigLoad));
                if (_toLoadConfig[index].LeadingEdge)
                {
                    driver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, ControllerRestartFlags.None);
                }
            }

            if (IsValueExist(baseIndex + PinValuesLoad))
            {
                _toLoadValues[index].SetNewValue(GetPinBool(baseIndex + PinValuesLoad));
                if (_toLoadValues[index].LeadingEdge)
                {
                    driver.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, null);
                }
            }

            if (IsValueExist(baseIndex + PinArchiveConfigLoad))
            {
                _toLoadArchiveConfig[index].SetNewValue(GetPinBool(baseIndex + PinArchiveConfigLoad));
                if (_toLoadArchiveConfig[index].LeadingEdge)
                {
                    driver.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, null);
                }
            }
        }

        /// <summary>
        /// Writes one driver's status pins at baseIndex plus an offset. index picks that driver's
        /// restart slot.
        /// </summary>
        private void UpdateState(int baseIndex, ControllerDriver driver, int index)
        {
            ControllerState driverState = driver.State;
            SetPinValue(baseIndex + PoutStateFlags, (uint)driverState.StateFlags);

            var driverTCP = driver as UDPControllerDriver;
            // The IP address pin is written only for UDP drivers; other driver types leave it
            // untouched.
            if (driverTCP != null)
                SetPinValue(baseIndex + PoutIPAddress, driverTCP.ControllerEndPoint.Address.ToString());

            LoadExecFileCommand exeCommand = driver.PendingLoadExecCommand;
            // The load-status pins are true while the pending command is ReadyForStart or
            // Executing. Every Differ pin is also forced to false unless the driver state reports
            // StateIsOK.
            SetPinValue(baseIndex + PoutExeLoadStatus, exeCommand.CommandState == CommandState.ReadyForStart || exeCommand.CommandState == CommandState.Executing);
            SetPinValue(baseIndex + PoutExeDiffer, driverState.StateIsOK && driverState.ControllerProgramVersion != Const.CurrentVersion);

            LoadConfigCommand mainDriverConfigCommand = driver.PendingLoadConfigCommand;
            SetPinValue(baseIndex + PoutConfigLoadStatus, mainDriverConfigCommand.CommandState == CommandState.ReadyForStart || mainDriverConfigCommand.CommandState == CommandState.Executing);
            SetPinValue(baseIndex + PoutConfigDiffer, driverState.StateIsOK && driverState.ConfigDiffer);

            LoadFileCommand mainDriverValuesCommand = driver.GetLoadFileCommand("values.bin");
            // For values and archive config, load status means a load-file command for that file
            // name exists on the driver.
            SetPinValue(baseIndex + PoutValuesLoadStatus, mainDriverValuesCommand != null);
            SetPinValue(baseIndex + PoutValuesDiffer, driverState.StateIsOK && driverState.ValuesConfigDiffer);

            mainDriverValuesCommand = driver.GetLoadFileCommand("archives.bin");
            SetPinValue(baseIndex + PoutArchiveConfigLoadStatus, mainDriverValuesCommand != null);
            SetPinValue(baseIndex + PoutArchiveConfigDiffer, driverState.StateIsOK && driverState.ArchiveConfigDiffer);

            // Each restart event is published once and then cleared. On the main driver, pin 341
            // goes true and 342/343 carry the reason. SetNeedUpdate schedules another pass, which
            // sets 341 back to false unless a new event has arrived.
            var restartEvent = _restartDetectedEvents[index];
            if (restartEvent != null)
            {
                _restartDetectedEvents[index] = null;
                SetPinValue(baseIndex + PoutRestartDetected, true);
                SetPinValue(baseIndex + PoutRestartReason, restartEvent.Reason);
                SetPinValue(baseIndex + PoutRestartReasonText, restartEvent.ReasonText);
                SetNeedUpdate();
            }
            else
            {
                SetPinValue(baseIndex + PoutRestartDetected, false);
            }
        }

        private void ProcessSendFileCommand()
        {
            // The send needs all three pins present: the trigger, the controller-side target name
            // and the computer-side source path.
            if(IsValueExist(SendFile) && IsValueExist(SendControllerFile) && IsValueExist(SendComputerFile))
            {
                _toSendFile.SetNewValue(GetPinBool(SendFile));
                if (_toSendFile.LeadingEdge && _sendCommand.CommandState == CommandState.Completed)
                {
                    // Opens the computer file read-only, so a missing or locked file raises from
                    // this call. The stream goes to the manager, not to a single driver, and is
                    // written to the controller under the name from pin 203.
                    Stream fileStream = new FileStream(GetPinString(SendComputerFile), FileMode.Open, FileAccess.Read);

                    Manager.PutLoadFileCommandToCommandsQueue(fileStream, GetPinString(SendControllerFile), LoadFileCommand.Options.None, 0, ConfigLoadingStatus.UserLoading);
                }
            }
        }

        /// <summary>
        /// Менеджер резервирования.
        /// </summary>
        private RedundancyManager Manager
        {
            // Expects an assigned node whose tree item resolves and whose FBObject is a
            // ControllerHostObject. It returns null while that host has no ProxyFB, which callers
            // check.
            get
            {
                ITreeItemHlp treeItem = _controller.TreeItem;

                ControllerHostObject fb = (ControllerHostObject)treeItem.FBObject;

                if (fb.ProxyFB == null) return null;

                return fb.ProxyFB.Manager;
            }
        }

        /// <summary>
        /// Each condition is raised as an exception only once per instance, because its flag is set
        /// before the throw. Later calls pass silently and UpdateData checks the flags instead.
        /// </summary>
        private void CheckForErrors()
        {
            if (!_showCompNotFound && CompTreeItem == null)
            {
                _showCompNotFound = true;
                throw new Exception("Для данного ФБ необходимо назначить компьютер");
            }

            if (!_showControllerNotAssigned && _controller == null)
            {
                _showControllerNotAssigned = true;
                throw new Exception("Для данного ФБ необходимо назначить узел");
            }

            if (!_showControllerNotFound && _controller != null && _controller.TreeItem == null)
            {
                _showControllerNotFound = true;
                throw new Exception(string.Format("Не могу найти узел с ID={0}", _controller.Id.ToString()));
            }
        }

        [Browsable(false)]
        public bool UseObjectState
        {
            // False when no node is assigned or the node cannot be found; otherwise the project's
            // IOcManager decides whether the node has states.
            get
            {
                if(_controller == null)
                {
                    return false;
                }

                ITreeItemHlp treeItem = _controller.TreeItem;

                if (treeItem == null)
                {
                    return false;
                }

                IOcManager q = treeItem.Project.GetService<IOcManager>();

                return q.ObjectHasStates(treeItem);
            }
        }

        [NonSerialized]
        private CacheAndFlags _cacheAndFlags;

        private string _oldStateName;
        bool GetCacheAndFlags()
        {
            if (_cacheAndFlags == null)
            {
                RedundancyManager manager = Manager;
                if (manager == null)
                    return false;

                _cacheAndFlags = manager.CurrentDriver.CacheAndFlags;
            }

            return true;
        }
    }
}

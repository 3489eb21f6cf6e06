// Stand-in for the native runtime's project (SelbeLiaLib.IProject): its folder, its two trees, the
// system object (the scale with the runtime locale), the error tracer, the scan and alarm managers, and
// the .NET objects the runtime creates for it by CLSID: the project helper (once, when the project is
// opened) and a runtime manager (for each runtime session).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelbeLia;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public partial class HostProject : IProject
    {
        private readonly Dictionary<int, HostTreeItem> _itemsById = new Dictionary<int, HostTreeItem>();
        private int _nextId = 1;
        private object _projectHlp;

        internal HostProject(HostApplication application, string name, string folder)
        {
            Application = application;
            Name = name;
            Path = Directory.CreateDirectory(folder).FullName;
            SysTree = new HostTree(this, "Система", EObjectType.otSystemRoot, true);
            ObjTree = new HostTree(this, "Объекты", EObjectType.otObjectRoot, false);
            ErrorTracer = new HostErrorTracer(application);
            ScanManager = new HostScanManager(ErrorTracer, Cycle);
        }

        public HostApplication Application { get; }
        public string Name { get; }
        public string Path { get; }
        public string ProjectGUID { get; } = Guid.NewGuid().ToString("B");
        public bool IsModified { get; private set; }
        public HostTree SysTree { get; }
        public HostTree ObjTree { get; }
        public HostScale Scale { get; } = new HostScale();
        public HostErrorTracer ErrorTracer { get; }
        public HostScanManager ScanManager { get; }
        public HostAlarmManager AlarmManager { get; } = new HostAlarmManager();

        /// <summary>The calculation cycle the project's function blocks are registered in at runtime.</summary>
        public HostCycle Cycle { get; } = new HostCycle("Основной цикл", 50);

        /// <summary>The project helper (SelbeLia.Hlp.IProjectHlp), created by CLSID at first use.</summary>
        public object ProjectHlp => _projectHlp ?? (_projectHlp = HostClassFactory.Create(HostClassFactory.ProjectHlpClsid));

        /// <summary>The runtime manager of the current runtime session (see NewRTManager).</summary>
        public object RTManager { get; private set; }

        /// <summary>Creates the runtime manager (SelbeLia.RT.RTManager) for a new runtime session.</summary>
        public object NewRTManager() => RTManager = HostClassFactory.Create(HostClassFactory.RTManagerClsid);

        public List<HostTreeItem> Computers => SysTree.Root.Childs.Where(c => c.ObjectType == EObjectType.otComputer).ToList();

        public HostTreeItem AddComputer(string name) => SysTree.Root.AddChild(name, TreeItemType.Object, EObjectType.otComputer);

        public HostTreeItem FindItem(int id) => _itemsById.TryGetValue(id, out var item) ? item : null;

        internal int RegisterItem(HostTreeItem item)
        {
            var id = _nextId++;
            _itemsById.Add(id, item);
            return id;
        }

        internal void SetModified() => IsModified = true;

        private HostTreeItem ItemByName(string name) => ObjTree.Root.FindChild(name) ?? SysTree.Root.FindChild(name);

        string IProject.Name => Name;
        string IProject.Path => Path;
        bool IProject.IsModified => IsModified;
        int IProject.MainWindow => 0;
        int IProject.DesignMode => Application.UserMode == EUserMode.umDesign ? 1 : 0;
        string IProject.ProjectGUID => ProjectGUID;
        object IProject.ObjTree => ObjTree;
        object IProject.SysTree => SysTree;
        ITreeItem IProject.CurrentComputer => Computers.FirstOrDefault();
        object IProject.SysObject => Scale;
        object IProject.RTManager => RTManager;
        object IProject.ScanManager => ScanManager;
        object IProject.AlarmManager => AlarmManager;
        IErrorTracer IProject.ErrorTracer => ErrorTracer;
        ITreeObject IProject.Item(string bstrName) => ItemByName(bstrName) ?? throw new ArgumentException("Нет элемента " + bstrName);
        ITreeObject IProject.ItemByID(int lID) => FindItem(lID) ?? throw new ArgumentException("Нет элемента с ID " + lID);
        ITreeObject IProject.SafeItemByID(int lID) => FindItem(lID);
        ITreeItem IProject.get_Computer(int nCompIndex) => Computers[nCompIndex];
        object IProject.ProjectHlp => ProjectHlp;

        #region Not called on the host's paths
        ITreeObject IProject.CurrentItem { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        uint IProject.ProjectOptions { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        object IProject.Documents { get => throw StandIn.NotCalled(); }
        object IProject.LastOpenedDocument { get => throw StandIn.NotCalled(); }
        object IProject.ResourceManager { get => throw StandIn.NotCalled(); }
        IRTPermissions IProject.RTPermissions { get => throw StandIn.NotCalled(); }
        object IProject.ActionLog { get => throw StandIn.NotCalled(); }
        IDocTypes IProject.DocTypes { get => throw StandIn.NotCalled(); }
        void IProject.BeginUndoRecord() => throw StandIn.NotCalled();
        void IProject.EndUndoRecord(string bstrOperation) => throw StandIn.NotCalled();
        void IProject.EndBatchOperation(string bstrCaption, int nFlags) => throw StandIn.NotCalled();
        void IProject.Save() => throw StandIn.NotCalled();
        void IProject.SaveAs(string bstrTargetFile, bool bCreateCopy) => throw StandIn.NotCalled();
        void IProject.RenameDocType(string bstrOldName, string bstrNewName, int bUndo) => throw StandIn.NotCalled();
        void IProject.RefreshImages() => throw StandIn.NotCalled();
        void IProject.AddPasteConnection(string bstrPout, string bstrPin, int bPathFromPout, EConnectionType connectionType, IFunkBlock pFunkBlock) => throw StandIn.NotCalled();
        void IProject.ApplyPasteConnections() => throw StandIn.NotCalled();
        void IProject.CopyItemsToBuff(object varItems) => throw StandIn.NotCalled();
        void IProject.DeleteItems(object varItems) => throw StandIn.NotCalled();
        void IProject.OnCompStateChanged(int nCompIndex, uint dwRemoveFlags, uint dwAddFlags) => throw StandIn.NotCalled();
        object IProject.RightList => throw StandIn.NotCalled();
        IActions IProject.RTActions => throw StandIn.NotCalled();
        void IProject.DoSystemAction(ESysActionType command, string bstrParam, int nParam) => throw StandIn.NotCalled();
        void IProject.Relogon(string bstrUser, string bstrPassword) => throw StandIn.NotCalled();
        #endregion
    }
}

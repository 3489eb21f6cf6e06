/*
 * Gives access to one computer item of the project: its connection settings, operators, storage
 * and runtime proxy. Connection settings and persisted operators are loaded lazily and kept in
 * fields until OnItemNotify reports an unlock or cleared items; the next access then reloads them.
 * The IP setters write through and save at once, while the startup object is stored as a numeric
 * property and applied as a project change. Static UniqueName and IsDynamic hold process-wide
 * values set by SetUniqueName and reset by ClearUniqueName.
 */
using AlvaVio.Library;
using AlvaVio.Library.Network;
using SelbeLia.Common;
using SelbeLia.Config;
using SelbeLia.Hlp.Settings;
using SelbeLia.RT;
using SelbeLiaLib;
using System;

namespace SelbeLia.Hlp
{
    public class ComputerHlp : SystemOrComputerHlp
    {
        private const string OperatorIndependentStorageName = "_default";

        private Settings.ConnectionSettings _settings;
        private volatile PersistUsers _persistUsers;

        public static ComputerHlp NotDefined = new ComputerHlp(null);
        public static bool IsDynamic = false;
        public static string UniqueName = null;

        public ComputerHlp(ITreeItem treeItem) : base(treeItem)
        {
        }

        /// <summary>
        /// Storage lives under the root storage, in a child named after this computer and then in
        /// its fixed "_default" child.
        /// </summary>
        public override StorageContainer Storage => Project.RootStorage.GetChild(Name).GetChild(OperatorIndependentStorageName);
        public string CurrentName
        {
            get
            {
                var settings = Settings;
                if (!settings.AllowDynamicComps && !settings.UseReserv)
                    return this.Name;
                // With dynamic computers or reserve allowed, the local host name is appended after
                // " \ ", as in "Comp1 \ HOST", and ParseName strips it back off.
                return this.Name + " \\ " + IPAddressHlp.LocalHostName;
            }
        }

        public string ParseName(string currentName)
        {
            // Keeps the text before the first " \ " separator, so "Comp1 \ HOST" gives "Comp1"; a
            // name without the separator comes back unchanged.
            return currentName.Split(new string[] { " \\ " }, StringSplitOptions.None)[0];
        }

        public bool UseReserv => _numProperties.GetBoolProperty(CatID.Computer, (int)PropID.Computer.EnableCompReserve, defaultValue: false);
        public bool IsNotShowCrosses => _numProperties.GetBoolProperty(CatID.Mnemo, (int)PropID.Mnemo.NotShowCrosses, defaultValue: true);
        public OperatorsHlp Operators
        {
            get
            {
                // The persisted users are loaded once and reused, but each access still returns a
                // new OperatorsHlp over that same PersistUsers.
                if (_persistUsers == null)
                    _persistUsers = PersistUsers.FromItem(this);
                return new OperatorsHlp(this, _persistUsers);
            }
        }
        public string[] OperatorNames => Operators.Names;
        public ConnectionSettings Settings => _settings ?? (_settings = ConnectionSettings.Load(this));
        public ImportProjectSettings ProjectSettings => PersistImportProjectSettings.FromItem(this).Load();
        public RTComputerHlp RTComputer
        {
            get
            {
                // Throws when the runtime manager has not been created; HasRTComputer is the
                // non-throwing check.
                if (RTManager.Instance == null)
                    throw new Exception("SelbeLia не переведена в runtime.");
                return RTManager.Instance.ScanManager.GetComputerProxy(this);
            }
        }
        public bool HasRTComputer => RTManager.Instance?.ScanManager?.HasComputerProxy(this) == true;

        public string MainIP
        {
            get => Settings.MainIPInternal;
            set
            {
                Settings.SetMainIPInternal(value);
                Settings.Save();
            }
        }
        public string RedundantIP
        {
            get => Settings.RedundantIP;
            set
            {
                Settings.RedundantIP = value;
                Settings.Save();
            }
        }

        public ITreeItemHlp ObjectWithStartupMnemo
        {
            get
            {
                var startMnemoID = Properties.GetProperty<int>(CatID.Computer, (int)PropID.Computer.StartupObjectID, false);
                // Zero means no startup object is set, and the computer itself is returned.
                if (startMnemoID == 0)
                    return this;
                return (ITreeItemHlp)Project.SafeItemByID(startMnemoID);
            }
            set
            {
                Properties.SetProperty(CatID.Computer, (int)PropID.Computer.StartupObjectID, value.ID);
                // Recorded as a project change with this description after the property is stored.
                ApplyChange("Установка стартовой мнемосхемы");
            }
        }

        #region Derived TreeItemHlp
        public void SaveUsers(OperatorsHlp users)
        {
            // Replaces the cached users, so later Operators reads use the saved set rather than
            // reloading it.
            _persistUsers = new PersistUsers(users);
            _persistUsers.SaveToItem(this);
        }

        #endregion Derived TreeItemHlp
        public override void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
        {
            if (kind == EItemWrapperNotifyKind.enUnlock || kind == EItemWrapperNotifyKind.enClearItems)
            {
                // Dropping both caches forces Settings and Operators to reload from the item on
                // the next access.
                _settings = null;
                _persistUsers = null;
            }
            else if (kind == EItemWrapperNotifyKind.enInheritedProps)
            {
                Operators.Initialize();
            }
            base.OnItemNotify(kind, data, flags);
        }

        public static void SetUniqueName(string name, bool isDynamic)
        {
            UniqueName = name;
            IsDynamic = isDynamic;
        }

        public static void ClearUniqueName()
        {
            UniqueName = null;
            IsDynamic = false;
        }
    }
}

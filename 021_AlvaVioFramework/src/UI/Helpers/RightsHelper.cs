/*
 * Builds and edits the per-user rows of a rights grid: for one secured item and one right, each
 * user and user group in the project's security section gets one RightUserWrap carrying four
 * boolean flags. GetAllUsers finds the right's entry with GetRightInst, lists Users and then
 * UserGroups, and marks each row defined when that entry already has a child named after the user.
 * FillRightsValue then loads the flags into the wrap's internal fields, so no setter runs and
 * nothing is created. Setting a Value property on an undefined row creates the missing containers,
 * right entry and user entry, marks the row defined, writes the flag and schedules a background
 * list refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using System.Windows.Threading;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Common;
using System.Windows.Input;

namespace AlvaVio.Framework.UI.Helpers
    {
    /// <summary>
    /// One grid row. Permissions is the item being secured, Right is the entry for CurrentRight
    /// under that item's permissions container, and User is the user or group whose child under
    /// Right holds the four flags.
    /// </summary>
    public class RightUserWrap : System.ComponentModel.INotifyPropertyChanged
        {
        public bool IsUserGroup { get; set; }


        /// <summary>
        /// RefNames of the containers under a secured item. Screen types hold Permissions directly,
        /// while SelbeLia.Object types hold it inside Resources.
        /// </summary>
        public const string PermissionsRefName = "Permissions";
        public const string ResourcesRefName = "Resources";

        public ItemInstance User { get; set; }
        public ItemInstance Right { get; set; }
        public ItemInstance Permissions { get; set; }

        public ItemInstance CurrentRight { get; set; }

        /// <summary>
        /// True once Right has a child whose RefName matches User. It controls whether UserPerm
        /// resolves and whether the setters must create entries first.
        /// </summary>
        private bool _isDefined = false;

        /// <summary>
        /// Internal so RightsHelper.FillRightsValue can load inherited or stored values without
        /// going through the public setters, which would create entries as a side effect.
        /// </summary>
        internal bool _valueWriteLog = false;
        internal bool _valueEnable = false;
        internal bool _valueDisable = false;
        internal bool _valueConfirmation = false;

        public bool IsDefined
            {
            get => _isDefined; set
                {

                _isDefined = value;

                OnPropertyChanged("IsDefined");
                }
            }

        /// <summary>
        /// Returns null whenever the row is undefined, so a setter's SetProperty call is skipped
        /// until the user entry exists.
        /// </summary>
        private ItemInstance UserPerm
            {
            get
                {
                if (IsDefined)
                    {
                    ItemInstance res = this.Right.OrderedChilds.FirstOrDefault(c => c.RefName == this.User.RefName);
                    return res;

                    }
                return null;
                }
            }

        /// <summary>
        /// Does nothing if Right already exists. Only screen types and SelbeLia.Object are
        /// handled; for any other type Right stays null and the calling setter drops the value.
        /// </summary>
        private void CreateRight()
            {
            if (this.Right != null)
                return;

            // The two screen-related types. Is() is checked against both, so a type matching
            // either one takes the direct-Permissions branch.
            var viewtype = TypesManager.Instance.GetItemType("SelbeLia.View.ExecMnemoType");
            var vutype = TypesManager.Instance.GetItemType("SelbeLia.View.ViewUsage");


            if (this.Permissions.ItemType.Is(viewtype) || this.Permissions.ItemType.Is(vutype))
                {
                var res = this.Permissions.FindChildByRefName(RightUserWrap.PermissionsRefName);

                if (res == null)
                    {
                    // The Permissions container is missing, so the available child definition with
                    // that RefName is inserted and then used as the container.
                    var defs = this.Permissions.ManagementService.GetAvailableChildDefs(true, false);
                    var def = defs.FirstOrDefault(c => c.RefName == PermissionsRefName);
                    res = this.Permissions.ManagementService.InsertChildDef(def);

                    }

                this.Right = GetRight(res);
                }
            else if (this.Permissions.ItemType.TypeName == "SelbeLia.Object")
                {


                // Object types keep the Permissions container one level deeper, under Resources.
                ItemInstance res;
                var resourses = this.Permissions.FindChildByRefName(RightUserWrap.ResourcesRefName);

                if (resourses == null)
                    {
                    // With no Resources child, an automatic child of the ObjectPermissions type is
                    // inserted, and that new child itself becomes the container passed to
                    // GetRight.
                    ItemType resourseType = TypesManager.Instance.GetItemType("SelbeLia.Security.ObjectPermissions");
                    res = this.Permissions.ManagementService.InsertAutoChild(resourseType);
                    }
                else
                    {
                    var prems = resourses.FindChildByRefName(RightUserWrap.PermissionsRefName);

                    if (prems == null)
                        {
                        var defs = resourses.ManagementService.GetAvailableChildDefs(true, false);
                        var def = defs.FirstOrDefault(c => c.RefName == RightUserWrap.PermissionsRefName);
                        res = resourses.ManagementService.InsertChildDef(def);
                        }
                    else
                        {
                        res = prems;
                        }


                    }

                this.Right = GetRight(res);
                }
            // Makes WPF re-evaluate CanExecute on commands so that command state reflects the new
            // entries. It runs even when neither type branch matched.
            CommandManager.InvalidateRequerySuggested();
            }

        /// <summary>
        /// Returns the child of perms named like CurrentRight, creating it if needed. It prefers a
        /// definition with the same RefName and otherwise one with a null RefName, which then takes
        /// CurrentRight's DisplayName. It returns null if defs is null or neither definition
        /// exists.
        /// </summary>
        private ItemInstance GetRight(ItemInstance perms)
            {
            var Current = perms.OrderedChilds.FirstOrDefault(c => c.RefName == this.CurrentRight.RefName);
            if (Current == null)
                {
                var defs = perms.ManagementService.GetAvailableChildDefs(true, true);
                if (defs != null)
                    {
                    var lst = defs.ToList();
                    var def = lst.FirstOrDefault(c => c.RefName == this.CurrentRight.RefName);
                    if (def == null)
                        {
                        def = lst.FirstOrDefault(c => c.RefName == null);
                        }

                    if (def != null)
                        {
                        Current = perms.ManagementService.InsertChildDef(def);
                        Current.DisplayName = this.CurrentRight.DisplayName;
                        }
                    }

                }
            return Current;
            }


        /// <summary>
        /// The order matters. The user entry is inserted and IsDefined is set before UserPerm is
        /// read, because UserPerm returns null while the row is undefined. If no Right can be
        /// created, the setter returns early and the field keeps its old value.
        /// </summary>
        public bool ValueWriteLog
            {
            get => _valueWriteLog;

            set
                {
                bool async = false;
                if (!this.IsDefined)
                    {
                    if (this.Right == null)
                        CreateRight();

                    if (this.Right == null)
                        return;

                    // Adds the entry for User under Right. After this, UserPerm finds it by
                    // RefName.
                    this.Right.ManagementService.InsertByCondition(this.User);
                    IsDefined = true;

                    async = true;

                    }

                _valueWriteLog = value;
                UserPerm?.SetProperty(CommonProperties.WriteLogRight, value);

                // Only the first write on a row creates entries. The OrderedChilds notification on
                // Right's parent is posted at Background priority, so it runs after the current UI
                // work.
                if (async)
                    {
                    IUIService uiService = SystemServices.Instance.GetService<IUIService>();
                    uiService.BeginInvoke(delegate () { this.Right.Parent.NotifyPropertyChanged("OrderedChilds"); }, DispatcherPriority.Background);
                    }
                }

            }


        /// <summary>
        /// Same create-then-write sequence as ValueWriteLog, storing the flag in EnableRight.
        /// </summary>
        public bool ValueEnable
            {
            get => _valueEnable;

            set
                {
                bool async = false;
                if (!this.IsDefined)
                    {
                    if (this.Right == null)
                        CreateRight();

                    if (this.Right == null)
                        return;

                    this.Right.ManagementService.InsertByCondition(this.User);
                    IsDefined = true;

                    async = true;

                    }

                _valueEnable = value;
                UserPerm?.SetProperty(CommonProperties.EnableRight, value);

                if (async)
                    {
                    IUIService uiService = SystemServices.Instance.GetService<IUIService>();
                    uiService.BeginInvoke(delegate () { this.Right.Parent.NotifyPropertyChanged("OrderedChilds"); }, DispatcherPriority.Background);
                    }
                }

            }

        /// <summary>
        /// Same create-then-write sequence as ValueWriteLog, storing the flag in DisableRight.
        /// </summary>
        public bool ValueDisable
            {
            get => _valueDisable;

            set
                {
                bool async = false;
                if (!this.IsDefined)
                    {
                    if (this.Right == null)
                        CreateRight();

                    if (this.Right == null)
                        return;

                    this.Right.ManagementService.InsertByCondition(this.User);
                    IsDefined = true;

                    async = true;

                    }

                _valueDisable = value;
                UserPerm?.SetProperty(CommonProperties.DisableRight, value);

                if (async)
                    {
                    IUIService uiService = SystemServices.Instance.GetService<IUIService>();
                    uiService.BeginInvoke(delegate () { this.Right.Parent.NotifyPropertyChanged("OrderedChilds"); }, DispatcherPriority.Background);
                    }
                }

            }


        /// <summary>
        /// Same create-then-write sequence as ValueWriteLog, storing the flag in ConfirmationRight.
        /// </summary>
        public bool ValueConfirmation
            {
            get => _valueConfirmation;

            set
                {
                bool async = false;
                if (!this.IsDefined)
                    {
                    if (this.Right == null)
                        CreateRight();

                    if (this.Right == null)
                        return;

                    this.Right.ManagementService.InsertByCondition(this.User);
                    IsDefined = true;

                    async = true;

                    }

                _valueConfirmation = value;
                UserPerm?.SetProperty(CommonProperties.ConfirmationRight, value);

                if (async)
                    {
                    IUIService uiService = SystemServices.Instance.GetService<IUIService>();
                    uiService.BeginInvoke(delegate () { this.Right.Parent.NotifyPropertyChanged("OrderedChilds"); }, DispatcherPriority.Background);
                    }
                }

            }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only by the IsDefined setter. The Value setters and FillRightsValue change the
        /// flags without notifying.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
            {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

        }


    public static class RightsHelper
        {

        /// <summary>
        /// Walks SystemRoot, then SecurityRoot, then Permissions from the project root. It returns
        /// null if inst is null or any step along that path is missing.
        /// </summary>
        public static ItemInstanceCollection GetAllRights(ItemInstance inst)
            {
            if (inst != null)
                {
                ItemInstance SystemRoot = inst.ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                var Security = SystemRoot?.FindChildByRefName("SecurityRoot");
                var Rights = Security?.FindChildByRefName("Permissions");
                return Rights?.OrderedChilds;
                }

            return null;

            }


        /// <summary>
        /// Fills the wrap's fields directly so no entries get created. For an undefined row, the
        /// nearest SelbeLia.Object ancestor that has an entry for this right and user wins. If
        /// no ancestor has one, the project-level security permissions are used. If neither has
        /// one, the flags keep their current values.
        /// </summary>
        public static void FillRightsValue(RightUserWrap wrap, ItemInstance inst, ItemInstance userInst, ItemInstance stringRight)
            {
            if (!wrap.IsDefined)
                {
                var abovePermissions = inst.FindParent("SelbeLia.Object", true);

                while (abovePermissions != null)
                    {
                    // Looks for this ancestor's entry for the right, under Resources and then
                    // Permissions, and then for the user's child in it. Any missing level gives
                    // null and moves the search upward.
                    ItemInstance userRigth = abovePermissions.FindChildByRefName("Resources")?.FindChildByRefName("Permissions")?.OrderedChilds.FirstOrDefault(c => c.RefName == stringRight.RefName);

                    ItemInstance localuserRight = userRigth?.OrderedChilds.FirstOrDefault(c => c.RefName == userInst.RefName);
                    if (localuserRight != null)
                        {
                        wrap._valueWriteLog = localuserRight.GetPropertyValue<bool>(CommonProperties.WriteLogRight);
                        wrap._valueEnable = localuserRight.GetPropertyValue<bool>(CommonProperties.EnableRight);
                        wrap._valueDisable = localuserRight.GetPropertyValue<bool>(CommonProperties.DisableRight);
                        wrap._valueConfirmation = localuserRight.GetPropertyValue<bool>(CommonProperties.ConfirmationRight);
                        break;
                        }

                    // The search resumes from the found ancestor's Parent, so each pass moves
                    // strictly up the tree until no SelbeLia.Object ancestor remains.
                    abovePermissions = abovePermissions.Parent.FindParent("SelbeLia.Object", true);
                    }

                // abovePermissions is null here only when the loop ended without a break, meaning
                // no ancestor supplied values.
                if (abovePermissions == null)
                    {
                    ItemInstance SystemRoot = inst.ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                    ItemInstance Security = SystemRoot?.FindChildByRefName("SecurityRoot");
                    ItemInstance userRigth = Security?.FindChildByRefName("Permissions")?.OrderedChilds.FirstOrDefault(c => c.RefName == stringRight.RefName);
                    ItemInstance localuserRight = userRigth?.OrderedChilds.FirstOrDefault(c => c.RefName == userInst.RefName);
                    if (localuserRight != null)
                        {
                        wrap._valueWriteLog = localuserRight.GetPropertyValue<bool>(CommonProperties.WriteLogRight);
                        wrap._valueEnable = localuserRight.GetPropertyValue<bool>(CommonProperties.EnableRight);
                        wrap._valueDisable = localuserRight.GetPropertyValue<bool>(CommonProperties.DisableRight);
                        wrap._valueConfirmation = localuserRight.GetPropertyValue<bool>(CommonProperties.ConfirmationRight);
                        }
                    }
                }
            else
                {
                // A defined row reads its own stored entry under Right. Inherited values are not
                // consulted.
                var x = wrap.Right.OrderedChilds.FirstOrDefault(c => c.RefName == userInst.RefName);
                if (x != null)
                    {
                    wrap._valueWriteLog = x.GetPropertyValue<bool>(CommonProperties.WriteLogRight);
                    wrap._valueEnable = x.GetPropertyValue<bool>(CommonProperties.EnableRight);
                    wrap._valueDisable = x.GetPropertyValue<bool>(CommonProperties.DisableRight);
                    wrap._valueConfirmation = x.GetPropertyValue<bool>(CommonProperties.ConfirmationRight);
                    }
                }
            }

        /// <summary>
        /// Finds the right's entry for relSource. A direct Permissions child is used first;
        /// otherwise the lookup descends into Resources and then Permissions. If relSource is
        /// itself a Permissions container with neither child, its own RefName passes the check, so
        /// the right is looked up directly in it.
        /// </summary>
        public static ItemInstance GetRightInst(ItemInstance relSource, ItemInstance stringRight)
            {
            if (relSource == null)
                return null;

            if (relSource.FindChildByRefName("Permissions") != null)
                relSource = relSource.FindChildByRefName("Permissions");
            else
                {
                if (relSource.FindChildByRefName("Resources") != null)
                    relSource = relSource.FindChildByRefName("Resources");

                if (relSource.FindChildByRefName("Permissions") != null)
                    relSource = relSource.FindChildByRefName("Permissions");
                }

            // Gives null when the descent did not end on a Permissions node, for example an item
            // with Resources but no Permissions inside it.
            if (relSource.RefName == "Permissions")
                return relSource.OrderedChilds.FirstOrDefault(c => c.RefName == stringRight.RefName);

            return null;
            }


        /// <summary>
        /// Returns null when inst is null or SystemRoot or SecurityRoot is missing. It returns an
        /// empty list when there is no Users container, and in that case user groups are not listed
        /// either. Users come before groups in the result.
        /// </summary>
        public static List<RightUserWrap> GetAllUsers(ItemInstance inst, ItemInstance stringRight)
            {
            ItemInstance RightInst = GetRightInst(inst, stringRight);
            ItemInstanceCollection Rights = RightInst?.OrderedChilds;

            List<RightUserWrap> res = new List<RightUserWrap>();

            ItemInstance SystemRoot = inst?.ProjectInstance.RootItem.FindChildByRefName("SystemRoot");

            if (SystemRoot == null)
                return null;


            ItemInstance Security = SystemRoot.FindChildByRefName("SecurityRoot");
            if (Security == null)
                return null;

            var Users = Security.FindChildByRefName("Users")?.OrderedChilds;


            if (Users != null)
                {
                foreach (var user in Users)
                    {

                    // Rights is null when the right has no entry yet, which makes every row
                    // undefined.
                    ItemInstance userRight = Rights?.FirstOrDefault(c => c.RefName == user.RefName);

                    // Right may be null here. CreateRight fills it on the row's first write.
                    // IsDefined is set in the initializer, so its change notification fires before
                    // anything can subscribe.
                    RightUserWrap wr = new RightUserWrap { IsUserGroup = false, User = user, Permissions = inst, Right = GetRightInst(inst, stringRight), IsDefined = userRight != null, CurrentRight = stringRight };

                    res.Add(wr);

                    // Runs after IsDefined is set, because that flag decides whether the values
                    // come from Right or from ancestors and project-level permissions.
                    FillRightsValue(wr, inst, user, stringRight);

                    }

                var UserGroups = Security.FindChildByRefName("UserGroups")?.OrderedChilds;

                if (UserGroups != null)
                    {
                    foreach (var user in UserGroups)
                        {
                        ItemInstance userRight = Rights?.FirstOrDefault(c => c.RefName == user.RefName);

                        // Group rows are built the same way as user rows, with IsUserGroup set to
                        // true.
                        RightUserWrap wr = new RightUserWrap { IsUserGroup = true, User = user, Permissions = inst, Right = GetRightInst(inst, stringRight), IsDefined = userRight != null, CurrentRight = stringRight };
                        res.Add(wr);
                        FillRightsValue(wr, inst, user, stringRight);
                        }
                    }

                }
            return res;
            }




        }
    }

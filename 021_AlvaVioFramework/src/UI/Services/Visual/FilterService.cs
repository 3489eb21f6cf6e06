/*
 * Handles item commands that open new windows: a separate tree of the item's branch, or a list of
 * related items. OpenTree asks the outermost HostService among the item's ancestors to open the
 * branch, then copies node expansion and filter settings from the original tree presenter.
 * OpenSuchWindow runs a query function and shows its results in an ItemsListWindow owned by the
 * project's editor window. CanExecuteCommand enables each command; commands it does not know are
 * enabled but do nothing in ExecuteCommand. Failures in both open paths are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Windows;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using AlvaVio.Library.Gui;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис для работы с дополнительными связями элемнтов
    /// </summary>
    [DisplayName("Сервис фильтрации")]
    [Description("Реализует открытие дерева указанного элемента в новом окне. Реализует открытие окна элементов, подобных указанному")]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(AlvaVio.Framework.Designer.UI.Services.FilterServiceConfig))]
    public class FilterService : AlvaVio.Framework.Core.Services.Visual.VisualService
    {
        /// <summary>
        /// Only runs the base setup; this service subscribes to nothing.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
        }

        /// <summary>
        /// Visits the instance and every ancestor and keeps overwriting the result, so the
        /// HostService of the outermost ancestor that has one is returned. Example: item, panel
        /// with a HostService, window with a HostService gives the window's.
        /// </summary>
        protected static HostService GetHostService(VisualInstance visualContext)
        {
            HostService hostService = null;
            VisualInstance visualInstance = visualContext;
            do
            {
                HostService hostService2 = visualInstance.GetService<HostService>();
                if (hostService2 != null)
                {
                    hostService = hostService2;
                }
                visualInstance = visualInstance.Parent;
            }
            while (visualInstance != null);
            return hostService;
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "OpenTree":
                    var isec = this.VisualInstance.GetService<SecurityService>();
                    // Denied permission disables OpenTree; without a SecurityService there is no
                    // permission check.
                    if (isec != null && !isec.CheckPermission())
                        return false;
                    var hs = GetHostService(VisualInstance);
                    if (hs == null)
                        return false;
                    if (VisualInstance.ItemInstance.ManagementService == null)
                        return false;
                    var defs = VisualInstance.ItemInstance.ManagementService.GetAvailableChildDefs(true,true);
                    // A branch whose only available child definition is a group item cannot be
                    // opened as a tree.
                    if (defs != null && defs.Count() == 1 && defs.First().ItemType.Is(CommonItems.GroupItem))
                        return false;
                    return true;
                case "OpenSuchType":
                case "OpenSuchName":
                case "OpenSuchLabel":
                    return true;
                case "OpenDataFlowRead":
                    // The whole result list is built on every check; the command is enabled only
                    // if it has at least one item.
                    return GetDataFlowRead(VisualInstance.ItemInstance.ItemType).FirstOrDefault() != null;
                case "OpenDataFlowWrite":
                    return GetDataFlowWrite(VisualInstance.ItemInstance.ItemType).FirstOrDefault() != null;
                case "OpenInheritors":
                    return GetInheritors(VisualInstance.ItemInstance.ItemType).FirstOrDefault() != null;
            }
            return true;
        }

        public static void OpenTree(VisualInstance visualInstance)
        {
            try
            {
                HostService hs = GetHostService(visualInstance);

                if (hs == null)
                {
                    TimedTrace.WriteTimed("Для данного элемента не найден родитель, реализующий HostService: " + visualInstance.ItemInstance);
                    return;
                }

                // The branch window's VisualInstance is used below to reach the new tree
                // presenter.
                var branchwindow = hs.OpenBranch(visualInstance);

                var newVisualInstance = branchwindow.VisualInstance;
                if (newVisualInstance != null)
                {
                    var tvpresenter = newVisualInstance.GetService<PresenterService>() as TreeViewPresenterService;
                    // The original tree presenter is taken from the parent of the source instance;
                    // expansion is copied only when both sides are tree view presenters.
                    var tvpresenter2 = visualInstance.Parent.GetService<PresenterService>() as TreeViewPresenterService;
                    if (tvpresenter != null && tvpresenter2 != null)
                    {
                        /*только при переключении, иначе видимо перестраиваются адреса и всё ломается*/
                        foreach (var it in tvpresenter.NodeByItem.ToArray())
                        {
                            ((TreeNode)it.Value).IsExpanded = ((TreeNode)tvpresenter2.NodeByItem[it.Key]).IsExpanded;
                        }
                    }

                    // The selected filter is matched by ID among the new presenter's filters; with
                    // no match, nothing is selected there.
                    PresenterService pres = visualInstance.FindService<PresenterService>(true);
                    if (pres != null && tvpresenter != null)
                    {
                        if (pres.SelectedFilter == null)
                        {
                            tvpresenter.SelectedFilter = null;
                        }
                        else
                            tvpresenter.SelectedFilter =
                            tvpresenter.Filters.Where(c => c.ID == pres.SelectedFilter.ID).FirstOrDefault();
                        //Case29768: Дефект:Из-за работы фильтров, элемент заметно дольше, чем остальные открывается
                        tvpresenter.FilterEnabled = pres.FilterEnabled;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening is logged and the command ends without an error to the
                // caller.
                TimedTrace.WriteException(ex);
            }
    
        }

        /// <summary>
        /// The cursor changer wraps the whole operation and is disposed on every return path,
        /// including exceptions.
        /// </summary>
        public static void OpenSuchWindow<T>(VisualInstance visualInstance, Func<T, IEnumerable<ItemInstance>> func, T arg, string title)
        {
            using (new CursorChanger(false))
                try
                {
                    HostService hostService = GetHostService(visualInstance);
                    if (hostService == null)
                    {
                        TimedTrace.WriteTimed("Для данного элемента не найден родитель, реализующий HostService: " + visualInstance.ItemInstance);
                        return;
                    }
                    // Stops without a window if the source has no item or project.
                    if (visualInstance.ItemInstance == null || visualInstance.ProjectInstance == null)
                        return;
                    // The query runs before the window is built, and its result becomes the
                    // window's Source.
                    var it = func(arg);

                    // Creates a visual instance of the items-list type, parented to the source
                    // instance, to back the new window.
                    VisualInstance newVisualInstance = VisualInstance.CreateVisualInstanceByType(null, UITypes.ItemsListType.TypeName, visualInstance, null, false, false, null);
                    newVisualInstance.Parent = visualInstance;
                    // The owner is the first open ProjectEditorWindow for the same project; if
                    // there is none, null is passed.
                    var projwind = ApplicationHelper.GetWindowsOfType<ProjectEditorWindow>().Where(c => c.Project == visualInstance.ProjectInstance).FirstOrDefault();
                    var branchwindowold = new ItemsListWindow(projwind)
                    {
                        DataContext = newVisualInstance,
                        Source = it
                    };
                    branchwindowold.Title = title;
                    // Links the new visual instance to the window content so it renders inside the
                    // window.
                    newVisualInstance.VisualCreator.SetVisualElement(branchwindowold.WindowContent);

                    // The window is opened through the system-level IUIService; if that service is
                    // missing, the window is built but not shown.
                    IUIService ui = SystemServices.Instance.GetService<IUIService>();
                    if (ui != null)
                        ui.OpenWindow(branchwindowold, false, null, null, false);
                }
                catch (Exception ex)

                {
                    TimedTrace.WriteException(ex);
                }
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            // Each case passes the matching project query and the current item's value to
            // OpenSuchWindow; OpenSuchLabel uses the item's Tag property as the label.
            switch (command)
            {
                case "OpenTree":
                    OpenTree(VisualInstance);
                    break;
                case "OpenSuchType":
                    OpenSuchWindow(VisualInstance, VisualInstance.ProjectInstance.GetItemsByType,
                        VisualInstance.ItemInstance.ItemType, string.Format("Элементы типа {0}", VisualInstance.ItemInstance.ItemType));
                    break;
                case "OpenSuchName":
                    OpenSuchWindow(VisualInstance, VisualInstance.ProjectInstance.GetItemsByDisplayName,
                        VisualInstance.ItemInstance.DisplayName, string.Format("Элементы с именем {0}", VisualInstance.ItemInstance.DisplayName));
                    break;
                case "OpenSuchLabel":
                    OpenSuchWindow(VisualInstance, VisualInstance.ProjectInstance.GetItemsByLabel,
                       VisualInstance.ItemInstance.GetPropertyValue<string>(CommonProperties.Tag), string.Format("Элементы с меткой {0}", VisualInstance.ItemInstance.GetPropertyValue<string>(CommonProperties.Tag)));
                    break;
                case "OpenDataFlowRead":
                    OpenSuchWindow<ItemType>(VisualInstance, GetDataFlowRead,
                        VisualInstance.ItemInstance.ItemType, AlvaVio.Framework.UI.Properties.Resources.FilterService_ExecuteCommand_Источники_данных);
                    break;
                case "OpenDataFlowWrite":
                    OpenSuchWindow<ItemType>(VisualInstance, GetDataFlowWrite,
                        VisualInstance.ItemInstance.ItemType, AlvaVio.Framework.UI.Properties.Resources.FilterService_ExecuteCommand_Приемники_данных);
                    break;
                case "OpenInheritors":
                    OpenSuchWindow<ItemType>(VisualInstance, GetInheritors,
                        VisualInstance.ItemInstance.ItemType, AlvaVio.Framework.UI.Properties.Resources.FilterService_ExecuteCommand_Наследники);
                    break;
            }
            // Always returns null, for every command.
            return null;
        }

        private IEnumerable<ItemInstance> GetInheritors(ItemType type)
        {
            // The type argument is ignored; the result is the items reached from the current item
            // over Inherit links in the forward direction, copied to a list.
            return VisualInstance.ItemInstance.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).ToList();
        }

        private IEnumerable<ItemInstance> GetDataFlowRead(ItemType type)
        {
            // Combines the sources reached backward over the "SelbeLia.ReadValue" link type and
            // backward over Reference links; an item reached both ways appears twice.
            var res = new List<ItemInstance>();
            var linktype = TypesManager.Instance.GetLinkType("SelbeLia.ReadValue");
            res.AddRange(VisualInstance.ItemInstance.FollowLink(linktype, LinkDirection.Backward));
            res.AddRange(VisualInstance.ItemInstance.FollowLink(CommonLinks.Reference, LinkDirection.Backward));
            return res;
        }

        private IEnumerable<ItemInstance> GetDataFlowWrite(ItemType type)
        {
            var res = new List<ItemInstance>();
            // Follows the same "SelbeLia.ReadValue" link type as GetDataFlowRead, but in the
            // forward direction.
            var linktype = TypesManager.Instance.GetLinkType("SelbeLia.ReadValue");
            res.AddRange(VisualInstance.ItemInstance.FollowLink(linktype, LinkDirection.Forward));
            return res;
        }
    }
}

/*
 * Adapts a project item (HostItem) to an OPC UA server. It reads connection settings stored on
 * that item, supplies an editor through a UI service, and keeps a checked tree of browsed server
 * nodes in step with the item's children. InsertIntoProject creates missing groups and channels
 * for selected nodes, together with their ancestors, using node attributes already cached in
 * ClientInstance.DictionaryForAttributes. UpdateServerFromProject marks tree entries selected
 * where matching project items exist. DeleteFromProject removes project items whose tree leaves
 * are unselected. HostItem must be set, as GetEditor does, before any of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Library.CustomControls;
using SelbeLia.Controllers.Adapters.Protocols.OPC.Common.Data;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using Opc.Ua;



namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common
{
    using Attributes = Opc.Ua.Attributes;
    public class OpcUaProtocol : ClassProtocol, IOpcUaProtocol, IInstanceAdapter, IEditorAdapter, IHistorizingControlInstanceAdapter
    {
        #region Constructor

        public OpcUaProtocol()
        {
        }

        #endregion

        #region Public Fields

        public ItemInstance HostItem { get; set; }
        private OpcUaClientInstance _clientInstance;
        /// <summary>
        /// Created lazily on first read with this protocol as owner. Assigning null makes the next
        /// read create a fresh instance.
        /// </summary>
        public OpcUaClientInstance ClientInstance
        {
            get
            {
                if (_clientInstance == null)
                {
                    _clientInstance = new OpcUaClientInstance(this);
                }
                return _clientInstance;
            }
            set
            {
                _clientInstance = value;
            }
        }

        /// <summary>
        /// True whenever the Username setting is empty or the getter's empty default is returned.
        /// </summary>
        public bool IsAnonymousAuthentication
        {
            get
            {
                return string.IsNullOrEmpty(GetUserName());
            }
        }
        #endregion

        #region UpdateConfig

        public void CreateConfig(ControllerConfiguration config)
        {

        }

        public void UpdateItemInProject()
        {

        }

        #endregion

        #region InsertIntoProject

        /// <summary>
        /// Выделить в проекте коллекцию дочерних эелементов
        /// </summary>
        public void InsertIntoProject(CheckedTreeDataCollection dataCollection)
        {
            // Exceptions are written to the trace and not rethrown, so a failed insert leaves
            // Commit unreached and the caller sees no error.
            try
            {
                // The archive setting is read once, so every node inserted in this pass uses the
                // same value.
                var getHistory = GetArhiveData;
                using (var trn = HostItem.ActionManager.CreateTransaction(AlvaVio.Framework.Core.Properties.Resources.ItemsManagementService_InsertChild_Вставка_элемента))
                {
                    foreach (CheckedTreeData item in dataCollection)
                    {
                        // Only selected entries start an insert. Their unselected ancestors are
                        // still created, because InsertIntoProjectRec walks up the Parent chain.
                        if (item.Selected)
                        {
                            InsertIntoProjectRec(item, HostItem, getHistory);
                        }
                    }
                    trn.Commit();
                }

            }
            catch(Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Resolves the parent first by recursing up to a null Parent, which returns itemInst, so
        /// each level is created under an already resolved item. An item that already exists with
        /// the same display name is returned as is, and its attributes are not refreshed. A tree
        /// node with children becomes a group. A leaf becomes a channel configured from the server
        /// attributes.
        /// </summary>
        private ItemInstance InsertIntoProjectRec(CheckedTreeData checkedTreeData, ItemInstance itemInst, bool historySupport)
        {
            if (checkedTreeData != null)
            {
                var parentItemInstance = InsertIntoProjectRec(checkedTreeData.Parent, itemInst, historySupport);
                var currentItemInstance =
                    parentItemInstance.FindChildByDisplayName(((ItemTreeNodeReference)checkedTreeData.Data).Name);
                if (currentItemInstance == null)
                {
                    if (checkedTreeData.AllChilds != null && checkedTreeData.AllChilds.Count !=0)
                    {
                        // Groups are returned right away and get no NodeId, access type or pin
                        // types.
                        return parentItemInstance.ManagementService.InsertChild(CommonItems.GroupItem,
                           ((ItemTreeNodeReference)checkedTreeData.Data).Name);
                    }

                    var opcUaItemInstance = parentItemInstance.ManagementService.InsertChild(
                       SelbeLiaTypes.Channel,
                       ((ItemTreeNodeReference)checkedTreeData.Data).Name);

                    var nodeId = (NodeId)((ItemTreeNodeReference)checkedTreeData.Data).NodeId;
                    AdapterUtils.SetSettingValue(opcUaItemInstance, "NodeId", nodeId.Format());
                    // The indexer throws when this node's attributes were never cached. That
                    // exception ends the loop in InsertIntoProject before Commit.
                    var attributesForCurrent = ClientInstance.DictionaryForAttributes[nodeId.ToString()];
                    // Key 17 is read as the access level; the mask keeps its read bit (1) and
                    // write bit (2). Example: 3 gives InOut, 1 gives Input (read only), 0 or 2 give
                    // Output (write only).
                    var accessLevel = Convert.ToByte(attributesForCurrent[17]) & 3;
                    // May be null for data types GetSystemType does not accept.
                    var systemType = GetSystemType(attributesForCurrent, EncodeableFactory.GlobalFactory);
                    opcUaItemInstance.SetProperty(SchemeProperties.AccessType,
                        accessLevel==3? AccessTypes.InOut: accessLevel == 1? AccessTypes.Input : AccessTypes.Output);

                    // Pins are found by reference name, and either may be absent.
                    var firstPin = opcUaItemInstance.FindChildByRefName(@"Input");
                    var secondPin = opcUaItemInstance.FindChildByRefName(@"Output");
                    // With the time-and-quality option on, pins are linked to a parameter type
                    // from the project's user types library. If none is found for the system type,
                    // the pins are left untouched.
                    if (GetSignOfTimeAndQualityLabel())
                    {
                        var userTypes = HostItem.ProjectInstance.RootItem.FindChildByRefName(@"LibraryRoot/MainLibrary/UserTypes");
                        var paramType = ValueTypeService.GetSystemParamType(userTypes, systemType);

                        if (paramType != null)
                        {
                            if (firstPin != null)
                                firstPin.GetService<LinksManagementService>().SetLink(SchemeLinks.LinkHasType, paramType);
                            if (secondPin != null)
                                secondPin.GetService<LinksManagementService>().SetLink(SchemeLinks.LinkHasType, paramType);
                        }
                    }
                    else
                    {
                        // Without that option, the pins get the plain .NET type, which may be
                        // null.
                        if (firstPin != null)
                            firstPin.GetService<ValueTypeService>().NetValueType = systemType;
                        if (secondPin != null)
                            secondPin.GetService<ValueTypeService>().NetValueType = systemType;
                    }
                    // The server description becomes the item comment only when it is a non-empty
                    // string.
                    if (attributesForCurrent.TryGetValue(Attributes.Description, out var comment) && !string.IsNullOrEmpty(comment as string))
                    {
                        opcUaItemInstance.SetProperty(CommonProperties.Comment, comment);
                    }

                    // Historizing is set on the Input pin alone. It needs the archive setting on
                    // and a server Historizing attribute that unboxes to true.
                    if (historySupport&& firstPin!=null && attributesForCurrent.TryGetValue(Attributes.Historizing, out var histor) && (bool)histor == true)
                    {
                        firstPin.SetProperty(SchemeProperties.Historizing, true);
                    }

                    return opcUaItemInstance;
                }
                return currentItemInstance;
            }

            return itemInst;
        }

        #endregion

        #region UpdateServerFromProject

        /// <summary>
        /// Works only on top-level entries that have a same-named child of HostItem. When both the
        /// entry and that item have children, it descends. Otherwise it marks the entry selected,
        /// including a tree group whose project item is empty. Nothing is ever unselected.
        /// </summary>
        public void UpdateServerFromProject(CheckedTreeDataCollection dataCollection)
        {
            foreach (CheckedTreeData item in dataCollection)
            {
                var itemFromProject = HostItem.FindChildByDisplayName(((ItemTreeNodeReference)item.Data).Name);
                if (itemFromProject != null)
                {

                    if (item.AllChilds!=null && item.AllChilds.Count>0 && itemFromProject.Childs != null && itemFromProject.Childs.Count > 0)
                    {
                        UpdateServerFromProjectRec(item.AllChilds, itemFromProject.Childs);
                    }
                    else if (!item.Selected)
                    {
                        item.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the project children and matches each to the first tree entry with the same name.
        /// Matching leaf entries become selected, and entries with children recurse into the
        /// matching item's children. Project items with no tree counterpart are ignored.
        /// </summary>
        void UpdateServerFromProjectRec(List<CheckedTreeData> checkedTreeItems, List<ItemInstance> itemInstanceItems)
        {
            for (int i = 0; i < itemInstanceItems.Count; i++)
            {
                var trfd = checkedTreeItems.FirstOrDefault(x => ((ItemTreeNodeReference)(x.Data)).Name == itemInstanceItems[i].DisplayName);
                if (trfd != null)
                {
                    if (trfd.AllChilds == null || trfd.AllChilds.Count == 0)
                    {
                        var f = checkedTreeItems.FirstOrDefault(x => ((ItemTreeNodeReference)(x.Data)).Name == itemInstanceItems[i].DisplayName);
                        if (f != null && f.Selected == false)
                        {
                            f.Selected = true;
                        }
                    }
                    else //deep
                    {
                        UpdateServerFromProjectRec(trfd.AllChilds, itemInstanceItems[i].Childs);
                    }
                }
            }
        }

        #endregion

        #region DeleteFromProject

        /// <summary>
        /// Снять в проекта выделение с дочерних файлов
        /// </summary>
        public void DeleteFromProject(CheckedTreeDataCollection dataCollection)
        {
            try
            {
                // All deletions share one transaction. It is committed after every top-level entry
                // is processed, and an exception is only traced.
                using (var trn = HostItem.ActionManager.CreateTransaction("Удаление элемента"))
                {
                    // Top-level entries with no same-named child of HostItem are skipped.
                    dataCollection.ToList().ForEach(item =>
                    {
                        var itemSsl = HostItem.FindChildByDisplayName(((ItemTreeNodeReference)item.Data).Name);
                        if (itemSsl != null)
                            DeleteFromProjectRec(item, itemSsl);
                    });
                    trn.Commit();
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// A leaf entry deletes its project item when unselected. An entry with children recurses
        /// into each child found by name, then deletes its own item once no children remain.
        /// Example: a group whose leaves A and B are both unselected keeps itself after A goes, but
        /// is deleted after B goes. A group with one selected leaf survives.
        /// </summary>
        private void DeleteFromProjectRec(CheckedTreeData itemData, ItemInstance itemInstance)
        {
            if (itemData.AllChilds != null && itemData.AllChilds.Count > 0)
            {
                foreach (var child in itemData.AllChilds)
                {
                    var itemChild = itemInstance.FindChildByDisplayName(((ItemTreeNodeReference)child.Data).Name);
                    if (itemChild != null)
                    {
                        DeleteFromProjectRec(child, itemChild);
                        if (!itemInstance.Childs.Any())
                        {
                            itemInstance.ManagementService.Delete(false);
                        }
                    }
                }
            }
            else if (itemInstance != null)
            {
                if (!itemData.Selected)
                {
                    itemInstance.ManagementService.Delete(false);
                }
            }
        }

        #endregion
        #region Settings for Updater

        /// <summary>
        /// Each getter and setter pair shares a literal setting key, with spellings such as
        /// SecutityPolicy kept as they are. A key changed on one side must change on the other.
        /// </summary>
        public void SetEndPoint(string endPoint)
        {
            AdapterUtils.SetSettingValue(HostItem, "URI", endPoint);
        }
        public string GetEndPoint()
        {
            return AdapterUtils.GetSettingValue(HostItem, "URI", string.Empty);
        }

        public string GetUserName()
        {
            return AdapterUtils.GetSettingValue(HostItem, "Username", string.Empty);
        }

        public void SetUsername(string username)
        {
            AdapterUtils.SetSettingValue(HostItem, "Username", username);
        }

        public string GetPassword()
        {
            return AdapterUtils.GetSettingValue(HostItem, "Password", string.Empty);
        }

        public void SetPassword( string password)
        {
            AdapterUtils.SetSettingValue(HostItem, "Password", password);
        }

        public OpcUaSecutityPolicy GetSecutityPolicy()
        {
            return AdapterUtils.GetSettingValue(HostItem, "SecutityPolicy", OpcUaSecutityPolicy.None);
        }

        public OpcUaMessageSecurityMode GetMessageSecurityMode()
        {
            return AdapterUtils.GetSettingValue(HostItem, "MessageSecurityMode", OpcUaMessageSecurityMode.None);
        }

        /// <summary>
        /// Read afresh on every access. InsertIntoProject and IsInternalHistorizing both depend on
        /// it.
        /// </summary>
        public bool GetArhiveData => AdapterUtils.GetSettingValue(HostItem, "GetArhiveData", false);

        /// <summary>
        /// Chooses between linking pins to library parameter types and giving them plain .NET types
        /// in InsertIntoProjectRec.
        /// </summary>
        public bool GetSignOfTimeAndQualityLabel()
        {
            return AdapterUtils.GetSettingValue(HostItem, "SignOfTimeAndQualityLabel", false);
        }
        #endregion

        #region IEditorAdapter

        public bool HasEditor()
        {
            return true;
        }

        /// <summary>
        /// Sets HostItem from the visual instance first, so the editor and later settings, insert
        /// and delete calls all act on this item.
        /// </summary>
        public IDisposable GetEditor(VisualInstance instance)
        {
            HostItem = instance.ItemInstance;
            return instance.ProjectInstance.GetService<IOPCUAProtocolUIService>().GetEditor(this);
        }

        /// <summary>
        /// Depends on HostItem already being set, for example by GetEditor.
        /// </summary>
        public void ShowSettings()
        {
            HostItem.ProjectInstance.GetService<IOPCUAProtocolUIService>().GetSettings(this);
        }

        public VisualType GetVisualType()
        {
            return CommonItems.CommonEditor;
        }

        /// <summary>
        /// Returns null, not an empty sequence.
        /// </summary>
        public IEnumerable<HostPanel> GetPanels()
        {
            return null;
        }

        public void SynchWihSysTree()
        {

        }

        public void Update(IList<MonitoredItemNotification> monitoredItem)
        {
            
        }

        /// <summary>
        /// Resolves the DataType attribute into a .NET type. Primitives and the types in
        /// GetSupportedTypes pass, and byte[] is reported as string. Example: a node whose type
        /// resolves to double returns double, byte[] returns string, and a structure type returns
        /// null.
        /// </summary>
        public Type GetSystemType(Dictionary<uint, object> nodeAttrs, EncodeableFactory factory)
        {
            
            if (!nodeAttrs.TryGetValue(Attributes.DataType, out var value))
            {
                return null;
            }
            // The stored attribute is unboxed as string before conversion to NodeId, so a value of
            // any other type throws InvalidCastException.
            var type = Opc.Ua.DataTypes.GetSystemType((NodeId)(string)value, factory);
            if (type != null){
                if (type.IsPrimitive || GetSupportedTypes().Contains(type))
                {
                    return ConvetType(type);
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the non-primitive types GetSystemType accepts, as a new array on each call.
        /// </summary>
        public Type[] GetSupportedTypes()
        {
            return new Type[] { typeof(System.DateTime), typeof(string), typeof(byte[])};
        }

        /// <summary>
        /// byte[] is mapped to string; every other type passes through unchanged.
        /// </summary>
        private Type ConvetType(Type type)
        {
            if (type == typeof(byte[]))
            {
                return typeof(string);
            }
            return type;
        }

        #endregion
        private string GetEndPointSettings()
        {
            return GetEndPoint();
        }

        #region IHistorizingControlInstanceAdapter

        /// <summary>
        /// Ignores the item, so every item counts as internally historized whenever the archive
        /// setting is on.
        /// </summary>
        public bool IsInternalHistorizing(ItemInstance item) => GetArhiveData;

        #endregion
    }
}

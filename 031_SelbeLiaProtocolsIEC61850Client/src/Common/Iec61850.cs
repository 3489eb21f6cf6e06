/*
 * Adapts a project item to an IEC 61850 client by opening its editor and moving nodes between a
 * checked browse tree and the item's children. Insertion walks each selected tree entry up to its
 * root. It creates a group item for entries with children and a channel for leaves, tagged with
 * the node address, FC and a value type from GetSystemType. Deletion and the server-update pass
 * match tree entries to project items by display name. These members and the IP and port settings
 * all work on HostItem, which GetEditor assigns. Each insert or delete batch runs in one
 * transaction, committed after the loop.
 */
#region Using Directives

using System;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library.CustomControls;
using IEDExplorer;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Adapters.Protocols;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Protocols.IEC61850.Client.Common.Data;
using SelbeLia.Protocols.IEC61850.Client.DT;
using SelbeLia.Protocols.IEC61850.Client.DT.Settings;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Framework.Core.Properties;
using SelbeLia.Types;

#endregion


namespace SelbeLia.Protocols.IEC61850.Client.Common
{
    public class Iec61850 : ClassProtocol, IInstanceAdapter, IEditorAdapter
    {

        #region ==== Fields ====

        /// <summary>
        /// Backing field for ClientInstance; it has no initializer, so it stays null until the
        /// constructor assigns it.
        /// </summary>
        private 
            
        Iec61850ClientInstance _clientInstance;
        #endregion

        #region ==== Constructors ====

        public Iec61850()
        {
            // A new adapter gets its own client instance here when none is set yet.
            if (ClientInstance == null)
            {
                ClientInstance = new Iec61850ClientInstance();
            }

        }

        #endregion

        #region ==== Methods ====

        #region ==== IItemBrowserService ====

        /// <summary>
        /// Insert elements to project
        /// </summary>
        /// <param name="dataCollection"></param>
        public void InsertIntoProject(CheckedTreeDataCollection dataCollection)
        {
            // All insertions for the batch go into one transaction that is committed only after
            // every selected entry has been processed.
            using (var action = HostItem.ActionManager.CreateTransaction(Resources.ItemsManagementService_InsertChild_Вставка_элемента))
            {
                foreach (CheckedTreeData parent in dataCollection)
                {
                    // Unselected entries are skipped, and the item returned for a selected entry
                    // is not used here.
                    if (parent.Selected)
                    {
                        var insertNode = InsertIntoProjectRec(parent, HostItem);
                    }
                }
                action.Commit();
            }
        }

        /// <summary>
        /// Insert elements to project - recursive 
        /// </summary>
        /// <param name="checkedTreeData"></param>
        /// <param name="itemInst"></param>
        /// <returns></returns>
        private ItemInstance InsertIntoProjectRec(CheckedTreeData checkedTreeData, ItemInstance itemInst)
        {
            // The recursion resolves the ancestors first, and a null Parent ends it at itemInst.
            // For a path LD > LN > DO, the LD call returns the host, LD is then found or created
            // under it, then LN under LD, then DO under LN.
            if (checkedTreeData != null)
            {
                var parentNode = InsertIntoProjectRec(checkedTreeData.Parent, itemInst);
                // Looking the name up first means an existing item is reused, so shared ancestors
                // or a repeated insert do not create duplicates.
                var findNode = parentNode.FindChildByDisplayName(((ItemTreeNodeNodeBaseElement)checkedTreeData.Data).Name);
                var item = (ItemTreeNodeNodeBaseElement)checkedTreeData.Data;
                if(findNode == null)
                {
                    // An entry with children becomes a plain group item and gets no address, FC or
                    // value type.
                    if (checkedTreeData.AllChilds != null && checkedTreeData.AllChilds.Count != 0)
                    {
                        return
                            parentNode.ManagementService.InsertChild(
                                CommonItems.GroupItem, ((ItemTreeNodeNodeBaseElement)checkedTreeData.Data).Name, (ILongOperation)null);
                    }
                    // An entry without children becomes a channel that carries the node's
                    // settings.
                    var node = parentNode.ManagementService.InsertChild(
                        SelbeLiaTypes.Channel, ((ItemTreeNodeNodeBaseElement)checkedTreeData.Data).Name, (ILongOperation)null);
                    var rootNode = ((ItemTreeNodeNodeBaseElement)checkedTreeData.Data).RootNode;
                    var fcName = ((ItemTreeNodeNodeBaseElement)checkedTreeData.Data).FcName;
                    // The IEC address and the FC name are stored as settings so the channel can be
                    // matched to the server node.
                    AdapterUtils.SetSettingValue(node, "NodeId", rootNode.IecAddress, false);
                    AdapterUtils.SetSettingValue(node, "FC", fcName, false);
                    // GetSystemType casts the node to NodeData, so a leaf whose RootNode is some
                    // other NodeBase type throws InvalidCastException here.
                    Type net = GetSystemType(rootNode);
                    node.SetProperty(SchemeProperties.AccessType, AccessTypes.MasterDALD_ReadWrite);
                    // Input and Output may be absent. Each one that exists gets the same .NET
                    // value type, so both directions carry, for example, long for an Integer32
                    // node.
                    var input = node.FindChildByRefName("Input");
                    var output = node.FindChildByRefName("Output");
                    if (input != null)
                    {
                        input.GetService<ValueTypeService>().NetValueType = net;
                    }
                    if (output != null)
                    {
                        output.GetService<ValueTypeService>().NetValueType = net;
                    }
                    return node;
                }
                // An item that already exists is returned unchanged, and its settings are not
                // refreshed.
                return findNode;
            }
            return itemInst;
        }

        /// <summary>
        /// Delete elements from project
        /// </summary>
        /// <param name="dataCollection"></param>
        public void DeleteFromProject(CheckedTreeDataCollection dataCollection)
        {
            using (var action = HostItem.ActionManager.CreateTransaction("Удаление элемента"))
            {
                // Each entry is matched only against HostItem's direct children by display name.
                // Entries with no matching project item are skipped.
                dataCollection.ToList().ForEach(item =>
                {
                    var node = HostItem.FindChildByDisplayName(((ItemTreeNodeNodeBaseElement)item.Data).Name);
                    if (node != null)
                    {
                        DeleteFromProjectRec(item, node);
                    }
                });
                action.Commit();
            }
        }

        /// <summary>
        /// Delete items - recursive 
        /// </summary>
        /// <param name="itemData"></param>
        /// <param name="itemInstance"></param>
        private void DeleteFromProjectRec(CheckedTreeData itemData, ItemInstance itemInstance)
        {
            // For a group entry, each matching child is processed first. The group item is then
            // deleted once its Childs list is empty.
            if (itemData.AllChilds != null && itemData.AllChilds.Count > 0)
            {
                foreach (var item in itemData.AllChilds)
                {
                    var node = itemInstance.FindChildByDisplayName(((ItemTreeNodeNodeBaseElement)item.Data).Name);
                    if (node != null)
                    {
                        DeleteFromProjectRec(item, node);
                        if (!itemInstance.Childs.Any())
                        {
                            itemInstance.ManagementService.Delete(false);
                        }
                    }
                }
            }
            else
            {
                // A leaf is deleted only when its tree entry is unchecked. For example, with
                // leaves A (checked) and B (unchecked) under a group, B's channel is deleted,
                // while A and the group stay.
                if (itemInstance != null && !itemData.Selected)
                {
                    itemInstance.ManagementService.Delete(false);
                }
            }
        }

        #endregion

        #region ==== IEditorAdapter ====

        public ItemInstance HostItem { get; set; }

        public IDisposable GetEditor(VisualInstance instance)
        {
            // HostItem must be set before the UI service receives this adapter, because the
            // adapter's insert, delete and setting members all work on HostItem.
            HostItem = instance.ItemInstance;
            return instance.ProjectInstance.GetService<IIec68850ProtocolUiService>().GetEditor(this);
        }

        public System.Collections.Generic.IEnumerable<HostPanel> GetPanels()
        {
            // Returns null rather than an empty sequence, so callers must handle null.
            return null;
        }

        public VisualType GetVisualType()
        {
            return CommonItems.CommonEditor;
        }

        public bool HasEditor()
        {
            return true;
        }

        public void UpdateItemInProject()
        {

        }

        #endregion

        #region ==== Properties ====

        #region ObjectEditor

        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public Iec61850ClientInstance ClientInstance
        {
            get { return _clientInstance; }
            set { _clientInstance = value; }
        }

        #endregion

        #region ItemBrowse

        /// <summary>
        /// Works in the opposite direction to insert. It checks tree entries that already exist as
        /// project items so the browse tree reflects the project, and it never clears a check.
        /// </summary>
        public void UpdateServerFromProject(CheckedTreeDataCollection dataCollection)
        {
            foreach (var parent in dataCollection)
            {
                var findNode = HostItem.FindChildByDisplayName(((ItemTreeNodeNodeBaseElement)parent.Data).Name);
                if (findNode != null)
                {
                    // If either the tree entry or the project item has no children, the top-level
                    // entry itself is checked.
                    if (parent.AllChilds != null && parent.AllChilds.Count > 0 && findNode.Childs != null && findNode.Childs.Count > 0)
                    {
                        UpdateServerFromProjectRec(parent.AllChilds, findNode.Childs);
                    }
                    else
                    {
                        if (!parent.Selected)
                        {
                            parent.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update server object from project - recursive
        /// </summary>
        /// <param name="checkedTreeItems"></param>
        /// <param name="itemInstanceItems"></param>
        private void UpdateServerFromProjectRec(System.Collections.Generic.List<CheckedTreeData> checkedTreeItems, System.Collections.Generic.List<ItemInstance> itemInstanceItems)
        {
            // Walks the project items and takes the first tree entry with the same name; project
            // items with no matching entry are ignored. Leaf entries are checked, and entries with
            // children are matched again one level down.
            for (int j = 0; j < itemInstanceItems.Count; j++)
            {
                var item = checkedTreeItems.FirstOrDefault(x => ((ItemTreeNodeNodeBaseElement)x.Data).Name == itemInstanceItems[j].DisplayName);
                if (item != null)
                {
                    if (item.AllChilds == null || item.AllChilds.Count == 0)
                    {
                        var node = checkedTreeItems.FirstOrDefault(x => ((ItemTreeNodeNodeBaseElement)x.Data).Name == itemInstanceItems[j].DisplayName);
                        if (node != null)
                        {
                            if (!node.Selected)
                            {
                                node.Selected = true;
                            }
                        }
                    }
                    else
                    {
                        UpdateServerFromProjectRec(item.AllChilds, itemInstanceItems[j].Childs);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the MMS type to the channel value type; the argument must be a NodeData or the cast
        /// throws. Unsigned, bit strings and the types not listed become strings, 16, 32 and 64 bit
        /// integers long, and floats double.
        /// </summary>
        public Type GetSystemType(NodeBase nodeId)
        {
            NodeData node = (NodeData)nodeId;
            // Besides the cases summarized above, Boolean maps to bool and TimeOfDay maps to
            // DateTime.
            switch (node.DataType)
            {
                case scsm_MMS_TypeEnum.Boolean:
                    return typeof(bool);
                case scsm_MMS_TypeEnum.Unsigned:
                    return typeof(string);
                case scsm_MMS_TypeEnum.BitStr:
                    return typeof(string);
                case scsm_MMS_TypeEnum.TimeOfDay:
                    return typeof(DateTime);
                case scsm_MMS_TypeEnum.Integer64:
                    return typeof(long);
                case scsm_MMS_TypeEnum.Integer32:
                    return typeof(long);
                case scsm_MMS_TypeEnum.Integer16:
                    return typeof(long);
                case scsm_MMS_TypeEnum.Float:
                    return typeof(double);
                default:
                    return typeof(string);
            }
        }

        #endregion

        public void SetIpAddress(string ipAddress)
        {
            // The IP address and port are kept as settings on HostItem, so HostItem must already
            // be set.
            AdapterUtils.SetSettingValue(HostItem, "IpAddress", ipAddress, false);
        }

        public string GetIpAddress()
        {
            return AdapterUtils.GetSettingValue<string>(HostItem, "IpAddress", string.Empty);
        }

        public int GetPort()
        {
            // The port is read as a string, and an empty value makes Convert.ToInt32 throw
            // FormatException.
            return Convert.ToInt32(AdapterUtils.GetSettingValue<string>(HostItem, "Port", string.Empty));
        }

        public void SetPort(int port)
        {
            AdapterUtils.SetSettingValue(HostItem, "Port", port, false);
        }


        #endregion
        #endregion
    }
}

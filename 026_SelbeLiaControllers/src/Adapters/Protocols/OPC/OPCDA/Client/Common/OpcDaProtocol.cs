using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library;
using AlvaVio.Framework.SelbeLia.Common;
using OpcDaPipe.Data;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings;
using Opc;
using Opc.Da;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.Common
{
    /// <summary>
    /// Engineering-tool adapter for an OPC DA client item: reads the server end point and the
    /// design/runtime computers from the host item's settings and opens the editor and the server
    /// selection through IOpcDaProtocolUiService (written from its callers, after OpcUaProtocol).
    /// </summary>
    public class OpcDaProtocol : ClassProtocol, IOpcDaProtocol, IEditorAdapter
    {
        #region Public Fields

        public ItemInstance HostItem { get; set; }
        private OpcDaClientInstance _clientInstance;
        public OpcDaClientInstance ClientInstance
        {
            get => _clientInstance ?? (_clientInstance = new OpcDaClientInstance());
            set => _clientInstance = value;
        }

        #endregion

        #region Settings for Updater

        public void SetEndPoint(string endPoint)
        {
            AdapterUtils.SetSettingValue(HostItem, "URI", endPoint);
        }

        public string GetEndPoint()
        {
            return AdapterUtils.GetSettingValue(HostItem, "URI", string.Empty);
        }

        public string GetCompDesign()
        {
            return AdapterUtils.GetSettingValue(HostItem, "CompDesign", string.Empty);
        }

        public string GetCompRuntime()
        {
            return AdapterUtils.GetSettingValue(HostItem, "CompRuntime", string.Empty);
        }

        public void SetCompDesign(string compDesign)
        {
            AdapterUtils.SetSettingValue(HostItem, "CompDesign", compDesign);
        }

        public void SetCompRuntime(string compRuntime)
        {
            AdapterUtils.SetSettingValue(HostItem, "CompRuntime", compRuntime);
        }

        #endregion

        #region InsertIntoProject

        /// <summary>
        /// Makes the ticked server items channels under the host item (their branches groups), as the editor's tick asks.
        /// </summary>
        public void InsertIntoProject(CheckedTreeDataCollection dataCollection)
        {
            using (var trn = HostItem.ActionManager.CreateTransaction("Вставка элемента"))
            {
                foreach (CheckedTreeData item in dataCollection.Where(c => c.Selected).ToList())
                    InsertIntoProjectRec(item, HostItem);
                trn.Commit();
            }
        }

        /// <summary>
        /// The parents first, so each branch's group exists before its item; an existing child of the same name is reused.
        /// </summary>
        private ItemInstance InsertIntoProjectRec(CheckedTreeData checkedTreeData, ItemInstance itemInst)
        {
            if (checkedTreeData == null)
                return itemInst;
            var parentNode = InsertIntoProjectRec(checkedTreeData.Parent, itemInst);
            var node = parentNode.FindChildByDisplayName(NameOf(checkedTreeData));
            if (node != null)
                return node;
            if (checkedTreeData.AllChilds.Count != 0)
                return parentNode.ManagementService.InsertChild(CommonItems.GroupItem, NameOf(checkedTreeData));
            node = parentNode.ManagementService.InsertChild(SelbeLiaTypes.Channel, NameOf(checkedTreeData));
            AdapterUtils.SetSettingValue(node, "NodeId", ((ItemTreeNodeDaBrowseElementWcf)checkedTreeData.Data).ItemName);
            return node;
        }

        /// <summary>
        /// The item's name in the project: an item name's dots become underscores there.
        /// </summary>
        private static string NameOf(CheckedTreeData checkedTreeData)
        {
            return ItemInstance.CorrectDisplayName(checkedTreeData.Data.Name);
        }

        #endregion

        #region DeleteFromProject

        /// <summary>
        /// Deletes the channels of the unticked server items; a group left empty goes too.
        /// </summary>
        public void DeleteFromProject(CheckedTreeDataCollection dataCollection)
        {
            using (var trn = HostItem.ActionManager.CreateTransaction("Удаление элемента"))
            {
                foreach (CheckedTreeData item in dataCollection.ToList())
                {
                    var node = HostItem.FindChildByDisplayName(NameOf(item));
                    if (node != null)
                        DeleteFromProjectRec(item, node);
                }
                trn.Commit();
            }
        }

        private void DeleteFromProjectRec(CheckedTreeData itemData, ItemInstance itemInstance)
        {
            if (itemData.AllChilds.Count == 0)
            {
                if (!itemData.Selected)
                    itemInstance.ManagementService.Delete(false);
                return;
            }
            foreach (var item in itemData.AllChilds)
            {
                var node = itemInstance.FindChildByDisplayName(NameOf(item));
                if (node != null)
                    DeleteFromProjectRec(item, node);
            }
            if (!itemInstance.Childs.Any())
                itemInstance.ManagementService.Delete(false);
        }

        #endregion

        #region UpdateServerFromProject

        /// <summary>
        /// Marks the server tree entries whose names stand in the project under the host item.
        /// </summary>
        public void UpdateServerFromProject(CheckedTreeDataCollection dataCollection)
        {
            UpdateServerFromProjectRec(dataCollection.ToList(), HostItem.Childs);
        }

        void UpdateServerFromProjectRec(List<CheckedTreeData> checkedTreeItems, List<ItemInstance> itemInstanceItems)
        {
            foreach (var itemInstance in itemInstanceItems)
            {
                var trfd = checkedTreeItems.FirstOrDefault(x => NameOf(x) == itemInstance.DisplayName);
                if (trfd == null)
                    continue;
                if (trfd.AllChilds != null && trfd.AllChilds.Count > 0 && itemInstance.Childs != null && itemInstance.Childs.Count > 0)
                    UpdateServerFromProjectRec(trfd.AllChilds, itemInstance.Childs);
                else if (!trfd.Selected)
                    trfd.Selected = true;
            }
        }

        #endregion

        #region Types

        /// <summary>
        /// The item's data type as read into ClientInstance.Properties; null when it was not read or
        /// is neither primitive nor listed in GetSupportedTypes.
        /// </summary>
        public Type GetSystemType(ItemIdentifier nodeId)
        {
            if (!ClientInstance.Properties.TryGetValue(nodeId.ItemName, out var properties))
                return null;
            var type = properties.FirstOrDefault(p => Property.DATATYPE.Equals(p.ID))?.Value as Type;
            return type != null && (type.IsPrimitive || GetSupportedTypes().Contains(type)) ? type : null;
        }

        public Type[] GetSupportedTypes()
        {
            return new Type[] { typeof(System.DateTime), typeof(string) };
        }

        #endregion

        #region IEditorAdapter

        public bool HasEditor()
        {
            return true;
        }

        public IDisposable GetEditor(VisualInstance instance)
        {
            HostItem = instance.ItemInstance;
            return instance.ProjectInstance.GetService<IOpcDaProtocolUiService>().GetEditor(this);
        }

        public void ShowSettings()
        {
            HostItem.ProjectInstance.GetService<IOpcDaProtocolUiService>().SelectServer(this);
        }

        public VisualType GetVisualType()
        {
            return CommonItems.CommonEditor;
        }

        public IEnumerable<HostPanel> GetPanels()
        {
            return null;
        }

        #endregion
    }
}

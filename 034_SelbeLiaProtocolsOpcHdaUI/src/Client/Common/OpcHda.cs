#region using
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using OpcHdaPipe;
using SelbeLia.Protocols.OpcHda.Client.DT.Settings;
using SelbeLia.Scheme.Common;
#endregion

namespace SelbeLia.Protocols.OpcHda.Client.Common
{
    /// <summary>
    /// Протокол OPC HDA: адрес сервера, обзор его пространства через OpcHdaPipe и вставка
    /// выбранных элементов в проект под HostItem (группы для веток, каналы для элементов).
    /// </summary>
    public class OpcHda : IEditorAdapter
    {
        #region Properties

        public ItemInstance HostItem { get; set; }

        /// <summary>
        /// Адрес OPC HDA сервера (opchda://host/ProgId): настройка EndPoint протокола (хранится в объекте проекта).
        /// </summary>
        public string EndPoint
        {
            get { return EndPointSetting?.GetPropertyValue<string>(SchemeProperties.InitialValue) ?? string.Empty; }
            set { EndPointSetting?.SetProperty(SchemeProperties.InitialValue, value); }
        }

        private ItemInstance EndPointSetting => HostItem?.FindChildByRefName("Settings")?.FindChildByRefName("EndPoint");

        /// <summary>
        /// Сервис обзора OPC HDA (056), вызывается в процессе.
        /// </summary>
        public IOpcHdaService HdaService { get; set; } = new OpcHdaService();

        #endregion

        #region Browse

        /// <summary>
        /// Подключается к серверу EndPoint и возвращает его дерево.
        /// </summary>
        public IEnumerable<ITreeViewElement> GetServerSpace()
        {
            HdaService.Connect(EndPoint);
            return HdaService.GetServiceSpace().Cast<ITreeViewElement>().ToList();
        }

        #endregion

        #region Project

        public void InsertIntoProject(CheckedTreeDataCollection dataCollection)
        {
            using (var action = HostItem.ActionManager.CreateTransaction("Вставка элемента"))
            {
                foreach (CheckedTreeData item in dataCollection.Where(c => c.Selected).ToList())
                {
                    InsertIntoProjectRec(item, HostItem);
                }
                action.Commit();
            }
        }

        private ItemInstance InsertIntoProjectRec(CheckedTreeData checkedTreeData, ItemInstance itemInst)
        {
            if (checkedTreeData == null)
                return itemInst;
            var parentNode = InsertIntoProjectRec(checkedTreeData.Parent, itemInst);
            var data = (ItemTreeNodeHdaBrowseElementWcf)checkedTreeData.Data;
            var findNode = parentNode.FindChildByDisplayName(data.Name);
            if (findNode != null)
                return findNode;
            if (checkedTreeData.AllChilds.Count != 0)
                return parentNode.ManagementService.InsertChild(CommonItems.GroupItem, data.Name, (ILongOperation)null);
            var node = parentNode.ManagementService.InsertChild(SelbeLiaTypes.Channel, data.Name, (ILongOperation)null);
            node.FindChildByRefName("Settings")?.FindChildByRefName("NodeId")?.SetProperty(SchemeProperties.InitialValue, data.ItemName);
            return node;
        }

        /// <summary>
        /// Удаляет из проекта снятые с выбора элементы; опустевшие группы удаляются тоже.
        /// </summary>
        public void DeleteFromProject(CheckedTreeDataCollection dataCollection)
        {
            using (var action = HostItem.ActionManager.CreateTransaction("Удаление элемента"))
            {
                foreach (CheckedTreeData item in dataCollection.ToList())
                {
                    var node = HostItem.FindChildByDisplayName(item.Data.Name);
                    if (node != null)
                        DeleteFromProjectRec(item, node);
                }
                action.Commit();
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
                var node = itemInstance.FindChildByDisplayName(item.Data.Name);
                if (node != null)
                    DeleteFromProjectRec(item, node);
            }
            if (!itemInstance.Childs.Any())
                itemInstance.ManagementService.Delete(false);
        }

        /// <summary>
        /// Отмечает в дереве сервера элементы, которые уже есть в проекте.
        /// </summary>
        public void UpdateServerFromProject(IEnumerable<CheckedTreeData> dataCollection, ItemInstance itemInstance = null)
        {
            itemInstance = itemInstance ?? HostItem;
            foreach (var item in dataCollection)
            {
                var node = itemInstance.FindChildByDisplayName(item.Data.Name);
                if (node == null)
                    continue;
                if (item.AllChilds.Count == 0)
                    item.Selected = true;
                else
                    UpdateServerFromProject(item.AllChilds, node);
            }
        }

        #endregion

        #region IEditorAdapter

        public IDisposable GetEditor(VisualInstance instance)
        {
            HostItem = instance.ItemInstance;
            return instance.ProjectInstance.GetService<IOpcHdaProtocolUiService>().GetEditor(this);
        }

        public IEnumerable<HostPanel> GetPanels()
        {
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

        #endregion
    }
}

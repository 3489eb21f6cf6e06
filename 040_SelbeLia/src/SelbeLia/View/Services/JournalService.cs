/*
 * Gives UI bindings the configuration nodes of a journal item and edits them. Each getter finds
 * nodes by RefName. TableColumns, LegendColumns, JournalFilters and ObjectUID sit under the item's
 * "Parameters" child, and the Row, SelectedRow and HeaderRow styles sit directly under the item.
 * Nothing is cached, and each get searches the tree again. Link changes under the column nodes
 * raise PropertyChanged so bound lists read again. Editing the InitialValue of a message field
 * sets the type of that field on its parent. The Add and Delete methods change the tree through
 * each node's ManagementService.
 */
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Properties;
using System;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Services.Item;
using DateTime = System.DateTime;
using Resources = SelbeLia.View.Properties.Resources;


namespace SelbeLia.View.Services
{
    using Resources = SelbeLia.View.Properties.Resources;
    /// <summary>
    /// A missing node gives null rather than an exception or an empty array, so bindings and
    /// callers have to expect null.
    /// </summary>
    [ServiceDefinition(typeof(JournalServiceConfig))]
    [DisplayName("Сервис журнала")]

    public class JournalService : ItemService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Always returns null.
        /// </summary>
        public ItemInstance[] Fields
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Path: item, then "Parameters", then "TableColumns". If either step is missing, the
        /// result is null.
        /// </summary>
        public ItemInstance TableColumnsNode
        {
            get
            {
                ItemInstance instance = ItemInstance.FindChildByRefName("Parameters");
                if (instance != null)
                {
                    return instance.FindChildByRefName("TableColumns");
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a new array on each get, holding the children in their order at that moment. The
        /// result is null, not empty, when the node is missing.
        /// </summary>
        public ItemInstance[] TableColumns
        {
            get
            {
                ItemInstance backup = TableColumnsNode;
                if (backup != null)
                {
                    return backup.OrderedChilds.Cast<ItemInstance>().ToArray();
                }
                return null;
            }
        }

        public ItemInstance LegendColumnsNode
        {
            get
            {
                ItemInstance instance = ItemInstance.FindChildByRefName("Parameters");
                if (instance != null)
                {
                    return instance.FindChildByRefName("LegendColumns");
                }
                return null;
            }
        }

        /// <summary>
        /// Same as TableColumns, read from the LegendColumns node.
        /// </summary>
        public ItemInstance[] LegendColumns
        {
            get
            {
                ItemInstance backup = LegendColumnsNode;
                if (backup != null)
                {
                    return backup.OrderedChilds.Cast<ItemInstance>().ToArray();
                }
                return null;
            }
        }



        /// <summary>
        /// The style nodes are looked up directly under the item, not under "Parameters".
        /// </summary>
        public ItemInstance RowStyle
        {
            get
            {
                return ItemInstance.FindChildByRefName("Row");
            }
        }

        public ItemInstance SelectedRowStyle
        {
            get
            {
                return ItemInstance.FindChildByRefName("SelectedRow");
            }
        }

        public ItemInstance HeaderRowStyle
        {
            get
            {
                return ItemInstance.FindChildByRefName("HeaderRow");
            }
        }

        /// <summary>
        /// Takes first the item that the ObjectUID parameter references by a Reference link. If
        /// there is no Parameters node, no ObjectUID or no link, it falls back to the parent of the
        /// nearest Resources ancestor. With neither, the result is null.
        /// </summary>
        public ItemInstance ObjectInstance
        {

            get
            {
                ItemInstance instance = ItemInstance.FindChildByRefName("Parameters");
                if(instance != null)
                {
                    // Searches Childs by RefName here instead of calling FindChildByRefName.
                    ItemInstance objectUid = instance.Childs.FirstOrDefault(c => c.RefName == "ObjectUID");
                    if(objectUid != null)
                    {
                        ItemInstance resourcesRef = objectUid.FollowLink(CommonLinks.Reference).FirstOrDefault();
                        if (resourcesRef != null)
                        {
                            return resourcesRef;
                        }
                    }
                }
                ItemInstance resourceFolders = ItemInstance.FindParent(SelbeLiaTypes.Resources, false);
                if (resourceFolders != null)
                {
                    return resourceFolders.Parent;
                }
                return null;
            }
        }

        /// <summary>
        /// Children of the JournalFilters node, in order, or null when that node is missing.
        /// </summary>
        public ItemInstance[] Filters
        {
            get
            {
                ItemInstance backup = FiltersNode;
                if (backup != null)
                {
                    return backup.OrderedChilds.Cast<ItemInstance>().ToArray();
                }
                return null;
            }
        }

        public ItemInstance FiltersNode
        {
            get
            {
                ItemInstance instance = ItemInstance.FindChildByRefName("Parameters");
                if (instance != null)
                {
                    return instance.FindChildByRefName("JournalFilters");
                }
                return null;
            }
        }


        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Only child changes are subscribed, so changes on the item's own properties raise
            // nothing here.
            ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
            ItemInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;

        }

        /// <summary>
        /// The other end of the link tells which list changed. Adding a column under TableColumns
        /// raises "TableColumns". Links under any other node, JournalFilters included, raise
        /// nothing.
        /// </summary>
        private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.OtherItem != null)
            {
                if (e.OtherItem.RefName == "TableColumns")
                    NotifyPropertyChanged("TableColumns");
                if (e.OtherItem.RefName == "LegendColumns")
                    NotifyPropertyChanged("LegendColumns");
            }
        }


        private void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Only items whose RefName equals JournalProperties.MessageField are handled.
            if (e.Item.RefName == JournalProperties.MessageField)
            {
                if (!e.IsRecordedActionInScope(e.Item))
                {
                    // Null or empty InitialValue values are ignored. Other values are cast to
                    // string below.
                    if ((e.PropertyType == SchemeProperties.InitialValue) && (e.NewValue != null) && (e.NewValue.ToString() != ""))
                    {
                        ItemInstance propinstance = null;
                        // The entered text is first turned back into its non-localized form in the
                        // context of the journal item. A null result stops the update.
                        string val = FieldValueService.UnlocalizeAlarmField(ItemInstance, (string)e.NewValue);
                        if (val != null)
                        {
                            // When a type can be resolved for the value, it is written to the
                            // MessageFieldType of the field's parent. RefreshProperties is then
                            // called so the parent's property view shows the new type.
                            string tp = FieldValueService.GetFieldSTType(e.Item, val, out propinstance);
                            if (tp != null)
                            {
                                e.Item.Parent.SetProperty(JournalProperties.MessageFieldType, tp);
                                e.Item.Parent.Properties.RefreshProperties();
                            }
                        }
                    }
                }
            }
        }

        private void ItemInstance_ChildItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {

        }

        /// <summary>
        /// Requires the JournalFilters node. If FiltersNode is null, the call fails on the null
        /// reference.
        /// </summary>
        public void AddFilter()
        {
            ItemInstance newfilter =
                FiltersNode.ManagementService.InsertChild(SchemeTypes.ArrayField);
            newfilter.DisplayName = AlvaVio.Framework.Core.Properties.Resources.Фильтр;
        }

        public void AddCondition(ItemInstance filter, string conditionType)
        {
            // Requires the filter to have a "Conditions" child. The condition type is set only
            // when a non-empty conditionType is passed, so otherwise the new item keeps its
            // default.
            ItemInstance newcondition =
                filter.FindChildByRefName("Conditions").ManagementService.InsertChild(SchemeTypes.ArrayField);
            newcondition.DisplayName = Resources.Условие;
            if(!string.IsNullOrEmpty(conditionType))
                newcondition.SetProperty(JournalProperties.ConditionType, conditionType);
        }

        public void AddLegendColumn()
        {
            // Requires the LegendColumns node. The new column is named from the resource string.
            ItemInstance newfilter =
                LegendColumnsNode.ManagementService.InsertChild(SchemeTypes.ArrayField);
            newfilter.DisplayName = Resources.Столбец;
        }

        public void AddTableColumn()
        {
            // Requires the TableColumns node. No PropertyChanged is raised here, so the list
            // refresh comes from the link-change handler.
            ItemInstance newfilter =
                TableColumnsNode.ManagementService.InsertChild(SchemeTypes.ArrayField);
            newfilter.DisplayName = Resources.Столбец;
        }

        public void DeleteTableColumn(ItemInstance inst)
        {
            // Null is ignored. Any instance passed is deleted, whether or not it belongs to
            // TableColumns.
            if (inst != null)
            {
                inst.ManagementService.Delete();
            }
        }

        public void DeleteFilter(ItemInstance inst)
        {
            // Null is ignored. Any instance passed is deleted.
            if (inst != null)
            {
                inst.ManagementService.Delete();

            }
        }

        public void DeleteCondition(ItemInstance inst)
        {
            // Null is ignored. Any instance passed is deleted.
            if (inst != null)
            {
                inst.ManagementService.Delete();
            }
        }

        public void DeleteLegendColumn(ItemInstance inst)
        {
            // Null is ignored. Any instance passed is deleted.
            if (inst != null)
            {
                inst.ManagementService.Delete();
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Makes bindings read both column lists again, whether or not a link change happened.
        /// </summary>
        public void RefreshColumns()
        {
            NotifyPropertyChanged("TableColumns");
            NotifyPropertyChanged("LegendColumns");
        }


        public void Dispose()
        {
        }
    }
}

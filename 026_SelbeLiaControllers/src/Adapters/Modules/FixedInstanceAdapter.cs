/*
 * Adapts a fixed module configuration to a project item tree held in HostItem, which must be set
 * before any other member is used. CreateItemConfig counts the Channel children under the AI, AO,
 * DI, CI and DO groups and stores those counts on ThisType. It then calls the base, and appends
 * per-channel pin entries and the module system parameters. UpdateItemInProject works the other
 * way. It reads the counts back from ThisType and turns each group into a ChannelTemplate with
 * that channel count. Each template's Input or Output attribute is linked to a LREAL, BOOL or DINT
 * parameter type.
 */
using System;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using FB.TreeStruct;
using AlvaVio.Framework.Core.DataModel.Instances;
using ItemInstance = AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Adapters.Modules
{
    /// <summary>
    /// Фиксированная конфигурация модуля \ задачи.
    /// </summary>
    /// <remarks>
    /// Настраивается свойствами Число входов (AI), Число цифровых входов (DI), Число счётных входов (CI), Число выходов (AO), 
    /// Число цифровых выходов (DO).
    /// </remarks>
    public class FixedInstanceAdapter : FixedInstance, IInstanceAdapter
    {
        #region Fields

        /// <summary>
        /// The project item this adapter reads and edits. It stays null until HostItem is assigned,
        /// and every method below dereferences it.
        /// </summary>
        ItemInstance _hostItem;
        #endregion // Fields

        #region Constructors

        public FixedInstanceAdapter(string typeID) 
            : base(typeID)
        {
        }

        #endregion // Constructors

        #region Methods

        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            // The counts are assigned before base.CreateItemConfig runs, so they are in place for
            // that call. For example, an AI group with three Channel children and one other child
            // gives AI = 3.
            ThisType.AI = GetGroupCount("AI");
            ThisType.AO = GetGroupCount("AO");
            ThisType.DI = GetGroupCount("DI");
            ThisType.CI = GetGroupCount("CI");
            ThisType.DO = GetGroupCount("DO");

            ItemConfig result = base.CreateItemConfig(task);
            // The call order fixes the order of the appended pins: AI, AO, DI, CI, DO. Input
            // groups (true) take the Input child as a Pin, and output groups take the Output child
            // as a Pout.
            AddGroupItems(result, "AI", true);
            AddGroupItems(result, "AO", false);
            AddGroupItems(result, "DI", true);
            AddGroupItems(result, "CI", true);
            AddGroupItems(result, "DO", false);
            // System parameters are added only after every group's channel pins.
            AdapterUtils.AddModuleSystemParams(this._hostItem, result, false);
            return result;
        }

        public override bool CounterIndex(int index)
        {
            // Counter channels occupy the lowest indexes. With CI = 2, indexes 0 and 1 return true
            // and index 2 onward returns false.
            return index < ThisType.CI;
        }

        private int GetGroupCount(string groupName)
        {
            // A missing group counts as zero. Only direct children typed Channel are counted, so
            // other children and deeper items add nothing.
            ItemInstance groupItem = _hostItem.FindChildByRefName(groupName);
            if (groupItem == null)
            {
                return 0;
            }

            int result = 0;
            foreach (ItemInstance item in groupItem.Childs)
            {
                if (item.ItemType.Is(SelbeLiaTypes.Channel))
                {
                    result++;
                }
            }
            return result;
        }

        void AddGroupItems(ItemConfig config, string groupName, bool inputModule)
        {
            ItemInstance groupItem = _hostItem.FindChildByRefName(groupName);
            if (groupItem == null)
            {
                return;
            }
            // Pins follow OrderedChilds. The same Channel filter as GetGroupCount is used, so a
            // group yields as many main pins as it was counted to have.
            foreach (ItemInstance item in groupItem.OrderedChilds)
            {
                if (item.ItemType.Is(SelbeLiaTypes.Channel))
                {
                    if (inputModule)
                    {
                        ControllerConfigurationService.AddModuleChannelConfig(config, item.FindChildByRefName("Input"), item, PinType.Pin, 0, true);
                    }
                    else
                    {
                        ControllerConfigurationService.AddModuleChannelConfig(config, item.FindChildByRefName("Output"), item, PinType.Pout, 0, true);
                    }

                    // Each CI channel gets a second, Pout entry from its Reset child, right after
                    // its Input pin, with the last flag false. Two CI channels therefore add four
                    // entries.
                    if (groupName == "CI")
                    {
                        ControllerConfigurationService.AddModuleChannelConfig(config, item.FindChildByRefName("Reset"), item, PinType.Pout, 0, false);
                    }
                }
            }
        }
        #endregion // Methods

        #region IInstanceAdapter Members

        /// <summary>
        /// Must be assigned before CreateItemConfig or UpdateItemInProject is called.
        /// </summary>
        public ItemInstance HostItem
        {
            get { return _hostItem; }
            set { _hostItem = value; }
        }

        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
            // The root UserTypes folder is used only if it holds SYSTEM_LREAL_PARAM. Otherwise the
            // library path is tried. Whichever folder is chosen must exist, since the three
            // lookups below dereference it.
            var userTypes = _hostItem.ProjectInstance.RootItem.FindChildByRefName("UserTypes");
            if ((userTypes == null) || (userTypes.FindChildByRefName("SYSTEM_LREAL_PARAM") == null))
            {
                userTypes = _hostItem.ProjectInstance.RootItem.FindChildByRefName("LibraryRoot/MainLibrary/UserTypes");
            }
            var lrealType = userTypes.FindChildByRefName("SYSTEM_LREAL_PARAM");
            var boolType = userTypes.FindChildByRefName("SYSTEM_BOOL_PARAM");
            var dintType = userTypes.FindChildByRefName("SYSTEM_DINT_PARAM");

            // Input groups run first, then output groups. For outputs the template gets Output
            // access and its Output attribute is linked instead of Input.
            UpdateGroupItems("AI", ThisType.AI, false, lrealType);
            UpdateGroupItems("DI", ThisType.DI, false, boolType);
            UpdateGroupItems("CI", ThisType.CI, false, dintType);

            UpdateGroupItems("AO", ThisType.AO, true, lrealType);
            UpdateGroupItems("DO", ThisType.DO, true, boolType);
        }

        void UpdateGroupItems(string groupName, int count, bool output, ItemInstance typeName)
        {
            var groupItem = _hostItem.FindChildByRefName(groupName);
            if (groupItem != null)
            {
                // An existing group of any other type is deleted so it can be rebuilt as a
                // ChannelTemplate. An existing template is kept even when count is 0, and just
                // gets ChannelCounts 0.
                if (!groupItem.ItemType.Is(SelbeLiaTypes.ChannelTemplate))
                {
                    groupItem.ManagementService.Delete(false);
                    groupItem = null;
                }
            }
            if (groupItem == null)
            {
                // With no usable group and a zero count, nothing is created, so a deleted
                // non-template group is not replaced.
                if (count == 0)
                {
                    return;
                }
                var faultParent = _hostItem.FindChildByRefName("Fault");
                // New templates are inserted under the host relative to its Fault child, with
                // groupName used for both names.
                groupItem = _hostItem.ManagementService.InsertChild(SelbeLiaTypes.ChannelTemplate, faultParent, groupName, groupName);
            }
            groupItem.SetProperty(SelbeLiaProperties.ChannelCounts, count);
            // The name template is set only for StartNumber 1. Otherwise the template keeps
            // whatever name template it already has.
            if (ThisType.StartNumber == 1)
            {
                groupItem.SetProperty(SelbeLiaProperties.ChannelNameTemplate, "{Number1}");
            }
            if (output)
            {
                groupItem.SetProperty(SchemeProperties.AccessType, AccessTypes.Output);
            }
            // The template must already contain the Input or Output child, because the next line
            // dereferences it.
            var ioItem = output ? groupItem.FindChildByRefName("Output") : groupItem.FindChildByRefName("Input");
            ioItem.GetService<LinksManagementService>().SetLink(SchemeLinks.LinkHasType, typeName);

            // The Reset attribute is inserted for CI only when the template does not have one yet.
            if (groupName == "CI")
            {
                var resetItem = groupItem.FindChildByRefName("Reset");
                if (resetItem == null)
                {
                    resetItem = groupItem.ManagementService.InsertChild(SchemeTypes.Attribute, "Сброс", "Reset");
                }
                // Read access and the BOOL value type are applied on every run, whether Reset was
                // just inserted or already existed.
                resetItem.SetProperty(SchemeProperties.RWAccessType, RWAccessTypes.Read);
                resetItem.GetService<ValueTypeService>().ValueTypeString = "BOOL";
            }
        }
        #endregion // IInstanceAdapter Members
    }
}

/*
 * Adapts a numbered simple module whose channels are ungrouped Channel children of HostItem.
 * CreateItemConfig derives the pin direction and value type from the first such channel and the
 * pin count from how many there are. It stores these on ThisType, lets the base build a
 * SimpleModuleConfig, and then adds a pin entry for every Input and Output attribute plus the
 * system parameters. UpdateItemInProject goes the other way: it deletes or inserts channels until
 * their number matches PinCount, linking each new one to a BOOL or DINT parameter type.
 */
using System;
using System.Linq;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using FB.TreeStruct;
using AlvaVio.Framework.Core.DataModel.Instances;
using ItemInstance = AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Adapters.Modules
{
	public class NumberedSimpleModuleInstanceAdapter : NumberedSimpleModuleInstance, IInstanceAdapter
    {
        #region Fields

        ItemInstance _hostItem;
        #endregion // Fields

        #region Constructors

        public NumberedSimpleModuleInstanceAdapter(string typeID)
            : base(typeID)
        {
        }

        #endregion // Constructors

        #region Methods
        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            // First() requires at least one ungrouped Channel. That single channel decides
            // direction and value type for the whole module.
            ItemInstance item = HostItem.GetUngrouppedChildElements(SelbeLiaTypes.Channel, false).First();
            var accessType = item.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            var ioItem = accessType == AccessTypes.Output ? item.FindChildByRefName("Output") : item.FindChildByRefName("Input");
            ThisType.PinType = accessType == AccessTypes.Output ? PinType.Pout : PinType.Pin;
            // The channel count is truncated to ushort.
            ThisType.PinCount = (ushort) _hostItem.GetUngrouppedChildElements(SelbeLiaTypes.Channel, false).Count();
            ThisType.PinValueType = ioItem.GetService<ValueTypeService>().NetValueType.FullName;

            SimpleModuleConfig result = (SimpleModuleConfig)base.CreateItemConfig(task);
            foreach (ItemInstance chItem in HostItem.GetUngrouppedChildElements(SelbeLiaTypes.Channel, false))
            {
                ItemInstance inpItem = chItem.FindChildByRefName("Input");
                if (inpItem != null)
                {
                    ControllerConfigurationService.AddModuleChannelConfig(result, inpItem, chItem, 
                        PinType.Pin, 0, true);
                }
                ItemInstance outpItem = chItem.FindChildByRefName("Output");
                if (outpItem != null)
                {
                    // The output pin's last flag is true only when the channel has no Input. A
                    // channel with both attributes gets true on its input pin and false on its
                    // output pin.
                    ControllerConfigurationService.AddModuleChannelConfig(result, outpItem, chItem, 
                        PinType.Pout, 0, inpItem == null);
                }
            }
            AdapterUtils.AddModuleSystemParams(this._hostItem, result, true);
            return result;
        }
        #endregion // Methods

        #region IInstanceAdapter Members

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
            var userTypes = _hostItem.ProjectInstance.RootItem.FindChildByRefName("UserTypes");
            // Unlike the fixed adapter, the library path is used only when the root UserTypes
            // folder is missing entirely.
            if (userTypes == null)
            {
                userTypes = _hostItem.ProjectInstance.RootItem.FindChildByRefName("LibraryRoot/MainLibrary/UserTypes");
            }

            var pinCount = ThisType.PinCount;
            var outputPins = ThisType.PinType == PinType.Pout;

            ItemInstance typeName;
            // Only the value types "bool" and "int" map to a parameter type. Any other value makes
            // the update throw, naming TypeID and the value type.
            if (ThisType.PinValueType == "bool")
            {
                typeName = userTypes.FindChildByRefName("SYSTEM_BOOL_PARAM");
            }
            else if (ThisType.PinValueType == "int")
            {
                typeName = userTypes.FindChildByRefName("SYSTEM_DINT_PARAM");
            }
            else
            {
                throw new InvalidOperationException(string.Format("Некорректное описание {0} (тип={1})", ThisType.TypeID, ThisType.PinValueType));
            }

            ItemInstance lastParent = _hostItem.FindChildByRefName("Fault");
            // The channel count is recomputed on every pass, and the last channel is removed each
            // time. For example, 5 channels with PinCount 3 means two deletions.
            while (pinCount < HostItem.GetChildElements(SelbeLiaTypes.Channel, true, 1).Count())
            {
                HostItem.GetChildElements(SelbeLiaTypes.Channel, true, 1).Last().ManagementService.Delete(false);
            }
            // Numbering continues from the existing count. With 2 channels and PinCount 4,
            // channels "3" and "4" are inserted relative to Fault.
            for (int i = HostItem.GetChildElements(SelbeLiaTypes.Channel, true, 1).Count(); i < pinCount; i++)
            {
                ItemInstance chItem = _hostItem.ManagementService.InsertChild(SelbeLiaTypes.Channel, lastParent, (i + 1).ToString(), (i + 1).ToString());
                if (outputPins)
                {
                    // Output access is set before the lookup below, so that the Output child can
                    // be fetched and linked.
                    chItem.SetProperty(SchemeProperties.AccessType, AccessTypes.Output);
                }

                ItemInstance ioItem = outputPins ? chItem.FindChildByRefName("Output") : chItem.FindChildByRefName("Input");
                ioItem.GetService<LinksManagementService>().SetLink(SchemeLinks.LinkHasType, typeName);
            }
        }

        
        #endregion // IInstanceAdapter Members
    }
}

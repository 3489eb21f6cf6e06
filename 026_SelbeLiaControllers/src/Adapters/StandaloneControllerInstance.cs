/*
 * Standalone controller built from a type ID that may carry type and model numbers. It reads ports
 * from the current ControllerConfiguration, reports no redundancy protocol and offers a single
 * import action.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT.Emulator;
using FB.TreeStruct;
using AlvaVio.Framework.Core.DataModel.Instances;
using ItemInstance = AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
using SelbeLia.Controllers.Adapters.ImportPLCOpen;
using SelbeLia.Controllers.Services.ConfigurationService;
using ControllerType = Controllers.ControllerTypes.ControllerType;

namespace SelbeLia.Controllers.Adapters
{
    /// <summary>
    /// Автономный контроллер ОВ - логическое устройство для работы через протоколы в дереве.
    /// </summary>
    [HbmProperty]
    public class StandaloneControllerInstance : global::Controllers.ControllerTypes.ControllerInstance, IInstanceAdapter
    {
        public StandaloneControllerInstance(string typeID): base(typeID)
        {
            // typeID is comma separated: "X,5,7" gives TypeID X, Type 5 and Model 7, while "X"
            // alone gives 0 for both; a non-numeric part makes short.Parse throw.
            var s = _typeID.Split(',');
            var controllerType = new ControllerType()
                               { 
                                    TypeID = s[0]
                               };
            Type = controllerType;
            Type.TypeCode = new ItemTypeCode
                            {
                                Type = s.Length >= 2 ? short.Parse(s[1]) : (short) 0,
                                Model = s.Length >= 3 ? short.Parse(s[2]) : (short) 0
                            };
            ContollerTimeFormat = ControllerTimeFormat.UTC;
            SaveParamsID = true;
        }   

        public override bool FindRedundancyProtocol()
        {
            return false;
        }

        /// <summary>
        /// Casts CurrentConfig; FindRawPortsByDriverID needs it to be set.
        /// </summary>
        private ControllerConfiguration ControllerConfiguration => (ControllerConfiguration)CurrentConfig;

        public override List<PortInstance> FindRawPortsByDriverID(ProtocolDrivers protocolDriverID, Type portType)
        {
            return ControllerConfiguration.FindRawPortsByDriverID(protocolDriverID, portType);
        }

        public override uint SystemCode => 0xA4F345BE;

        public override string[] GetCustomActionsList()
        {
            return new[] { "Импортировать..."};
        }

        /// <summary>
        /// Import runs ImportPLCOpenService on HostItem, after which the action still goes to the
        /// base implementation, as any other action does.
        /// </summary>
        public override object DoCustomAction(string action)
        {
            if (action == "Импортировать...")
            {
                var importService = new ImportPLCOpenService(HostItem);
                importService.Import();
            }
            return base.DoCustomAction(action);
        }

        public ItemInstance HostItem { get; set; }
        /// <summary>
        /// Contributes nothing to the configuration; UpdateItemInProject is empty as well.
        /// </summary>
        public void CreateConfig(ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
        }
    }
}

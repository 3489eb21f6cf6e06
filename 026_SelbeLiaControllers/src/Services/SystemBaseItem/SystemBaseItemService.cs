/*
 * Item service that builds an adapter object for its item from the item's stored type name and
 * subtype, and offers the adapter's custom actions as commands. CreateAdapter resolves the type by
 * name and builds it in one of three ways. AdapterCommands turns each action into a command that
 * carries the adapter as its parameter, and ExecuteCommand sends the action back to that adapter
 * after removing the prefix. For IO modules, the first child property request creates and attaches
 * one adapter, which is kept until Dispose detaches it. Otherwise AdapterInstance builds a new
 * adapter on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using FB.TreeStruct;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Adapters;
using System.Collections;
using AlvaVio.Library;
using SelbeLia.Controllers;

namespace SelbeLia.Controllers.Services.SystemBaseItem
{
    using FB = global::FB;

    [DisplayName("Сервис системного элемента")]
    [ServiceDefinition(typeof(SystemBaseItemServiceConfig))]
    public class SystemBaseItemService : ItemService, IDisposable
    {
        /// <summary>
        /// Holds the adapter attached to an IO module's item; while it is null, AdapterInstance
        /// builds a new adapter on each read.
        /// </summary>
        private IAttachedInstanceAdapter _attachedAdapter = null;

        /// <summary>
        /// Marks command names built from adapter custom actions; for example, the action "Reset"
        /// becomes the command "AdapterCommand_Reset".
        /// </summary>
        const string AdapterCommandPrefix = "AdapterCommand_";

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            if (ItemInstance.ItemType.Is(SelbeLiaTypes.IOModule))
            {
                ItemInstance.ChildPropertyRequested += ItemInstance_ChildPropertyRequested;
            }
        }

        /// <summary>
        /// The handler unsubscribes itself first, so it runs once. If Attach fails,
        /// _attachedAdapter stays null and the service keeps creating adapters on demand.
        /// </summary>
        private void ItemInstance_ChildPropertyRequested(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance sender, PropertyRequestedEventArgs e)
        {
            //Ждем появления свойств у конечного элемента, после чего создаем сразу адаптер (до создания элемента)
            ItemInstance.ChildPropertyRequested -= ItemInstance_ChildPropertyRequested;
            var adapter = CreateAdapter() as IAttachedInstanceAdapter;
            if (adapter != null && adapter.Attach(ItemInstance))
            {
                _attachedAdapter = adapter;
            }
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            if (command.StartsWith(AdapterCommandPrefix))
            {
                // The target adapter is taken from commandParameter, as set by AdapterCommands,
                // and not from AdapterInstance. A parameter of none of the three types falls
                // through to the base service.
                var adapterCommand = command.Substring(AdapterCommandPrefix.Length);
                var adapter = commandParameter;
                if (adapter is FB.TreeStruct.ItemInstance)
                    return ((FB.TreeStruct.ItemInstance)adapter).DoCustomAction(adapterCommand);
                else if (adapter is SystemItemAdapterBase)
                    return ((SystemItemAdapterBase)adapter).DoCustomAction(adapterCommand);
                else if (adapter is global::Controllers.Ports.ProtocolInstance)
                    return ((global::Controllers.Ports.ProtocolInstance)adapter).DoCustomAction(adapterCommand);
            }
            return base.ExecuteCommand(command, commandParameter);
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Any prefixed name is reported as executable without checking that the adapter
            // actually lists that action.
            if (command.StartsWith(AdapterCommandPrefix))
                return true;
            return base.CanExecuteCommand(command, commandParameter);
        }

        protected override List<Command> CombineTypeCommands()
        {
            // Adapter actions are appended after the base type commands. Reading AdapterCommands
            // may construct a fresh adapter.
            var result = base.CombineTypeCommands();
            var adapterCommands = AdapterCommands.ToList();
            if (adapterCommands.Count > 0)
                result.AddRange(adapterCommands);
            return result;
        }

        protected IEnumerable<Command> AdapterCommands
        {
            get
            {
                var adapter = AdapterInstance;
                string[] customActionsList = null;
                // Only these three adapter kinds expose custom actions. Any other adapter, or a
                // null one, yields an empty command list.
                if (adapter is FB.TreeStruct.ItemInstance)
                {
                    customActionsList = ((FB.TreeStruct.ItemInstance)adapter).GetCustomActionsList();
                }
                else if (adapter is SystemItemAdapterBase)
                {
                    customActionsList = ((SystemItemAdapterBase)adapter).GetCustomActionsList();
                }
                else if (adapter is global::Controllers.Ports.ProtocolInstance)
                {
                    customActionsList = ((global::Controllers.Ports.ProtocolInstance)adapter).GetCustomActionsList();
                }

                if (customActionsList != null)
                    return customActionsList.Select(
                        s => new Command()
                        {
                            CommandName = AdapterCommandPrefix + s,
                            DisplayName = s,
                            CommandParameter = adapter
                        });
                return new Command[0];
            }
        }

        public object AdapterInstance
        {
            get
            {
                // SetLegacyProperties runs on every read, including for the attached adapter.
                // ClassProtocol adapters are the only ones skipped.
                var result = _attachedAdapter ?? CreateAdapter();
                if (result != null)
                {
                    if (!(result is Controllers.Adapters.Protocols.ClassProtocol))
                    {
                        Controllers.Services.ConfigurationService.ControllerConfigurationService.SetLegacyProperties(ItemInstance, result);
                    }
                }
                return result;
            }
        }

        private object CreateAdapter()
        {
            var instanceTypeName = ItemInstance.GetPropertyValue<string>(AlvaVio.Framework.Core.Common.CommonProperties.InstanceTypeName);
            var subTypeName = ItemInstance.GetPropertyValue<string>(AlvaVio.Framework.Core.Common.CommonProperties.SubTypeName);

            // Both properties must be non-empty. For example, an item with no subtype gets no
            // adapter and therefore no adapter commands.
            if (string.IsNullOrEmpty(instanceTypeName) || string.IsNullOrEmpty(subTypeName))
                return null;

            try
            {
                // Type.GetType finds a name that has no assembly qualifier only in the calling
                // assembly or mscorlib. Unresolved names give null.
                var type = System.Type.GetType(instanceTypeName);
                if (type == null)
                    return null;

                object obj = null;
                if (typeof(FB.TreeStruct.ItemInstance).IsAssignableFrom(type))
                {
                    // Tree-struct instances receive the subtype name as their constructor
                    // argument, then build their own standalone type.
                    obj = Activator.CreateInstance(type, subTypeName);
                    (obj as FB.TreeStruct.ItemInstance).CreateStandaloneType();
                }
                else if (typeof(global::Controllers.Ports.ProtocolInstance).IsAssignableFrom(type))
                {
                    // For protocol instances, the subtype becomes the protocol type ID. If the
                    // driver id is zero or below, the instance is left with no protocol or
                    // collection.
                    var driverId = ItemInstance.GetPropertyValue<int>(SelbeLiaProperties.DriverId);
                    obj = Activator.CreateInstance(type);
                    if (driverId > 0)
                    {
                        var protocol = new global::Controllers.Ports.Protocol()
                        {
                            TypeID = subTypeName,
                            DriverID = driverId
                        };
                        (obj as global::Controllers.Ports.ProtocolInstance).ProtocolsCollection = new global::Controllers.Ports.ProtocolsCollection()
                        {
                            Protocols = new[] { protocol }
                        };

                        (obj as global::Controllers.Ports.ProtocolInstance).Protocol = protocol;
                    }
                }
                else
                    obj = Activator.CreateInstance(type);

                // Any adapter that implements IInstanceAdapter gets this service's item as its
                // host.
                if (obj is IInstanceAdapter)
                    (obj as IInstanceAdapter).HostItem = ItemInstance;

                return obj;
            }
            catch (Exception e)
            {
                // Failures during construction are traced together with the item, subtype and type
                // name. They return null instead of propagating.
                TimedTrace.WriteException(false, e, ItemInstance, subTypeName, instanceTypeName);
            }
            return null;
        }

        #region Реализация Dispose
        public void Dispose()
        {
            //Отключение адаптера
            if (_attachedAdapter != null)
            {
                // Clearing the field makes a second Dispose do nothing. After Dispose,
                // AdapterInstance falls back to creating adapters on demand.
                _attachedAdapter.Detach();
                _attachedAdapter = null;
            }
        }
        #endregion
    }
}

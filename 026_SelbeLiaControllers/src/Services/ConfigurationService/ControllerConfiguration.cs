/*
 * Builds one controller's configuration by mapping project items to POU task configs, resolving
 * global pins and filling subscription and item definitions. Task configs are registered through
 * AddPouTask and looked up by task item or by index. Declaring objects are tied to their task
 * through AddItemToTaskConfig. GetItemDef first asks GetItemDefForItem. If that finds nothing, it
 * falls back to the item's own task and registers pins for items that belong to other controllers.
 * Pin lookups narrow item ids to int direct pins with pin index 0. Dispose drops the project and
 * disposes the inherited Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Controllers.Configuration;
using Controllers.Ports;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Adapters.Archives;
using SelbeLia.Controllers.Adapters.Protocols;
using SelbeLia.Controllers.Services.ConfigurationService.ProjInfo;
using SelbeLia.Controllers.Services.ConfigurationService.VMInfo;
using SelbeLia.Hlp;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using SelbeLiaLib;
using TranslatorST;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
    public class ControllerConfiguration : ControllerConfig, IDisposable, IConfigCreatorCallback
    {
        /// <summary>
        /// Returned unchanged by AdditionalFolderHMI when EthAddress is zero.
        /// </summary>
        private const string AdditionalFolderHMIBase = "htdocs";

        public bool FullScreen;

        public string BrowserTitle;

        [XmlIgnore]
        public ProjectInstance ProjectInstance;

        [XmlIgnore]
        public ErrorCollection Errors;

        [XmlIgnore]
        public ItemInstance ControllerInstance;

        [XmlIgnore]
        public List<ProtocolInstance> SystemProtocols = new List<ProtocolInstance>();

        /// <summary>
        /// Keyed by task item. AddPouTask uses Dictionary.Add, so registering the same task item
        /// twice throws ArgumentException.
        /// </summary>
        [XmlIgnore]
        public Dictionary<ItemInstance, POUTaskConfig> POUTaskConfigs = new Dictionary<ItemInstance, POUTaskConfig>();

        /// <summary>
        /// Maps a declaring type, object or parameter owner to the task that serves it.
        /// GetItemDefForItem reads it before trying any other route.
        /// </summary>
        [XmlIgnore]
        private readonly Dictionary<ItemInstance, POUTaskConfig> _itemToTaskConfig = new Dictionary<ItemInstance, POUTaskConfig>();

        /// <summary>
        /// Kept outside POUTaskConfigs, so only GetPouTask(ItemInstance) finds it, by reference
        /// equality on TaskItem. Index lookups and AddPouTask's automatic numbering never see it.
        /// </summary>
        [XmlIgnore]
        public POUTaskConfig LibraryTaskConfig;

        /// <summary>
        /// True when that single bit of the used-features mask is set.
        /// </summary>
        public bool HasReports => ((int)FeaturesManager.UsedFeatures & 128) != 0;

        public bool HasHistorizingExternalPins;

        /// <summary>
        /// Режим имитации (отладочный узел, имя узла в заголовке браузера).
        /// </summary>
        public bool ImitationMode;

        /// <summary>
        /// Идентификатор узла в проекте и пароль доступа к нему (8 байт).
        /// </summary>
        public int ControllerBinaryID;

        public byte[] ProjectPassword;

        [XmlIgnore]
        public IEthernetSystemProtocol EthernetProtocol;

        [XmlIgnore]
        public VMInformation VMInfo;

        [XmlIgnore]
        public ProjInfo.ProjInfo ProjInfo;

        [XmlIgnore]
        public Dictionary<ItemInstance, POUTaskConfig> RootToTask => _rootToTask;

        private readonly Dictionary<ItemInstance, POUTaskConfig> _rootToTask = new Dictionary<ItemInstance, POUTaskConfig>();

        /// <summary>
        /// Static, so the value is shared by every configuration in the process.
        /// </summary>
        public static bool IncludeHMI = true;

        /// <summary>
        /// Only looks up an existing pin and never creates one. The pin type is chosen by
        /// direction: PT_POUT for output, PT_PIN otherwise.
        /// </summary>
        private GlobalPinDef FindGlobalPin(long itemId, bool output)
        {
            var idSource = new PinIDInItem((int)itemId, 0, output ? PinTypes.PT_POUT : PinTypes.PT_PIN, ItemPinType.Direct);
            return FindPinForMSId(idSource);
        }

        /// <summary>
        /// Falls back only when the base finds nothing, the source names a nonzero item and a
        /// project is loaded. In that case it creates a global pin typed after the value-type
        /// service of the item's attribute value item. It returns null when the item is missing or
        /// has no such service.
        /// </summary>
        public override GlobalPinDef ResolvePin(PinIDInItem idMs, PinIDInItem idSource)
        {
            var defaultResult = base.ResolvePin(idMs, idSource);
            if (defaultResult != null || idSource.ItemID == 0 || ProjectInstance == null)
            {
                return defaultResult;
            }
            var item = ProjectInstance.ItemById(idSource.ItemID);
            if (item != null)
            {
                var attrValueItem = AdapterUtils.GetAttrValueItem(item);
                var valueTypeService = attrValueItem.GetService<ValueTypeService>();
                if (valueTypeService != null)
                {
                    return AddGlobalPin(idSource, valueTypeService.NetValueType, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Search order: a SystemVarRef first tries its own pin, then is replaced by the first
        /// forward Reference target. The requested direction is tried before the opposite one, so
        /// output=true with no POUT still returns a PIN. A read-only channel system attribute
        /// finally falls back to the output pin of the attribute that feeds it.
        /// </summary>
        public GlobalPinDef FindGlobalPin(ItemInstance item, bool output = true)
        {
            if (item == null)
            {
                return null;
            }
            if (item.ItemType.Is(SchemeTypes.SystemVarRef))
            {
                var defaultPinDef = FindGlobalPin(item.Id, output);
                if (defaultPinDef != null)
                {
                    return defaultPinDef;
                }
                // A reference with no targets leaves item null, and the next check returns null.
                item = item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
            }
            if (item == null)
            {
                return null;
            }
            var result = FindGlobalPin(item.Id, output);
            if (result == null)
            {
                result = FindGlobalPin(item.Id, !output);
            }
            if (result == null 
                && 
                item.GetPropertyValue<RWAccessTypes>(CommonProperties.RWAccessType) == RWAccessTypes.Read 
                && 
                SelbeLiaUtils.IsChannelSystemAttr(item))
            {
                result = GetConnectedPout(item);
            }
            return result;
        }

        /// <summary>
        /// Returns null when BaseCachedFormService reports no source attribute or the source has no
        /// output pin.
        /// </summary>
        private GlobalPinDef GetConnectedPout(ItemInstance item)
        {
            GlobalPinDef pout = null;
            var inputAttrSource = BaseCachedFormService.GetSystemAttrSource(item);
            if (inputAttrSource != null)
            {
                pout = FindGlobalPin(inputAttrSource.Id, true);
            }
            return pout;
        }

        /// <summary>
        /// The cast throws InvalidCastException if Instance does not implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            ProjectInstance = null;
            // ReSharper disable once UseNullPropagationWhenPossible
            if (Instance != null)
            {
                ((IDisposable)Instance).Dispose();
            }
        }

        /// <summary>
        /// Routes are tried in order: struct fields, reference items (rejected), members of a
        /// declared type or object, system requests, object attributes, then library objects. Null
        /// means no route matched, and GetItemDef then uses its fallback.
        /// </summary>
        public SubscribeItemDef GetItemDefForItem(ItemInstance item, string pathInItem = null)
        {
            POUTaskConfig pouTaskConfig;
            if (item.ItemType.Is(SchemeTypes.StructField))
            {
                // The recursion drops pathInItem and appends it afterwards. For field B inside
                // field A with pathInItem "x", the inner call yields "A", then this level makes
                // "A.B", then "A.B.x".
                var taskDef = GetItemDefForItem(item.UngroupedParent);
                if (taskDef == null)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(taskDef.PathInItem))
                {
                    taskDef.PathInItem = item.DisplayName.ToST();
                }
                else
                {
                    taskDef.PathInItem += "." + item.DisplayName.ToST();
                }
                if (!string.IsNullOrEmpty(pathInItem))
                {
                    taskDef.PathInItem += "." + pathInItem;
                }
                return taskDef;
            }
            pouTaskConfig = null;
            if (RefHelper.IsRefItem(item))
            {
                // References must be resolved before this call. Reaching here with one is treated
                // as a usage error.
                throw new InvalidOperationException($"Запрос описания по ссылке {item}");
            }
            var userDeclareItem = CompileHelper.FindParentTypeOrObjectDeclaration(item);
            if (userDeclareItem != null)
            {
                if (_itemToTaskConfig.TryGetValue(userDeclareItem, out pouTaskConfig))
                {
                    return pouTaskConfig.GetItemDef(item, pathInItem, userDeclareItem);
                }
            }
            var controller = item.UngroupedParent;
            if (controller.ItemType.Is(SelbeLiaTypes.SystemRequest))
            {
                // Children of a system request get task 0, item id 0 and the path
                // "controllerId.RefName", read-only.
                return new SubscribeItemDef(0, 0, $"{controller.Id}.{item.RefName}", ItemTaskType.Read);
            }
            if (item.ItemType.Is(SchemeTypes.Attribute))
            {
                // Returning null sends protocol channel attributes to GetItemDef's fallback, which
                // picks the protocol's task or task 0.
                if (item.FindParent(SelbeLiaTypes.Protocol, false) != null && SelbeLiaUtils.IsChannelSystemAttr(item))
                {
                    return null;
                }
                // Owner search order: Object, then ObjectOrTagBase, then IOModule. Controller
                // parameters with none of these use the enclosing Controller.
                var itemObject = item.FindParent(SelbeLiaTypes.Object, false);
                if (itemObject == null)
                {
                    itemObject = item.FindParent(SelbeLiaTypes.ObjectOrTagBase, false);
                }
                if (itemObject == null)
                {
                    itemObject = item.FindParent(SelbeLiaTypes.IOModule, false);
                }
                if (itemObject == null && controller.ItemType.Is(SelbeLiaTypes.ControllerParameters))
                {
                    itemObject = controller.FindParent(SelbeLiaTypes.Controller, false);
                }
                if (itemObject != null &&
                    _itemToTaskConfig.TryGetValue(itemObject, out pouTaskConfig))
                {
                    return pouTaskConfig.GetItemDef(item, pathInItem, null, itemObject);
                }
            }
            var parentLibItem = item.FindParent(SelbeLiaTypes.Object, false);
            if (parentLibItem?.FindParent(CommonItems.ExternalOrProjectLibrary, false) != null)
            {
                var paramPath = CompilePOUHlp.GetParamPathFromObjectType(item, parentLibItem);
                // Task index -1 marks a library parameter. GetPouTask(-1) returns null, so
                // GetItemDef copies the def without a task.
                return new SubscribeItemDef(0, -1, ItemInstance.CombineFullName(paramPath, pathInItem), default(ItemTaskType));
            }
            return null;
        }

        /// <summary>
        /// Without an explicit index, the new index is one past the largest existing one, or 0 when
        /// there are none. For example, existing indices 0 and 3 give 4.
        /// </summary>
        public POUTaskConfig AddPouTask(ItemInstance taskItem, int? taskIndex = null)
        {
            if (taskIndex == null)
            {
                taskIndex = POUTaskConfigs.Count == 0
                    ? 0
                    : POUTaskConfigs.Max(pair => pair.Value.TaskIndex) + 1;
            }
            var taskConfig = new POUTaskConfig(this, taskItem, taskIndex.Value, ItemTaskType.Control);
            POUTaskConfigs.Add(taskItem, taskConfig);
            return taskConfig;
        }

        /// <summary>
        /// Negative indices return null. For any other index, First throws
        /// InvalidOperationException when no task has it.
        /// </summary>
        public POUTaskConfig GetPouTask(int taskIndex)
        {
            if (taskIndex < 0)
            {
                return null;
            }
            return POUTaskConfigs.First(pair => pair.Value.TaskIndex == taskIndex).Value;
        }

        public POUTaskConfig GetPouTask(ItemInstance taskItem)
        {
            if (taskItem == null)
            {
                return null;
            }
            if (POUTaskConfigs.TryGetValue(taskItem, out POUTaskConfig task))
            {
                return task;
            }
            if (LibraryTaskConfig != null && LibraryTaskConfig.TaskItem == taskItem)
            {
                return LibraryTaskConfig;
            }
            return null;
        }

        /// <summary>
        /// A later call for the same item replaces the earlier mapping.
        /// </summary>
        public void AddItemToTaskConfig(ItemInstance item, POUTaskConfig pouTaskConfig)
        {
            _itemToTaskConfig[item] = pouTaskConfig;
        }

        /// <summary>
        /// A file is mapped directly to controllerPath, and a directory is mirrored recursively.
        /// Anything else throws.
        /// </summary>
        public void AddAdditionalFiles(string controllerPath, string path)
        {
            if (File.Exists(path))
            {
                AdditionalFiles[controllerPath] = path;
                return;
            }
            if (Directory.Exists(path))
            {
                AddFolderFiles(controllerPath, path);
                return;
            }
            throw new InvalidOperationException("Не найден файл/папка для загрузки : " + path);
        }

        /// <summary>
        /// Each file maps the controller-side path to its source path. For example, source "web"
        /// holding a.js and img/b.png under controllerPath "h" gives keys h/a.js and h/img/b.png.
        /// Path.Combine uses the platform separator.
        /// </summary>
        private void AddFolderFiles(string controllerPath, string path)
        {
            foreach (var filePath in (from file in Directory.EnumerateFiles(path)
                                      select file).ToArray())
            {
                AdditionalFiles[Path.Combine(controllerPath, Path.GetFileName(filePath))] = Path.Combine(path, Path.GetFileName(filePath));
            }
            foreach (var folderPath in (from folder in Directory.EnumerateDirectories(path)
                                        select folder).ToArray())
            {
                AddFolderFiles(Path.Combine(controllerPath, Path.GetFileName(folderPath)), Path.Combine(path, Path.GetFileName(folderPath)));
            }
        }

        /// <summary>
        /// Copies the def from GetItemDefForItem when one exists. Otherwise it derives the task
        /// from the item, with extra fallbacks for protocol channels and controller parameters. It
        /// returns null when still no task is found. With hasReferences, the item is also
        /// registered as referenced on whichever task was chosen.
        /// </summary>
        public ConfigItemDef GetItemDef(ItemInstance item, string path, IType dataType, LinkDirection? direction = null, bool hasReferences = false)
        {
            ConfigItemDef result = null;
            POUTaskConfig pouTaskConfig = null;

            var taskDef = GetItemDefForItem(item, path);
            if (taskDef != null)
            {
                pouTaskConfig = GetPouTask(taskDef.TaskIndex);
                result = new ConfigItemDef
                {
                    TaskIndex = taskDef.TaskIndex,
                    TaskType = taskDef.TaskType,
                    ItemId = taskDef.ItemId,
                    PathInItem = taskDef.PathInItem
                };
            }
            else
            {
                // Only one struct level is folded here, unlike the recursion in GetItemDefForItem.
                if (item.ItemType.Is(SchemeTypes.StructField))
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        path = item.DisplayName.ToST();
                    }
                    else
                    {
                        path += "." + item.DisplayName.ToST();
                    }
                    item = item.Parent;
                }
                var itemTask = AdapterUtils.FindItemTask(this, item);
                pouTaskConfig = GetPouTask(itemTask);
                if (pouTaskConfig == null)
                {
                    var itemController = AdapterUtils.GetItemController(item);
                    //для протокола из проекта еще раз пытаемся найти таск
                    var itemProtocol = item.FindParent(SelbeLiaTypes.Protocol, false);
                    if (itemProtocol != null && SelbeLiaUtils.IsChannelSystemAttr(item))
                    {
                        pouTaskConfig = GetPouTask(itemProtocol);
                        if (pouTaskConfig == null)
                        {
                            pouTaskConfig = GetPouTask(0);
                        }
                    }
                    //для обращения к параметрам контроллера еще раз пытаемся найти таск
                    if (itemTask?.FindParent(SelbeLiaTypes.Controller, false) != null)
                    {
                        pouTaskConfig = GetPouTask(0);
                    }

                    // Runs whether or not a task was found above.
                    AddReferenceFromOtherController(item, itemController, direction);
                }
                if (pouTaskConfig == null)
                {
                    return null;
                }
                result = new ConfigItemDef
                {
                    TaskIndex = pouTaskConfig.TaskIndex,
                    TaskType = pouTaskConfig.TaskType,
                    ItemId = item.Id,
                    PathInItem = path
                };
                // Tasks with a negative index are skipped. With a sub-path, the creator's
                // GetDataType for the item is used, falling back to dataType when it returns null.
                if (pouTaskConfig.ConfigCreator != null && pouTaskConfig.TaskIndex >= 0)
                {
                    var pinDataType = dataType;
                    if (!string.IsNullOrEmpty(path))
                    {
                        pinDataType = pouTaskConfig.ConfigCreator.GetDataType(item) ?? dataType;
                    }
                    pouTaskConfig.ConfigCreator.AddExternalReferencedItem(item, pinDataType);
                }
            }

            if (hasReferences)
            {
                pouTaskConfig?.AddReferencedItem(item, new ReadStruct(new AdapterUtils.DataLink(item, null, null), null));
            }
            return result;
        }

        /// <summary>
        /// Does nothing without a controller or direction, for this controller's own items, or when
        /// the pin already exists. Backward gives PT_POUT, otherwise PT_PIN. String items get an
        /// int-typed pin and are not registered as cross-controller connections.
        /// </summary>
        private void AddReferenceFromOtherController(ItemInstance item, ItemInstance itemController, LinkDirection? direction = null)
        {
            if (itemController == null || direction == null)
            {
                return;
            }
            if (itemController == ControllerInstance)
            {
                return;
            }
            var pinType = direction == LinkDirection.Backward ? PinTypes.PT_POUT : PinTypes.PT_PIN;
            var idSource = new PinIDInItem((int)item.Id, 0, pinType, ItemPinType.Direct);
            if (FindPinForMSId(idSource) != null)
            {
                return;
            }
            var dataPinType = GetPinType(item);
            AddGlobalPin(idSource, dataPinType == typeof(string) ? typeof(int) : dataPinType, true);
            if (dataPinType != typeof(string))
            {
                // The copy carries only the Id.
                var itemCopy = new ItemInstance
                {
                    Id = item.Id
                };
                // Passed as a delegate, so the other controller's Config is read only when the
                // delegate is invoked, not here.
                OtherControllerConnections.AddOtherPin(itemController.Id, itemCopy, item, () =>
                {
                    var configurationService = itemController.GetService<ControllerConfigurationService>();
                    return configurationService.Config;
                }, pinType, PinTypes.PT_POUT);
            }
        }

        /// <summary>
        /// Enum values travel as int. Other values use the service's .NET type.
        /// </summary>
        private Type GetPinType(ItemInstance item)
        {
            var valueTypeService = item.GetService<ValueTypeService>();
            if (valueTypeService.IsEnum)
            {
                return typeof(int);
            }
            var dataPinType = valueTypeService.NetValueType;
            return dataPinType;
        }

        /// <summary>
        /// A null portType accepts any port. Otherwise the protocol's port must be an instance of
        /// portType, and a driver id mismatch always skips the protocol.
        /// </summary>
        public List<PortInstance> FindRawPortsByDriverID(ProtocolDrivers protocolDriverId, Type portType)
        {
            var result = new List<PortInstance>();
            foreach (var protocol in SystemProtocols)
            {
                if (protocol.DriverID != (int)protocolDriverId)
                {
                    continue;
                }
                if (portType != null && !portType.IsInstanceOfType(protocol.PortInstance))
                {
                    continue;
                }
                result.Add(protocol.PortInstance);
            }
            return result;
        }

        public string AdditionalFolderHMI
        {
            get
            {
                if (EthAddress == 0)
                {
                    return AdditionalFolderHMIBase;
                }
                // For example, EthAddress 5 gives "..\htdocs\5".
                return "..\\htdocs\\" + EthAddress;
            }
        }

        public RemoteDataBlockConfig GetRemoteDataBlockArchive()
        {
            // Reuses the "RemoteData" entry when it is a RemoteDataBlockConfig. Otherwise it
            // stores a new one under that key, replacing any entry of another type.
            if (!(DataBlocks["RemoteData"] is RemoteDataBlockConfig result))
            {
                result = new RemoteDataBlockConfig();
                DataBlocks["RemoteData"] = result;
            }
            return result;
        }
    }
}

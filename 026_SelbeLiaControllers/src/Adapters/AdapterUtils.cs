/*
 * Static helpers for building controller configuration from the scheme item tree. They read and
 * write setting children kept under an item's "Settings" child, and register module system
 * parameters as channels of an ItemConfig. They also work out which task and controller an item
 * belongs to by walking parents and backward Reference links. FollowDataLinks follows ReadValue
 * and Reference links and yields DataLink records that carry a formatted error and a
 * task-violation flag; it uses CheckSameObject and FindItemTask to validate each link. Other
 * helpers filter its output or walk view connections and mnemos recursively with a visited set.
 * The static constructor calls ConfigManager.Disable once, before any of these helpers run.
 */
using System;
using Controllers.Configuration;
using AlvaVio.Framework.Core.DataModel.Instances;
using ItemInstance = AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
using ItemType = AlvaVio.Framework.Core.DataModel.Types.ItemType;
using PropertyInstance = FB.TreeStruct.Properties.PropertyInstance;
using PropertyType = FB.TreeStruct.Properties.PropertyType;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Hlp;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.View.Common;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Types;
using FB.TreeStruct.Properties;
using FB.TreeStruct;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using SelbeLia.View.Services;
using SelbeLia.Controllers.Services;
using FB.TreeStruct.Properties.Config;
using SelbeLia.Scheme.Types;
using SelbeLiaLib;
using Bool = System.Boolean;

namespace SelbeLia.Controllers.Adapters
{
    /// <summary>
    /// Has only static members. The nested DataLink and FollowDataLinksChecks types describe what
    /// FollowDataLinks yields.
    /// </summary>
    public class AdapterUtils
    {
        /// <summary>
        /// The runtime runs a static constructor once, before the first access to any static
        /// member, so ConfigManager.Disable has already been called whenever one of these helpers
        /// executes.
        /// </summary>
        static AdapterUtils()
        {
            ConfigManager.Disable();
        }

        /// <summary>
        /// Scans the ungrouped children of "Settings" for the first one whose SettingId equals
        /// settingId; later children with the same id are never read. It returns defaultValue when
        /// there is no Settings child, no matching id, or a null InitialValue, and otherwise
        /// converts InitialValue to T.
        /// </summary>
        public static T GetSettingValue<T>(ItemInstance item, int settingId, T defaultValue)
        {
            var settings = item.FindChildByRefName("Settings");
            if (settings == null)
                return defaultValue;
            foreach (var s in settings.UngroupedChilds)
            {
                var realSettingId = s.GetPropertyValue<int>("SettingId");
                if (realSettingId == settingId)
                {
                    var value = s.GetPropertyValue(SchemeProperties.InitialValue);
                    if (value == null)
                        return defaultValue;
                    return value.Convert<T>();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Does the same id scan but returns null instead of a default, so a caller can tell "not
        /// set" from a value that happens to equal default(T). The struct constraint is what allows
        /// the T? return type.
        /// </summary>
        public static T? GetSettingValue<T>(ItemInstance item, int settingId) where T : struct
        {
            var settings = item.FindChildByRefName("Settings");
            if (settings == null)
                return null;

            foreach (var s in settings.UngroupedChilds)
            {
                var realSettingId = s.GetPropertyValue<int>("SettingId");
                if (realSettingId == settingId)
                {
                    var value = s.GetPropertyValue(SchemeProperties.InitialValue);
                    return value == null ? (T?)null : value.Convert<T>();
                }
            }

            return null;
        }

        /// <summary>
        /// Looks the setting up by its RefName through FindChildByRefName rather than scanning
        /// SettingId values. Unlike the id-based overloads, it also accepts a null item and returns
        /// defaultValue for it.
        /// </summary>
        public static T GetSettingValue<T>(ItemInstance item, string settingName, T defaultValue)
        {
            if (item == null)
                return defaultValue;
            var settings = item.FindChildByRefName("Settings");
            if (settings == null)
                return defaultValue;
            var setting = settings.FindChildByRefName(settingName);
            if (setting == null)
                return defaultValue;
            var value = setting.GetPropertyValue(SchemeProperties.InitialValue);
            if (value == null)
                return defaultValue;
            return value.Convert<T>();
        }

        /// <summary>
        /// Writes InitialValue on the first child whose SettingId matches and returns that child.
        /// It returns null when there is no Settings child or no match, so the caller can check
        /// whether the write took place.
        /// </summary>
        public static ItemInstance SetSettingValue(ItemInstance item, int settingId, object value)
        {
            var settings = item.FindChildByRefName("Settings");
            if (settings == null)
                return null;
            foreach (var s in settings.UngroupedChilds)
            {
                var realSettingId = s.GetPropertyValue<int>("SettingId");
                if (realSettingId == settingId)
                {
                    s.SetProperty(SchemeProperties.InitialValue, value);
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes by RefName. A missing Settings child or setting is ignored unless throwIfNotFound
        /// is set; then the message carries the missing path, e.g. an item named "A.B" without
        /// Settings gives "... : A.B.Settings".
        /// </summary>
        public static void SetSettingValue(ItemInstance item, string settingName, object value, bool throwIfNotFound = false)
        {
            var settings = item.FindChildByRefName("Settings");
            if (settings == null)
            {
                if (throwIfNotFound)
                {
                    throw new InvalidOperationException("Item does not found : " + item.FullName + ".Settings");
                }
                else
                {
                    return;
                }
            }
            var setting = settings.FindChildByRefName(settingName);
            if (setting == null)
            {
                if (throwIfNotFound)
                {
                    throw new InvalidOperationException("Item does not found : " + settings.FullName + "." + settingName);
                }
                else
                {
                    return;
                }
            }

            setting.SetProperty(SchemeProperties.InitialValue, value);
        }

        /// <summary>
        /// Addresses pin index 0 of the item, as PT_POUT when output is true and PT_PIN otherwise.
        /// The item Id is cast to int. A null item gives PinIDInItem.Null.
        /// </summary>
        public static PinIDInItem CreatePinID(ItemInstance item, bool output)
        {
            if (item == null)
                return PinIDInItem.Null;
            return new PinIDInItem((int)item.Id, 0, output ? PinTypes.PT_POUT : PinTypes.PT_PIN, ItemPinType.Value);
        }

        public static ItemInstance[] AddModuleSystemParams(ItemInstance hostItem, ItemConfig config, bool createFaultIfNotExists)
        {
            var resParams = new List<ItemInstance>();
            // sysParams is searched by RefName in AddModuleSystemParam to find the Fault, Connect,
            // Execute and Write attributes.
            var sysParams = hostItem.GetChildElements(SchemeTypes.Attribute, true, 1).ToList();

            ProtocolWriteCondition writeCond;

            // An IO module uses its own ModuleWriteCondition unless that is Default; in that case
            // it takes the WriteCondition of its ungrouped parent. A non-Default module value is
            // cast to ProtocolWriteCondition by its numeric value.
            if (hostItem.ItemType.Is(SelbeLiaTypes.IOModule))
            {
                var moduleCondition = hostItem.GetPropertyValue<ModuleWriteCondition>(SchemeProperties.ModuleWriteCondition);
                if (moduleCondition == ModuleWriteCondition.Default)
                    writeCond = hostItem.UngroupedParent.GetPropertyValue<ProtocolWriteCondition>(SchemeProperties.WriteCondition);
                else
                    writeCond = (ProtocolWriteCondition)moduleCondition;
            }
            else
            {
                writeCond = hostItem.GetPropertyValue<ProtocolWriteCondition>(SchemeProperties.WriteCondition);
            }


            // The chosen write condition is stored in the config as its integer value, ahead of
            // the index properties added below.
            config.Properties.Add(new PropertyConfig(new PropertyInstance(SysProperties.WriteConditionPropertyType, (int)writeCond), 0));

            // Only Fault can be created when the host lacks it, and only if createFaultIfNotExists
            // is set. Connect, Execute and Write are registered only when the host already has
            // them.
            AddModuleSystemParam("Fault", SysProperties.FaultIndexPropertyType, createFaultIfNotExists, sysParams, config, resParams, PinType.Pin);
            AddModuleSystemParam("Connect", SysProperties.ConnectIndexPropertyType, false, sysParams, config, resParams, PinType.Pin);
            AddModuleSystemParam("Execute", SysProperties.ExecuteIndexPropertyType, false, sysParams, config, resParams, PinType.Pin);
            // The Write index property is added only for ByCondition. For any other write
            // condition, no Write channel is registered even when the attribute exists.
            if (writeCond == ProtocolWriteCondition.ByCondition)
            {
                AddModuleSystemParam("Write", SysProperties.WriteIndexPropertyType, false, sysParams, config, resParams, PinType.Pin);
            }
            return resParams.ToArray();
        }

        /// <summary>
        /// Resolves a channel index for one system parameter and records it as a property of
        /// propType in config. An existing attribute is registered as a module channel. Otherwise,
        /// with createIfNotExists, a boolean global pin is created and added as a task pin and a
        /// config pin.
        /// </summary>
        public static void AddModuleSystemParam(string refName, PropertyType propType, bool createIfNotExists, List<ItemInstance> sysParams,
            ItemConfig config, List<ItemInstance> resParams, PinType pinType)
        {
            // -1 means nothing was registered. It stays -1 when the parameter is absent and
            // creation is not requested.
            int channel = -1;
            var sysParam = sysParams.FirstOrDefault(item => item.RefName == refName);
            //создание параметра, если он не создан
            if (sysParam != null)
            {
                channel = ControllerConfigurationService.AddModuleChannelConfig(config, sysParam, null, pinType, 0, false);
            }
            else if (createIfNotExists)
            {
                // A synthesized parameter has no item of its own, so its pin id uses item 0, index
                // 0, as an output value.
                var pinIDFault = new PinIDInItem(0, 0, PinTypes.PT_POUT, ItemPinType.Value);
                var globalPin = config.Task.Config.AddGlobalPin(pinIDFault, typeof(Bool), false);
                // The pin name is built from the parent of the first system attribute plus
                // refName, e.g. parent "Plant.M1" gives "Plant.M1.Fault". This requires sysParams
                // to hold at least one element; an empty list throws here.
                globalPin.Name = sysParams[0].Parent.FullName + "." + refName;

                // The global pin is attached to the task first. The task pin id returned is then
                // used to add the pin to this config, and the resulting channel becomes the
                // property value.
                int faultPinId = config.Task.AddTaskPin(globalPin, pinIDFault, true);
                channel = config.AddPin(faultPinId, pinIDFault, typeof(Bool), default(PinIDInItem));
            }

            // Skips the property when no channel was obtained, including when
            // AddModuleChannelConfig itself returns a negative value.
            if (channel < 0)
                return;
            config.Properties.Add(new PropertyConfig(new PropertyInstance(propType, channel), 0));
        }

        /// <summary>
        /// A parameter counts as global when any ancestor is a ControllerParameters item.
        /// </summary>
        public static Bool IsGlobal(ItemInstance param)
        {
            return param.FindParent(SelbeLiaTypes.ControllerParameters, false) != null;
        }

        /// <summary>
        /// Compares each item's nearest ObjectOrTagBase ancestor with that of the first item, using
        /// ==. Items with no such ancestor match one another, since null == null. An empty array or
        /// a single item gives true.
        /// </summary>
        public static Bool CheckSameObject(params ItemInstance[] items)
        {
            if (items.Length == 0)
                return true;
            var obj1 = items[0].FindParent(SelbeLiaTypes.ObjectOrTagBase, false);
            foreach (var item in items.Skip(1))
            {
                var obj2 = item.FindParent(SelbeLiaTypes.ObjectOrTagBase, false);
                if (obj2 != obj1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Both tasks come from FindItemTask, so two items whose task cannot be resolved (both
        /// null) count as being in the same task.
        /// </summary>
        public static Bool CheckSameTask(ControllerConfiguration config, ItemInstance obj1, ItemInstance obj2)
        {
            var task1 = FindItemTask(config, obj1);
            var task2 = FindItemTask(config, obj2);
            return task1 == task2;
        }

        /// <summary>
        /// Both controllers come from GetItemController. Items with no resolvable controller
        /// compare equal as null.
        /// </summary>
        public static bool CheckSameController(ItemInstance item1, ItemInstance item2)
        {
            var controller1 = GetItemController(item1);
            var controller2 = GetItemController(item2);

            return controller1 == controller2;
        }

        /// <summary>
        /// Compares the ItemController values already held by Source and Target instead of
        /// resolving the controllers again.
        /// </summary>
        public static bool CheckSameController(ReadStruct readStruct)
        {
            return readStruct.Source.ItemController == readStruct.Target.ItemController;
        }

        /// <summary>
        /// Tries the sources in a fixed order and returns the first that resolves: Protocol
        /// ancestor, SystemRequest ancestor, the task assigned to the enclosing type or object
        /// declaration, the config's RootToTask map, the declaration's execute place, the object's
        /// execution task, and finally the ControllerParameters owner. Because an item can match
        /// several steps, the order decides the result. The returned item need not be a Task: it
        /// can be a protocol, a system request or a main screen.
        /// </summary>
        public static ItemInstance FindItemTask(ControllerConfiguration config, ItemInstance item)
        {
            if (item == null)
                return null;

            //Если символ канала, то привязан к нему 
            var channel = item.FindParent(SelbeLiaTypes.Protocol, false);
            // Returning null for channel system attributes makes them compare equal, in
            // CheckSameTask, with other items whose task is unresolved.
            if (channel != null)
            {
                //Но системные параметры должны быть привязаны к задаче контроллера, как то, чтение/запись в параметры контроллера
                return SelbeLiaUtils.IsChannelSystemAttr(item) ? null : (ItemInstance)channel;
            }

            //Если в системном запросе то привязан к задаче системного запроса
            var systemReq = item.FindParent(SelbeLiaTypes.SystemRequest, false);
            if (systemReq != null)
                return (ItemInstance)systemReq;

            //Если можно получить тип или объект, то по задаче определения
            var typeOrProgram = CompileHelper.FindParentTypeOrObjectDeclaration(item);
            var task = GetAssignedTask(typeOrProgram);
            if (task != null)
                return (ItemInstance)task;

            //Если данный объект относится к тегу, то по задаче где он определен, или предназначен
            if (config != null)
            {
                // Returns on the first root that contains the item, even when its TaskItem is
                // null, so later steps are not tried. When several roots contain the item, the
                // enumeration order of RootToTask decides.
                foreach (var configUsage in config.RootToTask.Where(root => root.Key.IsChild(item)))
                    return configUsage.Value?.TaskItem;
            }

            //Если тег является дочерним объекту или дочернему объекту, то ищем задачу по объекту
            var mainObj = FindObjectParent(item);

            // Inside a declaration, the result depends on the ExecutePlace property. If the
            // declaration sits under a Controller, that controller's main task for the place is
            // used. Otherwise the enclosing object's execution info is used: CustomTask returns
            // the object's own task, and other places map to the main task of the executing
            // controller, but only when the object has a task. If nothing resolves, the method
            // returns null without trying the steps that follow.
            if (typeOrProgram != null)
            {
                //Если тип/объект задеклариован в контроллере, то в задачу цикла контроллера
                var place = typeOrProgram.GetPropertyValue<ExecutePlaces>(SchemeProperties.ExecutePlaceProperty);

                var controller = typeOrProgram.FindParent(SelbeLiaTypes.Controller, false);
                if (controller != null)
                    return GetMainControllerTask(controller, place);

                if (mainObj != null)
                {
                    var execInfo = POUConfigCreatorHlp.GetObjectExecutionInfo(mainObj);
                    var objTask = execInfo.Task;
                    if (place == ExecutePlaces.CustomTask)
                        return objTask;
                    if (objTask != null)
                        return GetMainControllerTask(execInfo.Controller, place);
                }
                return null;
            }

            // Not inside a declaration: the object ancestor's execution task is used directly.
            if (mainObj != null)
                return POUConfigCreatorHlp.GetObjectExecutionInfo(mainObj).Task;

            // Controller parameters resolve to the controller's main task, as ControllerTask
            // would.
            var controllerParams = item.FindParent(SelbeLiaTypes.ControllerParameters, false);
            if (controllerParams != null)
            {
                var controller = controllerParams.FindParent(SelbeLiaTypes.Controller, false);
                if (controller != null)
                    return GetMainControllerTask(controller, ExecutePlaces.ControllerTask);
            }
            return null;
        }
        
        /// <summary>
        /// Prefers the nearest Object ancestor and falls back to an ObjectInstance ancestor only
        /// when there is none.
        /// </summary>
        private static ItemInstance FindObjectParent(ItemInstance item)
        {
            var mainObj = item.FindParent(SelbeLiaTypes.Object, false) ??
                          item.FindParent(SelbeLiaTypes.ObjectInstance, false);
            return mainObj;
        }
        

        /// <summary>
        /// Follows Reference links backward, to the items that reference prg, and returns the Task
        /// ancestor of the first referrer that has one. With several referring tasks, the link
        /// order decides. Referrers outside any Task are skipped.
        /// </summary>
        public static ItemInstance GetAssignedTask(ItemInstance prg)
        {
            if (prg == null)
                return null;
            var refs = prg.FollowLink(CommonLinks.Reference, LinkDirection.Backward);
            foreach (var r in refs)
            {
                var task = r.FindParent(SchemeTypes.Task, false);
                if (task != null)
                    return (ItemInstance)task;
            }
            return null;
        }

        /// <summary>
        /// A null task and any task that is neither a Screen nor a SystemRequest both map to
        /// Control. Screen is checked first.
        /// </summary>
        public static ItemTaskType GetItemTaskType(ItemInstance taskInstance)
        {
            if (taskInstance == null)
                return ItemTaskType.Control;
            if (taskInstance.ItemType.Is(ViewTypes.Screen))
                return ItemTaskType.Screen;
            if (taskInstance.ItemType.Is(SelbeLiaTypes.SystemRequest))
                return ItemTaskType.SystemRequest;
            return ItemTaskType.Control;
        }

        /// <summary>
        /// ControllerTask and CustomTask both resolve to the Tasks/MainTask child chain, so the
        /// controller must have a Tasks child; otherwise the second lookup is made on null.
        /// ScreenTask resolves to the controller's main screen, and any other place gives null.
        /// </summary>
        public static ItemInstance GetMainControllerTask(ItemInstance controller, ExecutePlaces execPlace)
        {
            if (execPlace == ExecutePlaces.ControllerTask || execPlace == ExecutePlaces.CustomTask)
            {
                return (ItemInstance)controller.FindChildByRefName("Tasks").FindChildByRefName("MainTask");
            }
            else if (execPlace == ExecutePlaces.ScreenTask)
            {
                return (ItemInstance)ViewService.GetMainScreen(controller);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A controller keeps its programs in a direct "Programs" child. Any other object keeps
        /// them under "Resources/Programs", and each level is obtained through GetOrInsertChild.
        /// </summary>
        public static ItemInstance GetOrCreateProgramsItem(ItemInstance objectItem)
        {
            if (objectItem.ItemType.Is(SelbeLiaTypes.Controller))
                return objectItem.ManagementService.GetOrInsertChild("Programs", true);
            else
            {
                return objectItem.ManagementService.GetOrInsertChild("Resources", true).ManagementService.GetOrInsertChild("Programs", true);
            }
        }

        /// <summary>
        /// Unpacks the read pair and delegates, with the target reading from the source.
        /// </summary>
        public static void AddOtherPin(ReadStruct readStruct, ControllerConfiguration config, ErrorCollection errors)
        {
            var targetItem = readStruct.Target.Item;
            var sourceItem = readStruct.Source.Item;
            AddOtherPin(sourceItem, targetItem, config, errors);
        }

        /// <summary>
        /// Records an error on the target when the source has no controller. Otherwise it registers
        /// the connection keyed by the source controller's Id, with pin types PT_PIN then PT_POUT.
        /// The source controller's config is passed as a delegate rather than read here. A null
        /// config skips the registration, but the error check still runs.
        /// </summary>
        public static void AddOtherPin(ItemInstance sourceItem, ItemInstance targetItem, ControllerConfiguration config, ErrorCollection errors)
        {
            var sourceController = GetItemController(sourceItem);
            if (sourceController == null)
            {
                CompileError.AddError(targetItem, errors, "Недопустимая связь с " + sourceItem.FullName);
                return;
            }
            config?.OtherControllerConnections.AddOtherPin(sourceController.Id, targetItem, sourceItem,
                  () => sourceController.GetService<ControllerConfigurationService>().Config,
                  PinTypes.PT_PIN, PinTypes.PT_POUT);

            
        }

        /// <summary>
        /// The write counterpart of AddOtherPin. It returns false when the target is in this
        /// config's controller (no cross-controller write is needed) or has no controller (an error
        /// is recorded on the source). It returns true after registering with the pin types
        /// swapped. config is dereferenced before the null-conditional call, so it must not be
        /// null.
        /// </summary>
        public static bool AddWriteOtherPinIfNeed(ItemInstance sourceItem, ItemInstance targetItem, ControllerConfiguration config, ErrorCollection errors)
        {
            var targetController = GetItemController(targetItem);
            if (targetController == config.ControllerInstance)
                return false;
            if (targetController == null)
            {
                CompileError.AddError(sourceItem, errors, "Недопустимая связь на запись в " + targetItem.FullName);
                return false;
            }
            config?.OtherControllerConnections.AddOtherPin(targetController.Id, sourceItem, targetItem,
                  () => targetController.GetService<ControllerConfigurationService>().Config,
                  PinTypes.PT_POUT, PinTypes.PT_PIN);

            return true;
        }

        /// <summary>
        /// One result of link traversal. Item is the item found, VarItem the item its value belongs
        /// to (Item when not given), FieldName a dotted field path or empty, and Error a formatted
        /// message or null. ItemController is resolved once in the constructor, and ItemTask is
        /// assigned afterwards by FollowDataLinks.
        /// </summary>
        public class DataLink
        {
            public readonly ItemInstance Item;
            public readonly ItemInstance VarItem;
            public readonly string FieldName;
            public readonly FollowDataLinksChecks DataLinksCheckViolations;
            public ItemInstance ItemTask;
            public readonly string Error;
            public ItemInstance ItemController;

            /// <summary>
            /// Drops the first character of FieldName, which assumes a leading dot, e.g. ".Max.Lo"
            /// gives "Max.Lo". Null or empty is returned unchanged.
            /// </summary>
            public string FieldNameWithoutDot
            {
                get
                {
                    if (string.IsNullOrEmpty(FieldName))
                        return FieldName;
                    return FieldName.Substring(1);
                }
            }

            public DataLink(ItemInstance item, ItemInstance varItem = null, string fieldName = null, string error = null, FollowDataLinksChecks dataLinksCheckViolations = 0)
            {
                Item = item;
                VarItem = varItem ?? item;
                FieldName = fieldName;
                Error = error;
                DataLinksCheckViolations = dataLinksCheckViolations;
                ItemController = GetItemController(item);
            }

            /// <summary>
            /// True only when FollowDataLinks flagged a cross-task access. It sets that flag only
            /// when no other error was found first and CheckSameTask was requested.
            /// </summary>
            public Bool HasLinkToAnotherTask()
            {
                return (DataLinksCheckViolations & FollowDataLinksChecks.CheckSameTask) != 0;
            }

            
        }

        /// <summary>
        /// Bit flags, so CheckAll (value 3) enables both checks. Passing 0 disables them, although
        /// access-type errors are still reported.
        /// </summary>
        [Flags]
        public enum FollowDataLinksChecks
        {
            None = 0,
            CheckIncapsulation = 1,
            CheckSameTask = 2,
            CheckAll = CheckIncapsulation | CheckSameTask
        }
        /// <summary>
        /// Возвращает подключенные по связям объекты
        /// </summary>
        public static IEnumerable<DataLink> FollowDataLinks(ControllerConfiguration config, ItemInstance item, LinkDirection direction, FollowDataLinksChecks checkFlags = FollowDataLinksChecks.CheckAll)
        {
            // For a Tag's Value when following backward, or its InValue when following forward,
            // and likewise for a Channel's Input backward or Output forward, the links of the
            // parent tag or channel are yielded first, before the attribute's own links.
            if (item.ItemType.Is(SchemeTypes.Attribute))
            {
                if (item.Parent.ItemType.Is(SelbeLiaTypes.Tag) &&
                     (
                        item.RefName == "Value" && direction == LinkDirection.Backward ||
                        item.RefName == "InValue" && direction == LinkDirection.Forward
                     ) ||
                    item.Parent.ItemType.Is(SelbeLiaTypes.Channel) &&
                     (
                        item.RefName == "Input" && direction == LinkDirection.Backward ||
                        item.RefName == "Output" && direction == LinkDirection.Forward
                     ))
                {
                    foreach (var link in FollowDataLinks(config, item.Parent, direction, checkFlags))
                        yield return link;
                }
            }

            // ReadValue links are processed before Reference links, so they appear earlier in the
            // results.
            var types = new[] { SchemeLinks.ReadValue, CommonLinks.Reference };

            foreach (var refl in types)
            {
                foreach (var f in item.FollowLink(refl, direction))
                {

                    string errorStr = null;
                    //В этой переменной возвращаться будет тот объект, который используется в выражениях
                    //f — это не всегда то, что требуется
                    ItemInstance readItem = null;
                    var fieldPath = string.Empty;
                    var returnedItem = f;
                    FollowDataLinksChecks tfd = 0;
                    // Tag: following forward uses its Value attribute, and following backward
                    // prefers InValue and falls back to Value. If neither is found, readItem stays
                    // null, the link is yielded with an error, and its Item and VarItem become the
                    // tag itself.
                    if (f.ItemType.Is(SelbeLiaTypes.Tag))
                    {
                        if (direction == LinkDirection.Forward)
                        {
                            readItem = f.FindChildByRefName("Value");
                            if (readItem == null)
                                errorStr = "Не найден атрибут Выход у {0}";
                        }
                        else if (direction == LinkDirection.Backward)
                        {
                            readItem = f.FindChildByRefName("InValue");
                            if (readItem == null)
                            {
                                readItem = f.FindChildByRefName("Value");
                            }
                            if (readItem == null)
                                errorStr = "Не найден атрибут Вход у {0}";
                        }
                        else
                            throw new InvalidOperationException();
                        returnedItem = readItem;
                    }
                    else if (f.ItemType.Is(SelbeLiaTypes.Channel))
                    {
                        if (direction == LinkDirection.Forward)
                        {
                            readItem = f.FindChildByRefName("Input");
                            if (readItem == null)
                                errorStr = "Не найден атрибут Вход у {0}";
                        }
                        else if (direction == LinkDirection.Backward && (refl == SchemeLinks.ReadValue))
                        {
                            readItem = f.FindChildByRefName("Output");
                            if (readItem == null)
                                errorStr = "Не найден атрибут Выход у {0}";
                        }
                        else
                            throw new InvalidOperationException();
                        returnedItem = readItem;
                    }
                    else if (f.ItemType.Is(SelbeLiaTypes.ExternalChannel))
                    {
                        if (direction == LinkDirection.Backward && (refl == CommonLinks.Reference))
                        {
                            readItem = f;
                        }
                        else
                            throw new InvalidOperationException();
                        returnedItem = readItem;
                    }
                    else if (f.ItemType.Is(SchemeTypes.ProgramParam))
                    {
                        if (direction == LinkDirection.Forward)
                        {
                            if (f.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Input)
                                errorStr = "Попытка передачи значения из '{0}' (должен быть выходом)";
                        }
                        else if (direction == LinkDirection.Backward && refl == SchemeLinks.ReadValue)
                        {
                            if (f.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Output)
                                errorStr = "Попытка передачи значения в '{0}' (не должен быть выходом)";
                        }
                        readItem = f;
                    }
                    else if (f.ItemType.Is(SchemeTypes.SystemVarRef))
                    {
                        if (refl == CommonLinks.Reference && item.ItemType.Is(SchemeTypes.Attribute))
                        {
                            if (item.GetPropertyValue<RWAccessTypes>(SchemeProperties.RWAccessType) != RWAccessTypes.ReadWrite)
                            {
                                errorStr = "Попытка ссылки из '{0}' на '{1}' (должен быть доступен на чтение-запись)";
                            }
                        }
                    }
                    else if (f.ItemType.Is(SchemeTypes.Attribute))
                    {
                        readItem = f;
                    }
                    else if (f.ItemType.Is(SchemeTypes.StructField))
                    {
                        fieldPath = CompilePOUHlp.GetFieldName(f, out returnedItem);

                        if (returnedItem != null && (returnedItem.ItemType.Is(SchemeTypes.Attribute) || returnedItem.ItemType.Is(SchemeTypes.ProgramParam)))
                            readItem = f;
                        else
                            continue;
                    }
                    else
                        continue;

                    // Access checks apply only to attributes of a different object than item. A
                    // write-only attribute cannot be a source when following forward, and a
                    // read-only one cannot be a target when following backward.
                    ItemInstance followControlTask = null;
                    if (readItem != null)
                    {
                        if (readItem.ItemType.Is(SchemeTypes.Attribute) && !CheckSameObject(item, readItem))
                        {
                            if (direction == LinkDirection.Forward &&
                                readItem.GetPropertyValue<RWAccessTypes>(SchemeProperties.RWAccessType) == RWAccessTypes.Write)
                            {
                                errorStr = "Попытка передачи значения из '{0}' (доступен только для записи)";
                            }
                            if (direction == LinkDirection.Backward &&
                                readItem.GetPropertyValue<RWAccessTypes>(SchemeProperties.RWAccessType) == RWAccessTypes.Read)
                            {
                                errorStr = "Попытка передачи значения в '{0}' (доступен только для чтения)";
                            }
                        }
                        // Both tasks are always resolved, so ItemTask is filled even when
                        // checkFlags is 0. The cross-task error is set only if no earlier error
                        // exists and CheckSameTask is requested, and only then is tfd marked.
                        ItemInstance currControlTask = FindItemTask(config, item);
                        followControlTask = FindItemTask(config, readItem);
                        if (errorStr == null && checkFlags.HasFlag(FollowDataLinksChecks.CheckSameTask) &&
                            currControlTask != followControlTask)
                        {
                            errorStr = "Недопустимое обращение к элементу другой задачи '{0}' из '{1}'";
                            tfd = FollowDataLinksChecks.CheckSameTask;
                        }
                    }
                    //возвращается найденный объект и у которого признаки нарушений проверок
                    yield return new DataLink(readItem ?? f, returnedItem, fieldPath, errorStr == null ? null : string.Format(errorStr, f.FullName, item.DisplayName), tfd)
                        { ItemTask = followControlTask };
                }
            }
        }

        /// <summary>
        /// Runs FollowDataLinks with no checks, then keeps links that have no error, resolve to a
        /// different task than item, and are not under IncludedLibraries. As an iterator, it does
        /// nothing, not even the null check, until enumeration starts.
        /// </summary>
        public static IEnumerable<DataLink> GetReferencesFromOtherTask(ItemInstance item, ControllerConfiguration config, LinkDirection direction = LinkDirection.Backward)
        {
            if (item == null)
            {
                yield break;
            }

            foreach (var link in FollowDataLinks(config, item, direction, 0))
            {
                if (link.Error == null && !CheckSameTask(config, item, link.Item) && !ItemInLibrary(link.Item))
                    yield return link;
            }
        }

        /// <summary>
        /// Возвращает ссылки окна, ссылка в которых указывают на другой контроллер
        /// </summary>
        public static IEnumerable<DataLink> GetWindowReferencesFromOtherController(ItemInstance item, ControllerConfiguration config)
        {
            var inLinks = GetWindowReferencesFromOtherController(item, SchemeLinks.InLink, LinkDirection.Forward, config);
            if (inLinks != null)
            {
                foreach (var link in inLinks)
                    yield return link;
            }

            var outLinks = GetWindowReferencesFromOtherController(item, SchemeLinks.OutLink, LinkDirection.Backward, config);
            if (outLinks != null)
            {
                foreach (var link in outLinks)
                    yield return link;
            }
        }

        /// <summary>
        /// Only linked ViewConnection items are considered. One is added when it belongs to another
        /// controller than item, or when its mnemo reaches another controller. Each connection
        /// starts with a fresh visited set, so mnemos already checked for one connection are
        /// checked again for the next.
        /// </summary>
        public static List<DataLink> GetWindowReferencesFromOtherController(ItemInstance item, LinkType linkType, LinkDirection direction, ControllerConfiguration config)
        {
            if (item == null)
                return null;

            var resList = new List<DataLink>();
            foreach (var link in item.FollowLink(linkType, direction))
            {
                ItemInstance maimItem = null;
                if (link.ItemType.Is(ViewTypes.ViewConnection))
                {
                    maimItem = link;
                }

                if (maimItem != null)
                {
                    if (!CheckSameController(item, maimItem) || HasWindowReferencesFromOtherController(maimItem, new HashSet<ItemInstance>()))
                        resList.Add(new DataLink(maimItem, link, string.Empty));
                }
            }
            return resList;
        }

        /// <summary>
        /// Finds the top mnemo of sourceItem and checks it once per visited set, since a repeated
        /// mnemo returns false and cycles end. The recursion compares each ViewUsage referrer, and
        /// each connection reached from the mnemo's in-links, with the current sourceItem, then
        /// recurses from there. A chain A to B to C therefore reports when any adjacent pair
        /// differs in controller.
        /// </summary>
        public static bool HasWindowReferencesFromOtherController(ItemInstance sourceItem, HashSet<ItemInstance> visitedMnemos)
        {
            if (sourceItem == null)
                return false;
            var mnemo = ViewService.FindTopParentMnemo(sourceItem);
            if (mnemo == null)
                return false;

            if (!visitedMnemos.Add(mnemo))
                return false;

            //Данные ссылки
            var reference = mnemo.FollowLink(CommonLinks.Reference, LinkDirection.Backward);
            var viewUsages = reference.Where(source => source.ItemType.Is(ViewTypes.ViewUsage));
            foreach (var viewLink in viewUsages)
            {
                if (!CheckSameController(sourceItem, viewLink))
                    return true;
                if (HasWindowReferencesFromOtherController(viewLink, visitedMnemos))
                    return true;
            }

            //входные и выходные ссылки          
            var inLinks = mnemo.FollowLink(SchemeLinks.InLink, LinkDirection.Forward);
            foreach (var inLink in inLinks)
            {
                // Only the first OutLink target of each in-link is examined.
                var viewConn = inLink.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                if (viewConn != null)
                {
                    if (!CheckSameController(sourceItem, viewConn))
                        return true;
                    if (HasWindowReferencesFromOtherController(viewConn, visitedMnemos))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows forward with no checks and filters by VarItem type, which for struct fields is
        /// the owning item. Links carrying access errors are kept.
        /// </summary>
        public static List<DataLink> GetLinkedReadItems(ItemInstance item, ItemType linkedItemType, ControllerConfiguration config)
        {
            return (FollowDataLinks(config, item, LinkDirection.Forward, 0).Where(link => link.VarItem.ItemType.Is(linkedItemType))).ToList();
        }

        /// <summary>
        /// True for any item placed under the IncludedLibraries item.
        /// </summary>
        public static bool ItemInLibrary(ItemInstance item)
        {
            return item.FindParent(CommonItems.IncludedLibraries, false) != null;
        }

        public static string GetItemSubType(ItemInstance item)
        {
            return item.GetPropertyValue<string>(CommonProperties.SubTypeName);
        }

        /// <summary>
        /// Builds the global name from VarItem's type, testing the branches in order so the first
        /// match wins. AlarmVar and ProgramParam combine the declaration's type name, the parameter
        /// name and FieldName; e.g. type name "T", parameter "P" and FieldName ".F" give "T.P.F".
        /// ScaleVar uses the scale name service and RefName and appends no FieldName. Attribute
        /// uses GetAtrVar with its global flag. Any other type gives null.
        /// </summary>
        public static string GetFullGlobalItemName(DataLink dataLink)
        {
            var readItemInstance = dataLink.VarItem;
            if (readItemInstance.ItemType.Is(SchemeTypes.AlarmVar))
            {
                var typeOrObjectParent = CompileHelper.FindParentTypeOrObjectDeclaration(readItemInstance);
                return CompilePOUHlp.GetTypeName(typeOrObjectParent) + "." +
                       CompileHelper.GetParamName(readItemInstance) + dataLink.FieldName;
            }
            if (readItemInstance.ItemType.Is(SchemeTypes.ScaleVar))
            {

                var obj = CompileHelper.FindParentTypeOrObjectDeclaration(readItemInstance);
                var sns = new ScaleNameService();
                return sns.GetName(obj) + "." + readItemInstance.RefName.ToST();
            }
            if (readItemInstance.ItemType.Is(SchemeTypes.ProgramParam))
            {
                //тут типа getName не нужно указывать, так как начало название в виде POU.aaa.bbb.ccc
                var typeOrObjectParent = CompileHelper.FindParentTypeOrObjectDeclaration(readItemInstance);
                return CompilePOUHlp.GetTypeName(typeOrObjectParent) + "." + readItemInstance.DisplayName.ToST() + dataLink.FieldName;
            }
            if (readItemInstance.ItemType.Is(SchemeTypes.Attribute))
            {
                return CompilePOUHlp.GetAtrVar(readItemInstance, true, IsGlobal(readItemInstance)) + dataLink.FieldName;
            }
            return null;
        }

        /// <summary>
        /// Returns the item's Value child when it has one, otherwise the item itself.
        /// </summary>
        public static ItemInstance GetAttrValueItem(ItemInstance item)
        {
            return item.FindChildByRefName("Value") ?? item;
        }

        /// <summary>
        /// Uses the nearest Controller ancestor if there is one. Otherwise it takes the task
        /// assigned to the enclosing declaration and resolves that task's controller recursively.
        /// Failing both, it uses the controller from the object's execution info, and returns null
        /// if nothing applies.
        /// </summary>
        public static ItemInstance GetItemController(ItemInstance item)
        {
            if (item == null)
                return null;

            var controller = item.FindParent(SelbeLiaTypes.Controller, false);
            if (controller != null)
            {
                return (ItemInstance)controller;
            }

            var typeOrProgram = CompileHelper.FindParentTypeOrObjectDeclaration(item);
            var task = GetAssignedTask(typeOrProgram);
            if (task != null)
                return GetItemController(task);

            var mainObj = FindObjectParent(item);
            if (mainObj != null)
            {
                var execInfo = POUConfigCreatorHlp.GetObjectExecutionInfo(mainObj);
                return execInfo.Controller;
            }
            return null;
        }

        /// <summary>
        /// An item counts as linked when it has a ReadValue or Reference link in either direction,
        /// or when its Historizing property is true.
        /// </summary>
        private static bool ItemHasLinks(ItemInstance item)
        {
            if (item == null)
                return false;
            if (item.FollowLink(SchemeLinks.ReadValue, LinkDirection.Forward).Any())
                return true;
            if (item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).Any())
                return true;
            if (item.FollowLink(SchemeLinks.ReadValue, LinkDirection.Backward).Any())
                return true;
            if (item.FollowLink(CommonLinks.Reference, LinkDirection.Backward).Any())
                return true;
            if (item.GetPropertyValue<Bool>(SchemeProperties.Historizing))
                return true;
            return false;
        }

        /// <summary>
        /// A channel is used when it has links itself, or when its Input subtree (unless AccessType
        /// is Output) or its Output subtree (unless AccessType is Input) has any. For example, an
        /// Input-only channel checks only Input and its children.
        /// </summary>
        public static bool ChannelIsUsed(ItemInstance channel)
        {
            if (ItemHasLinks(channel))
                return true;
            var at = channel.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
            if (at != AccessTypes.Output)
            {
                var channelInput = channel.FindChildByRefName("Input");
                if (channelInput != null)
                {
                    if (ItemHasLinks(channelInput) || channelInput.GetAllChilds(false).Any(ItemHasLinks))
                    {
                        return true;
                    }

                }
            }
            if (at != AccessTypes.Input)
            {
                var channelInput = channel.FindChildByRefName("Output");
                if (channelInput != null)
                {
                    if (ItemHasLinks(channelInput) || channelInput.GetAllChilds(false).Any(ItemHasLinks))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

    }


}

using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.FunctionBlocks;
using TranslatorST.Statement;
using TranslatorST.Var;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library.Extensions;
using System.Threading.Tasks;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Properties;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
    /// <summary>
    /// Stateless helper; every member works only on its arguments and on the project tree reachable
    /// from them.
    /// </summary>
    public static class POUConfigCreatorHlp
    {
        /// <summary>
        /// One group of GetTaskPrograms output: an owning item (controller, object, channel or I/O
        /// item) plus the items collected for it.
        /// </summary>
        public class ObjectProgramList
        {
            public ItemInstance ObjectItem;
            /// <summary>
            /// True when the owner itself is assigned to the requested task, as opposed to only
            /// contributing programs to it.
            /// </summary>
            public bool ObjectAssigned = true;
            /// <summary>
            /// Programs, alarm usages or the owner item itself, in the order they were found.
            /// </summary>
            public List<ItemInstance> Programs = new List<ItemInstance>();
        }

        /// <summary>
        /// Search criteria passed unchanged down the recursive object walk; a null TaskExecutePlace
        /// disables task filtering and a null TaskInstance switches to matching by execution place
        /// only.
        /// </summary>
        private class ObjectSearchOptions
        {
            public ItemInstance Controller { get; set; } // Для основного исполнения объекта

            public ItemInstance TaskInstance { get; set; } // Для конкретной задачи

            public ExecutePlaces? TaskExecutePlace { get; set; } // Способ исполнения задачи
        }

        /// <summary>
        /// Result of GetObjectExecutionInfo; it is also passed down as parentInfo so children do
        /// not recompute their ancestors.
        /// </summary>
        public class ObjectExecutionInfo
        {
            /// <summary>
            /// Объект назначен контроллеру
            /// </summary>
            public ItemInstance Controller { get; set; }
            /// <summary>
            /// Явно назначенная на объекте задача ObjectSettings.TaskRef
            /// </summary>
            public ItemInstance ReferredTask { get; set; }
            /// <summary>
            /// Действующее назначение объекта задаче (объект может наследовать назначение задачи у родительских объектов)
            /// </summary>
            public ItemInstance Task { get; set; }
            /// <summary>
            /// Способ выполнения объекта назначенного в задачу
            /// </summary>
            public ExecutePlaces ExecutePlace { get; set; }
        }


        /// <summary>
        /// Получить программы назначенные задаче.
        /// </summary>
        /// <param name="taskInstance">Задача (контроллер, поток ввода-вывода, задача объекта)</param>
        /// <param name="taskPlace">Способ исполнения задачи.</param>
        /// <param name="getAll">Получить все программы. При true получим все не зависимо от способа исполнения</param>
        /// <returns></returns>
        public static List<ObjectProgramList> GetTaskPrograms(ItemInstance taskInstance, ExecutePlaces taskPlace, bool getAll = false)
        {
            // Shared across all groups so a program reachable from several owners is listed only
            // under the first one, the controller's group taking precedence.
            var allprogramsHash = new HashSet<ItemInstance>();
            var allProgramList = new List<ObjectProgramList>();

            // The controller is taken as the nearest Controller ancestor of the task, so the task
            // must live under a controller node.
            var controllerInstance = taskInstance.FindParent(SelbeLiaTypes.Controller);

            // Программы находящиеся в задаче контроллера
            var ctrlPrograms = new ObjectProgramList
            {
                ObjectItem = controllerInstance,
                ObjectAssigned = taskInstance.RefName == "MainTask",
            };
            // The controller counts as the task's own object only for the "MainTask" task, which
            // decides whether its default ObjectTask programs are included.
            foreach (var obj in GetObjectPrograms(controllerInstance, taskInstance, taskPlace, getAll, taskInstance.RefName == "MainTask"))
            {
                if (allprogramsHash.Add(obj))
                    ctrlPrograms.Programs.Add(obj);
            }
            // The controller group is kept for MainTask even when empty, so that task always has
            // at least one group.
            if (ctrlPrograms.Programs.Count != 0 || taskInstance.RefName == "MainTask")
                allProgramList.Add(ctrlPrograms);

            // For a Protocol task this yields the protocol, its I/O modules and channels;
            // otherwise it yields HMI object usages or the controller's objects with their
            // assignment flags.
            var ctrlObjectInstances = GetControllerObjects(taskInstance, controllerInstance, taskPlace);
            foreach (var obj in ctrlObjectInstances)
            {
                // Items of the ObjectInstance type have no program storage to scan; the item
                // itself becomes the only entry of its group.
                if (obj.Item1.ItemType.Is(SelbeLiaTypes.ObjectInstance))
                {
                    // Каналы добавляем только для основного исполнения
                    if (obj.Item2)
                    {
                        var chanPrograms = new ObjectProgramList
                        {
                            ObjectAssigned = obj.Item2,
                            ObjectItem = obj.Item1
                        };
                        chanPrograms.Programs.Add(obj.Item1);
                        allProgramList.Add(chanPrograms);
                    }
                    continue;
                }
                var objInst = obj.Item1;
                var objPrograms = GetObjectPrograms(objInst, taskInstance, taskPlace, getAll, obj.Item2);
                // Unassigned objects are kept only if some program of theirs still matches, for
                // example one explicitly bound to this task by its own task reference.
                if (obj.Item2 || (objPrograms != null && objPrograms.Count != 0))
                {
                    var objProg = new ObjectProgramList
                    {
                        ObjectAssigned = obj.Item2,
                        ObjectItem = objInst
                    };
                    // The Where filter adds each program to the shared hash as a side effect, so
                    // duplicates already taken by an earlier group are dropped here.
                    if (objPrograms != null)
                        objProg.Programs.AddRange(objPrograms.Where(allprogramsHash.Add));
                    allProgramList.Add(objProg);
                }
            }

            return allProgramList;
        }

        /// <summary>
        /// Flat list of everything under the controller that runs in ScreenTask: controller
        /// programs, assigned objects themselves, then each object's screen programs, with getAll
        /// including non-periodic programs.
        /// </summary>
        public static List<ItemInstance> GetItemsWithScreenExecution(ItemInstance controller)
        {
            var allProgramList = new List<ItemInstance>();

            // A null task makes GetObjectPrograms match by execution place; isObjectTask false
            // means ObjectTask programs of the controller are not included.
            var mainObjPrograms = GetObjectPrograms(controller, null, ExecutePlaces.ScreenTask, true, false);
                allProgramList.AddRange(mainObjPrograms);

            var ctrlObjectInstances = GetAllControllerObjects(controller, ExecutePlaces.ScreenTask);
            // Objects are added themselves only when they matched ScreenTask through
            // IsObjectAssignedToExecutePlace.
            allProgramList.AddRange(ctrlObjectInstances.Where(o => o.Item2).Select(t => t.Item1));// Добавляем объекты которые назначены сдействующей задаче
            
            // Every object of the controller is scanned, assigned or not, because a program can
            // carry the ScreenTask place even when its object runs elsewhere.
            foreach (var obj in ctrlObjectInstances)
            {
                var objInst = obj.Item1;
                var objPrograms = GetObjectPrograms(objInst, null, ExecutePlaces.ScreenTask, true, obj.Item2);
                    allProgramList.AddRange(objPrograms);
            }

            return allProgramList;
        }

        /// <summary>
        /// Returns (object, assignedToTask) pairs for objects belonging to the controller, in
        /// depth-first tree order; with both filters null every controller object is flagged true.
        /// </summary>
        public static List<Tuple<ItemInstance, bool>> GetAllControllerObjects(ItemInstance controller, ExecutePlaces? taskPlace = null, ItemInstance taskInstance = null)
        {
            // Objects are always searched from the project's "ObjectRoot", not from the
            // controller, since the assignment to a controller is resolved per object.
            var objctrl = controller.ProjectInstance.RootItem.FindChildByRefName("ObjectRoot");
            var objectInstances = new List<Tuple<ItemInstance, bool>>();
            var objSearchOptions = new ObjectSearchOptions {Controller = controller, TaskInstance = taskInstance, TaskExecutePlace = taskPlace};
            GetAllTaskObjectsImpl(objectInstances, objSearchOptions, objctrl);
            return objectInstances;
        }
        /// <summary>
        /// Distinct function-block variables invoked by the program, including those of called
        /// programs, collected recursively.
        /// </summary>
        public static List<IFunctionBlockVar> GetProgramsAndObjectsFB(Program program, ProjectInstance projectInstance)
        {
            var calledPous = new HashSet<IFunctionBlockVar>();
            AddCalledPous(program, calledPous, projectInstance);
            return calledPous.ToList();
        }

        /// <summary>
        /// Every ObjectInstance item under the project's "ObjectRoot", regardless of controller.
        /// </summary>
        public static List<ItemInstance> GetTaskObjectInstances(ItemInstance controller, ExecutePlaces? taskPlace = null)
        {
            var objctrl = controller.ProjectInstance.RootItem.FindChildByRefName("ObjectRoot");
            return objctrl.GetUngrouppedChildElements(SelbeLiaTypes.ObjectInstance, true).ToList();
        }

        /// <summary>
        /// Resolves a variable name to its tree item by looking first in the parent's "Parameters",
        /// then in its "Declarations", then in the global tree.
        /// </summary>
        public static ItemInstance GetVarinst(ItemInstance parent, string varName, ProjectInstance projectInstance)
        {
            ItemInstance retVal = null;
            if (parent.IsValid)
            {
                var isAlarm = parent.ItemType.Is(SchemeTypes.AlarmUsage);
                var parameters = parent.FindChildByRefName("Parameters");
                // varName is passed by reference, so the lookup may rewrite it and the later
                // lookups use the rewritten name; the alarm flag changes how the path is resolved
                // for alarm usages.
                retVal = ItemInstance.FindChildByAbsolutePath(parameters, ref varName, CompilePOUHlp.AdaptST, isAlarm);
                if (retVal == null)
                {
                    parameters = parent.FindChildByRefName("Declarations");
                    if (parameters != null)
                        retVal = ItemInstance.FindChildByAbsolutePath(parameters, ref varName, CompilePOUHlp.AdaptST, isAlarm);
                }
            }
            // The global fallback also runs when the parent is not valid; a null projectInstance
            // falls back to the parent's own project.
            return retVal ?? CompilePOUHlp.FindGlobalTreeID(varName, projectInstance ?? parent.ProjectInstance);
        }

        /// <summary>
        /// Maps a type to the category string "Struct", "Array" or "Variable"; structure is checked
        /// before array.
        /// </summary>
        public static string GetVarVMInfoType(IType type)
        {
            if (type.Is<StructureType>())
                return "Struct";
            if (type.Is<ArrayType>())
                return "Array";
            return "Variable";
        }

        /// <summary>
        /// Types that can print themselves give their full ST name; otherwise the plain name is
        /// used, and null when type is null.
        /// </summary>
        public static string GetVarVMInfoSTType(IType type)
        {
            if (type is ITypePrinter printer)
                return printer.FullTypeName;
            return type?.Name;
        }

        private static List<Tuple<ItemInstance, bool>> GetControllerObjects(ItemInstance taskInstance, ItemInstance controller, ExecutePlaces taskPlace)
        {
            var objects = new List<Tuple<ItemInstance, bool>>();
            // A Protocol item acting as the task is treated as an I/O module task.
            var isIOModuleTask = taskInstance.ItemType.Is(SelbeLiaTypes.Protocol);
            //реальные task не бывают в 'ini', выполняться такая задача может в ini, но по факту... реально назначение происходит в главную задачу контроллера
            if (isIOModuleTask)
                AddIOModules(objects, taskInstance);
            else
                AddControllerObjects(objects, taskInstance, controller, taskPlace);
            return objects;
        }

        /// <summary>
        /// Everything under an I/O task counts as assigned: the protocol first, its own channels,
        /// then each I/O module followed by its channels.
        /// </summary>
        private static void AddIOModules(List<Tuple<ItemInstance, bool>> objects, ItemInstance taskInstance)
        {
            objects.Add(Tuple.Create(taskInstance, true));
            objects.AddRange(taskInstance.GetUngrouppedChildElements(SelbeLiaTypes.Channel).Select(c => Tuple.Create(c, true)));
            foreach (var module in taskInstance.GetUngrouppedChildElements(SelbeLiaTypes.IOModule))
            {
                objects.Add(Tuple.Create(module, true));
                objects.AddRange(module.GetUngrouppedChildElements(SelbeLiaTypes.Channel).Select(c => Tuple.Create(c, true)));
            }
        }

        /// <summary>
        /// When the project has an HMI views root, the HMI object usages are returned instead of
        /// the controller's object tree and the controller is not consulted.
        /// </summary>
        private static void AddControllerObjects(List<Tuple<ItemInstance, bool>> objects, ItemInstance taskInstance, ItemInstance controller, ExecutePlaces taskPlace)
        {
            var hmiView = taskInstance.ProjectInstance.RootItem.GetUngrouppedChildElements(SelbeLiaTypes.PanelHMIViewsRoot, true).FirstOrDefault();
            if (hmiView != null)
                hmiView.NavigateChildsWithCondition(item =>
                {
                    // Returning false for any other item type keeps the walk within views and view
                    // roots.
                    if (!item.ItemType.Is(SelbeLiaTypes.PanelHMIView) && !item.ItemType.Is(SelbeLiaTypes.PanelHMIViewsRoot))
                        return false;
                    // HMI object usages are always flagged as assigned.
                    objects.AddRange(item.GetUngrouppedChildElements(SelbeLiaTypes.PanelHMIObjectUsage).Select(c => Tuple.Create(c, true)));
                    return true;
                });
            else
                objects.AddRange(GetAllControllerObjects(controller, taskPlace, taskInstance));
        }

        /// <summary>
        /// Depth-first walk filling list with (item, assigned) pairs; parentInfo avoids
        /// re-resolving ancestors and parentAssignedTask carries the parent's match down to
        /// children.
        /// </summary>
        private static void GetAllTaskObjectsImpl(List<Tuple<ItemInstance, bool>> list, ObjectSearchOptions objSearchOptions, ItemInstance objectRoot, ObjectExecutionInfo parentInfo = null, bool parentAssignedTask = false)
        {
            // Children are both objects and tags; their execution settings differ, so tags are
            // handled separately.
            foreach (var obj in objectRoot.GetUngrouppedChildElements(SelbeLiaTypes.ObjectOrTagBase))
            {
                // Only items whose type is exactly Tag take this branch; tags are not searched
                // further down.
                if (obj.ItemType == SelbeLiaTypes.Tag)
                {
                    if (parentAssignedTask)
                        list.Add(Tuple.Create(obj, true));
                    continue;
                }
                //Если объект отключен, то дочерние будут также отключены, и ищем дальше
                var disableExecution = obj.GetPropertyValue<bool>(SchemeProperties.ObjectDisableExecutionProperty);
                // A disabled object is skipped together with its whole subtree.
                if (disableExecution)
                    continue;

                var objCtrl = objSearchOptions.Controller;

                // Passing the parent's info means the effective task inherited from a parent is
                // resolved once per level.
                var objInfo = GetObjectExecutionInfo(obj, parentInfo);

                var objControllerAssigned = objInfo.Controller == objCtrl;
                var assignedTask = IsObjAssignedToTask(objSearchOptions, objInfo, objControllerAssigned, parentAssignedTask);

                // Objects of other controllers are not listed, yet the walk still descends into
                // them because a child can be bound directly to this controller.
                if (objControllerAssigned)
                    list.Add(Tuple.Create(obj, assignedTask));

                // The child's assignment result becomes the parent flag for its own children; for
                // tags this means they are listed only under an assigned object.
                GetAllTaskObjectsImpl(list, objSearchOptions, obj, objInfo, assignedTask);
            }
        }


        /// <summary>
        /// Resolves an object's controller and task with this precedence: explicit references, then
        /// inheritance from the parent object, then the main controller and its default task for
        /// the object's execution place.
        /// </summary>
        public static ObjectExecutionInfo GetObjectExecutionInfo(ItemInstance obj, ObjectExecutionInfo parentInfo = null)
        {
            // The execution place is read from the object's own property and is never inherited.
            var execPlace = obj.GetPropertyValue<ExecutePlaces>(SchemeProperties.ExecutePlaceProperty);

            var objSettings = obj.FindChildByRefName("Settings");

            var directAssignedTask = GetObjTaskIfDirectAssigned(objSettings);
            var referredTask = directAssignedTask;

            var directAssignedController = GetObjControllerIfDirectAssigned(objSettings);
            var actualController = directAssignedController;

            // Explicit controller and task must agree, otherwise the object cannot be placed and
            // an exception is thrown.
            if (directAssignedController != null // Объект отнесен явно к контроллеру
                && directAssignedTask != null // И явно назначен задаче
                && !directAssignedController.IsChild(directAssignedTask))
                // Но этот контроллер не содержит назначенную задачу
                throw new InvalidOperationException($"Конфликт назначения объекта {obj.FullName} " + 
                    $"в узел {directAssignedController.FullName} и задачу {directAssignedTask.FullName}. " + 
                    $"Задача должна находиться в том же узле.");

            // Without a supplied parent info the parent chain is resolved recursively up to the
            // topmost object, which costs one resolution per ancestor level.
            var parentObj = parentInfo;
            if (parentObj == null)
            {
                // The search starts from obj.Parent so the object is not found as its own parent.
                var parentItem = obj.Parent?.FindParent(SelbeLiaTypes.Object);
                parentObj = parentItem != null ? GetObjectExecutionInfo(parentItem, null) : null;
            }

            // Only ObjectTask objects without any explicit reference inherit the parent's task;
            // for example a child with no settings under a parent resolved to task T also gets T.
            if (directAssignedTask == null //Задача не назначена явно
                && execPlace == ExecutePlaces.ObjectTask   //Выполнение объекта -- В задаче контроллера
                && directAssignedController == null //Объект не имеет явно назначенного контроллера
                && parentObj != null // И есть родительский объект
            )
                // -> наследуем задачу от родительского объекта
                directAssignedTask = parentObj.Task;

            // With a task but no explicit controller, the controller is the one containing that
            // task, whether the task was explicit or inherited.
            if (actualController == null
                && directAssignedTask != null
            )
                // -> назначаем контроллер родительской задачи
                actualController = directAssignedTask.FindParent(SelbeLiaTypes.Controller);

            // Still no controller: take the parent's controller, or the project's main controller
            // for a top-level object.
            if (actualController == null)
                actualController = parentObj != null
                    ? parentObj.Controller
                    : SelbeLiaUtils.GetMainController(obj.ProjectInstance);

            // Anything left without a task is placed in the controller's default task for its
            // execution place; for example a top-level Init object gets the main controller's Init
            // task.
            if (actualController != null && directAssignedTask == null)
                directAssignedTask = AdapterUtils.GetMainControllerTask(actualController, execPlace); // Просто ставим в задачу контроллера

            // ReferredTask keeps only the explicit TaskRef, so callers can tell an explicit
            // binding from an inherited or default one.
            return new ObjectExecutionInfo()
            {
                Controller = actualController,
                ReferredTask = referredTask,
                Task = directAssignedTask,
                ExecutePlace = execPlace,
            };

        }

        /// <summary>
        /// Returns the first item linked by Reference from the "TaskRef" setting, or null when
        /// there are no settings, no TaskRef or no link.
        /// </summary>
        private static ItemInstance GetObjTaskIfDirectAssigned(ItemInstance objSettings)
        {
            var taskRefItem = objSettings?.FindChildByRefName("TaskRef");

            if (taskRefItem == null)
                return null;

            return taskRefItem.FollowLink(CommonLinks.Reference).FirstOrDefault();
        }
        /// <summary>
        /// Returns the first Reference target of "ControllerRef" only if it is a Controller, so a
        /// link to any other type counts as no explicit controller.
        /// </summary>
        private static ItemInstance GetObjControllerIfDirectAssigned(ItemInstance objSettings)
        {
            var controllerRef = objSettings?.FindChildByRefName("ControllerRef");

            var ctrl = controllerRef?.FollowLink(CommonLinks.Reference).FirstOrDefault();
            return ctrl != null && ctrl.ItemType.Is(SelbeLiaTypes.Controller) ? ctrl : null;
        }

        /// <summary>
        /// Dispatches the assignment test according to which search criteria were given.
        /// </summary>
        private static bool IsObjAssignedToTask(ObjectSearchOptions objSearchOptions, ObjectExecutionInfo objExecutionInfo, bool objControllerAssigned, bool parentAssignedTask)
        {
            var taskInstance = objSearchOptions.TaskInstance;
            var taskExecPlace = objSearchOptions.TaskExecutePlace;

            // An object of another controller is never assigned, whatever the task.
            if (!objControllerAssigned)
                return false;
            // No execution place requested: every object of the controller counts as assigned.
            if (!taskExecPlace.HasValue)
                return true;
            // No task given: match by execution place, using the parent's assignment to admit
            // ObjectTask objects.
            if (taskInstance == null)
                return IsObjectAssignedToExecutePlace(taskExecPlace.Value, objExecutionInfo, parentAssignedTask);
            return IsObjAssignedToTask(taskInstance, taskExecPlace.Value, objExecutionInfo);
        }

        /// <summary>
        /// Matching against a concrete task instance.
        /// </summary>
        private static bool IsObjAssignedToTask(ItemInstance taskInstance, ExecutePlaces taskExecPlace, ObjectExecutionInfo objExecutionInfo)
        {
            // An explicit task reference decides alone; the execution place is not checked then.
            var refTask = objExecutionInfo.ReferredTask;
            if (refTask != null)
                return taskInstance == refTask;
            // Otherwise the effective (inherited or default) task must be this very task.
            if (taskInstance != objExecutionInfo.Task)
                return false;
            var objExecPlace = objExecutionInfo.ExecutePlace;
            // ObjectTask objects run in whatever task they were resolved to, so they match any
            // execution place of that task.
            return objExecPlace == taskExecPlace || objExecPlace == ExecutePlaces.ObjectTask;
        }

        /// <summary>
        /// Matching by execution place when no concrete task is known.
        /// </summary>
        private static bool IsObjectAssignedToExecutePlace(ExecutePlaces taskExecPlace, ObjectExecutionInfo objExecutionInfo, bool parentAssignedTask)
        {
            var refTask = objExecutionInfo.ReferredTask;
            // Explicitly bound objects still take part in initialization, so they match Init
            // regardless of their own place.
            if (refTask != null && taskExecPlace == ExecutePlaces.Init)
                return true;
            var objExecPlace = objExecutionInfo.ExecutePlace;
            // Otherwise only unbound objects match: either their place equals the requested one,
            // or they are ObjectTask objects under an assigned parent; for example an ObjectTask
            // object under an assigned parent matches ScreenTask too.
            return refTask == null && (parentAssignedTask && objExecPlace == ExecutePlaces.ObjectTask || objExecPlace == taskExecPlace);
        }

        /// <summary>
        /// Collects the matching programs of one item; with a null task it matches by execution
        /// place, and isObjectTask tells whether the item itself belongs to the task, which admits
        /// its ObjectTask programs.
        /// </summary>
        public static List<ItemInstance> GetObjectPrograms(ItemInstance obj, ItemInstance taskInstance, ExecutePlaces taskExecPlace, bool getAll, bool isObjectTask)
        {
            var programList = new List<ItemInstance>();

            // A protocol whose driver id equals 30 contributes itself as a program entry.
            if (obj.ItemType.Is(SelbeLiaTypes.Protocol))
            {
                var driverId = obj.GetPropertyValue<int>(SelbeLiaProperties.DriverId);
                var isMIB = driverId == 30;
                if (isMIB)
                    programList.Add(obj);
            }

            // A controller keeps its programs directly; other objects keep them under "Resources".
            var kiaProgramStorage = obj.ItemType.Is(SelbeLiaTypes.Controller) 
                ? obj
                : obj.FindChildByRefName("Resources");
            // No storage: return what was collected so far, possibly just the protocol itself.
            if (kiaProgramStorage == null)
                return programList;

            var programStorage = kiaProgramStorage.FindChildByRefName("Programs");
            if (programStorage != null)
            {
                foreach (var prog in programStorage.UngroupedChilds)
                {
                    // Only POU types and POU declarations within objects are programs here; other
                    // children of "Programs" are ignored.
                    if (!prog.ItemType.Is(SchemeTypes.POUType) && !prog.ItemType.Is(SchemeTypes.POUDeclarationInObject))
                        continue;

                    var assignedTask = taskInstance == null
                        ? IsProgramAssignedToExecutePlace(prog, taskExecPlace, isObjectTask)
                        : IsProgramAssignedToTask(prog, taskInstance, taskExecPlace, isObjectTask);

                    // Non-periodic programs are skipped unless getAll is set.
                    var isExecute = IsProgramExecute(prog, getAll);

                    if (assignedTask && isExecute)
                        programList.Add(prog);
                }
            }

            // Alarm usages are initialized in the Init pass, and only for items that belong to the
            // task.
            if (taskExecPlace == ExecutePlaces.Init && isObjectTask)
            {
                var alarms = kiaProgramStorage.FindChildByRefName("Alarms");
                if (alarms != null)
                    programList.AddRange(alarms.UngroupedChilds
                        .Where(child => child.ItemType.Is(SchemeTypes.AlarmUsage)));
            }

            return programList;
        }

        /// <summary>
        /// Decides whether a program runs in the given task.
        /// </summary>
        private static bool IsProgramAssignedToTask(ItemInstance fb, ItemInstance taskInstance, ExecutePlaces taskExecPlace, bool isObjectTask)
        {
            // A program bound explicitly to a task matches only that task.
            var programTask = AdapterUtils.GetAssignedTask(fb);

            if (programTask != null)
                return programTask == taskInstance;

            var prgExecutePlace = fb.GetPropertyValue<ExecutePlaces>(SchemeProperties.ExecutePlaceProperty);

            // Screen programs match only screen tasks, whichever task instance is asked for.
            if (prgExecutePlace == ExecutePlaces.ScreenTask)
                return taskExecPlace == ExecutePlaces.ScreenTask;

            var isMainTask = taskInstance.RefName == "MainTask";

            // Init programs run only in the controller's "MainTask" during Init; for example an
            // Init program asked for with another task instance is rejected.
            if (prgExecutePlace == ExecutePlaces.Init)
                return isMainTask && taskExecPlace == ExecutePlaces.Init;

            // Remaining programs follow their object: included only if the object is part of the
            // task.
            return isObjectTask;
        }

        /// <summary>
        /// Execution-place counterpart of IsProgramAssignedToTask, used when no task instance is
        /// known.
        /// </summary>
        private static bool IsProgramAssignedToExecutePlace(ItemInstance fb, ExecutePlaces taskExecPlace, bool isObjectTask)
        {
            var programTask = AdapterUtils.GetAssignedTask(fb);

            // Explicitly bound programs are still included in the Init pass.
            if (programTask != null && taskExecPlace == ExecutePlaces.Init)
                return true;

            var prgExecutePlace = fb.GetPropertyValue<ExecutePlaces>(SchemeProperties.ExecutePlaceProperty);

            // Unbound programs match their own place, or ObjectTask when the owning item belongs
            // to the task.
            return programTask == null
                && ((isObjectTask && prgExecutePlace == ExecutePlaces.ObjectTask) || prgExecutePlace == taskExecPlace);
        }

        /// <summary>
        /// Periodic programs always qualify; other execute types only when getAll is set.
        /// </summary>
        private static bool IsProgramExecute(ItemInstance fb, bool getAll)
        {
            var fbExecuteType = fb.GetPropertyValue<FBExecuteTypes>(SchemeProperties.FBExecuteTypeProperty);

            return fbExecuteType == FBExecuteTypes.Periodic || getAll;
        }

        /// <summary>
        /// Adds to pous the FB variables called by program; called programs are recursed into,
        /// object FBs are wrapped with their tree item.
        /// </summary>
        private static void AddCalledPous(Program program, HashSet<IFunctionBlockVar> pous, ProjectInstance projectInstance)
        {
            // The program's Tag is expected to hold its tree item; it is the parent used to
            // resolve called instance names.
            var progTag = (ItemInstance)program.Tag;

            // A program without a body yields no calls.
            var progBody = program.FunctionBlockBody != null ? program.FunctionBlockBody.AsStatementList()
                : new List<Statement>();

            var calledFBs = new List<FormalFBInvokation>();

            // Only top-level FB calls and calls directly inside the THEN branch of an IF statement
            // are collected; other statements are not scanned.
            foreach (var stmnt in progBody)
            {
                if (stmnt is FormalFBInvokation)
                {
                    calledFBs.Add((FormalFBInvokation)stmnt);
                }
                else if (stmnt is IfStatemnet)
                {
                    var ifThen = ((IfStatemnet)stmnt).IfThen;
                    // The THEN branch is reached through a decorator around the IF-THEN part, and
                    // its statement is turned into a list.
                    var thenStmnt = ((IfStatemnet.IfThenStatement)((StatementDecorator)ifThen).Statement).Then;
                    var thenList = thenStmnt.AsStatementList();

                    calledFBs.AddRange(thenList.OfType<FormalFBInvokation>());
                }
            }

            // Any exception while handling one call is caught, so the remaining calls are still
            // processed.
            foreach (var fbCall in calledFBs)
            {
                try
                {
                    var instaceVar = fbCall.FunctionBlockVar;

                    // Already collected variables are skipped, which also stops recursion for
                    // programs seen before.
                    if (pous.Contains(instaceVar))
                        continue;

                    var pouType = instaceVar.FunctionBlock;

                    // Non-program FBs are kept only when they resolve to an object POU declaration
                    // or an alarm usage.
                    if (!(pouType is Program))
                    {
                        var objinst = GetVarinst(
                            progTag,
                            instaceVar.Name,
                            projectInstance);

                        if (objinst == null ||
                            !(objinst.ItemType.Is(SchemeTypes.POUDeclarationInObject)
                                || objinst.ItemType.Is(SchemeTypes.AlarmUsage)))
                        {
                            continue;
                        }

                        // The instance variable is replaced by a wrapper whose Tag carries the
                        // resolved tree item.
                        var anyTag = new AnyVarOfFunctionBlock(program, instaceVar.Name);
                        anyTag.Tag = objinst;
                        instaceVar = anyTag;
                    }

                    // Added before recursing, so a program calling itself or its caller is not
                    // expanded again.
                    pous.Add(instaceVar);


                    if (pouType is Program prog)
                    {
                        // The called program's Tag is copied onto the variable and is what the
                        // recursive call uses to resolve its own instance names.
                        instaceVar.Tag = pouType.Tag;
                        AddCalledPous(prog, pous, projectInstance);
                    }


                }
                catch
                {
                }
            }
        }
    }
}

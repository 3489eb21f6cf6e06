/*
 * Builds, merges and runs the commands that services attached to an instance expose, for one
 * instance or for a whole selection. A command list is built from every ServiceBase's commands,
 * plus commands pulled in from other instances named in the config's MergedCommands and located
 * through FindInstanceByRefname; for several selected instances the list is cut down to commands
 * all of them share by display name. Execution goes through ResolveCommand, which collects
 * matching commands from the instance's services, a merged instance's and the project's, then
 * ExecSelected or ExecuteCommand runs them inside an ActionManager transaction. Per instance, the
 * service subscribes to drag-over in OnInstanceAttached, unsubscribes in Dispose, and caches its
 * default commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using System.Linq;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Linq;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.Commands
{
    [global::System.ComponentModel.DisplayName("Команды")]
    [ServiceDefinition(typeof (ItemCommandsPresenterServiceConfig))]
    public class ItemCommandsPresenterService : ServiceBase, IDisposable
    {
        /// <summary>
        /// Holds the result of the most recent read of MergedCommands; the property recomputes it
        /// on every read.
        /// </summary>
        private Command[] _mergedCommands;
        #region Служебная информация

        #region Приватные поля

        /// <summary>
        /// Default command per service, built on first read of DefaultCommands and not rebuilt
        /// anywhere in this class.
        /// </summary>
        private Dictionary<ServiceBase, Command> _defaultCommand;
        /// <summary>
        /// Cached answer of HasDefaultAction; a null value means the answer is still unknown and
        /// will be computed again on the next read.
        /// </summary>
        private bool? _hasDefaultAction;

        #endregion //Приватные поля

        #region Методы
        /// <summary>
        /// The base call runs first so Instance is set before its drop target is used; Dispose
        /// removes this same handler and so needs Instance to still be set.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            if(Instance.DropTargetService != null)
                Instance.DropTargetService.DragOver += ServDragOverPreview;
        }

        /// <summary>
        /// Forwards drag-over to each instance whose commands are merged in, so they can take part
        /// in judging a drop onto this instance; nothing is forwarded when DenyDrop is set or no
        /// merged commands are configured.
        /// </summary>
        private void ServDragOverPreview(object sender, DragEventArgs e)
        {
            if(Config.MergedCommands != null && !Config.DenyDrop)
            {
                foreach(MergedCommand command in Config.MergedCommands)
                {
                    var mergedTarget = FindInstanceByRefname(Instance, command);
                    if(mergedTarget != null && mergedTarget.DropTargetService != null)
                    {
                        mergedTarget.DropTargetService.OnDragOver(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates the two lists into a new list with no removal of duplicates, treating a
        /// null list as empty. Example: [A, B] and null give [A, B]; [A] and [A] give [A, A]; two
        /// nulls give an empty list.
        /// </summary>
        public static List<Command> MergeCommands(List<Command> list1, List<Command> list2)
        {
            var outList = new List<Command>();

            if(list1 == null && list2 == null)
                return outList;
            if(list1 == null)
            {
                outList.AddRange(list2);
                return outList;
            }
            if(list2 == null)
            {
                outList.AddRange(list1);
                return outList;
            }
            outList.AddRange(list1);
            outList.AddRange(list2);
            return outList;
        }

        #endregion //Methods

        #endregion //Служебная информация

        #region Свойства

        /// <summary>
        /// Not cached: every read walks all services again, so callers in a loop should read it
        /// once.
        /// </summary>
        public Command[] MergedCommands
        {
            get
            {
                _mergedCommands = GetMergedCommands();
                return _mergedCommands;
            }
        }

        public ItemCommandsPresenterServiceConfig Config => (ItemCommandsPresenterServiceConfig)ServiceConfig;

        #endregion //Свойства

        #region Методы получения команд

        /// <summary>
        /// Takes only Browsable commands from all services and sorts by Order; OrderBy is stable,
        /// so commands with equal Order keep the order of their services.
        /// </summary>
        private Command[] GetMergedCommands()
        {
            var resultCollection = new List<Command>();
            var srv = Instance.Services.OfType<ServiceBase>();
            foreach (var serviceBase in srv)
            {
                var commands = serviceBase.Commands;
                foreach (var command in commands)
                {
                    if (command.Browsable)
                    {
                        resultCollection.Add(command);
                    }
                }
            }
            return resultCollection.OrderBy(c => c.Order).ToArray();
        }

        /// <summary>
        /// Keeps the visual selection's commands whose CommandName also occurs among the item
        /// selection's commands, in visual order, each visual command at most once. Example: items
        /// give {Copy, Delete}, visuals give {Delete, Rotate}; the result is [Delete], taken from
        /// the visual side.
        /// </summary>
        public static List<Command> OverrideMergedCommands(IList selection, IList visualselection)
        {
            var mergedCommands = new List<Command>();
            var items = GetMergedCommands(selection);
            var visuals = GetMergedCommands(visualselection);
            foreach (var vis in visuals)
            {
                foreach (var item in items)
                {
                    if (item.CommandName == vis.CommandName)
                    {
                        mergedCommands.Add(vis);
                        break;
                    }
                }
            }
            return mergedCommands;
        }

        

        /// <summary>
        /// Resolves where a merged command lives: the special path "project" maps to the project
        /// instance, any other path is looked up with Path.FindOne relative to an item or visual
        /// instance. Instances of any other kind are returned unchanged. Callers check the result
        /// for null before using it.
        /// </summary>
        public static InstanceBase FindInstanceByRefname(InstanceBase inst, MergedCommand command)
        {
            InstanceBase retInst = inst;
            if (inst is ItemInstance)
            {
                if (command.PathString == "project")
                {
                    retInst = ((ItemInstance)inst).ProjectInstance;
                }
                else
                {
                    retInst = command.Path.FindOne(inst as ItemInstance);
                }
            }
            else if (inst is VisualInstance)
            {
                if (command.PathString == "project")
                {
                    retInst = ((VisualInstance)inst).ProjectInstance;
                }
                else
                {
                    var selectedVisual = command.Path.FindOne(inst as VisualInstance);
                    retInst = selectedVisual;
                }
            }
            return retInst;
        }

        /// <summary>
        /// Returns the instance's own commands from every service, without the Browsable filter,
        /// plus commands merged from other instances. The method calls itself on each merged
        /// instance, so chains of merges are followed. A merged command is only taken when the
        /// target instance has its own presenter service.
        /// </summary>
        private static List<Command> GetAllItemCommands(InstanceBase inst)
        {
            var commandsList = new List<Command>();

            foreach (var serviceBase in inst.Services.OfType<ServiceBase>())
            {
                commandsList.AddRange(serviceBase.Commands);
            }
            // Names recorded under NewCommandName as merges are applied during this call.
            var addedCommands = new List<string>();
            var cps = inst.GetService<ItemCommandsPresenterService>();
            if(cps?.Config.MergedCommands != null)
            {
                foreach(var mergedCommand in cps.Config.MergedCommands)
                {
                    var mergedInstance = FindInstanceByRefname(inst, mergedCommand);
                    if(mergedInstance != null)
                    {
                        var p = mergedInstance.GetService<ItemCommandsPresenterService>();
                        if(p != null)
                        {
                            // Finds the command named CommandName on the merged instance; mergeTo
                            // below is the local command named NewCommandName that receives it.
                            var commandtomerge = GetAllItemCommands(mergedInstance).Where(c => c.CommandName == mergedCommand.CommandName).FirstOrDefault();
                            if(commandtomerge != null)
                            {
                                var mergeTo = commandsList.Where(c => c.CommandName == mergedCommand.NewCommandName).FirstOrDefault();
                                if(mergeTo != null && !addedCommands.Contains(mergedCommand.CommandName))
                                {
                                    var subc = mergeTo.SubCommands;
                                    mergeTo.SubCommands = null;
                                    if(mergeTo.SubCommands == null)
                                        mergeTo.SubCommands = subc;
                                }
                                if(!addedCommands.Contains(mergedCommand.NewCommandName))
                                    addedCommands.Add(mergedCommand.NewCommandName);
                                // Two outcomes. If the incoming command has subcommands and a
                                // local target exists, its subcommands are appended to the
                                // target's, skipping any whose DisplayName is already there.
                                // Otherwise a clone of the incoming command is added as a new
                                // top-level entry. Example: local Export has [PDF], incoming
                                // Export has [PDF, PNG]; the result is Export with [local PDF,
                                // PNG].
                                if((commandtomerge.SubCommands?.Length ?? 0) > 0 && mergeTo != null)
                                {
                                    var mergedList = new List<Command>();
                                    mergedList.AddRange(mergeTo.SubCommands ?? new Command[0]);
                                    foreach(var command in commandtomerge.SubCommands)
                                    {
                                        if(!mergedList.Select(n => n.DisplayName).ToList().Contains(command.DisplayName))
                                        {
                                            // Tagging with the MergedCommand makes the command run
                                            // on the merged instance: the ItemCommandWrap path of
                                            // ExecSelected reads CommandTarget to redirect there.
                                            command.CommandTarget = mergedCommand;
                                            mergedList.Add(command);
                                        }
                                    }
                                    mergeTo.SubCommands = mergedList.ToArray();
                                }
                                else
                                {
                                    // Also reached when a local target exists but the incoming
                                    // command has no subcommands; the clone then sits beside the
                                    // target as a separate entry.
                                    var subList = new List<Command>();
                                    var cmd = (Command)commandtomerge.Clone();
                                    if(cmd.SubCommands != null)
                                    {
                                        foreach(var subCommad in cmd.SubCommands)
                                        {
                                            subList.Add(subCommad);
                                            subCommad.CommandTarget = mergedCommand;
                                        }
                                    }
                                    cmd.SubCommands = subList.ToArray();
                                    // The clone and each of its subcommands carry the target, so
                                    // whichever level the user picks is redirected.
                                    cmd.CommandTarget = mergedCommand;
                                    commandsList.Add(cmd);
                                }
                            }
                        }
                    }
                }
            }
            return commandsList;
        }

        /// <summary>
        /// Uses List Contains, so a command matches by Equals; returns null when no service owns
        /// it.
        /// </summary>
        public static ServiceBase GetExecutor(InstanceBase inst, Command command)
        {
            return inst.Services.OfType<ServiceBase>().Where(service => service.Commands.Contains(command)).FirstOrDefault();
        }


        /// <summary>
        /// Starts from the first instance's commands in Order, then intersects with every instance
        /// in turn (the first included, which removes nothing). Example: A has {Copy, Paste, Align}
        /// and B has {Copy, Align}; the result is {Copy, Align}. Entries that are not InstanceBase
        /// are ignored; an empty or null selection gives an empty list.
        /// </summary>
        public static List<Command> GetMergedCommands(ICollection selection)
        {
            var commands = new List<Command>();
            if(selection == null)
                return commands;

            var first = selection.OfType<InstanceBase>().FirstOrDefault();
            if(first == null)
                return commands;
            var selCommandsList = new List<Command>();
            selCommandsList.AddRange(GetAllItemCommands(first));
            commands.AddRange(selCommandsList.OrderBy(c => c.Order));
            if(selection.Count > 1)
            {
                foreach(var instanceBase in selection.OfType<InstanceBase>())
                {
                    var subCommands = new List<Command>();
                    subCommands.AddRange(GetAllItemCommands(instanceBase));

                    MergeSubCommands(commands, subCommands);
                }
            }
            return commands;
        }

        /// <summary>
        /// Removes from comms, in place, every command with no match by DisplayName in commands,
        /// and returns the same list. For a group, the subcommands of both sides are intersected
        /// recursively; an empty intersection removes the group. The loop walks a snapshot
        /// (ToArray) so removing from comms during the loop is allowed.
        /// </summary>
        private static IList<Command> MergeSubCommands(IList<Command> comms, IEnumerable<Command> commands)
        {
            foreach(var command in comms.ToArray())
            {
                bool binded = false;
                foreach(var c in commands)
                {
                    if(c.DisplayName == command.DisplayName)
                    {
                        if(command.SubCommands != null && command.SubCommands.Length > 0)
                        {
                            // A group only pairs with a match that also has subcommands; if no
                            // such match follows, binded stays false and the group is removed
                            // below. Example: a group Align with [Left, Right] meeting a plain
                            // command Align is dropped.
                            if(c.SubCommands == null || c.SubCommands.Length == 0)
                                continue;
                            var tmp = MergeSubCommands(new List<Command>(command.SubCommands), new List<Command>(c.SubCommands));
                            if(tmp == null || tmp.Count == 0)
                            {
                                comms.Remove(command);
                            }
                            else
                            {
                                // Writes the intersected subcommands onto the command object
                                // itself, so the narrowed set is what later readers of that
                                // Command see.
                                command.SubCommands = tmp.ToArray();
                            }

                            binded = true;
                            break;
                        }
                        binded = true;
                        break;
                    }
                }
                if(!binded)
                {
                    comms.Remove(command);
                }
            }
            return comms;
        }

        /// <summary>
        /// Built once on first read; CanExecuteCommand is checked only at that moment, which is why
        /// ExecuteDefaultCommand checks again.
        /// </summary>
        public Dictionary<ServiceBase, Command> DefaultCommands
        {
            get
            {
                if(_defaultCommand == null)
                {
                    _defaultCommand = GetDefaultCommands();
                }
                return _defaultCommand;
            }
        }

        /// <summary>
        /// Keeps at most one default per service: the first IsDefault command that can run when the
        /// map is built. Entries are inserted in ascending Order, so enumeration meets lower Order
        /// first. An instance that is not attached gives an empty map.
        /// </summary>
        private Dictionary<ServiceBase, Command> GetDefaultCommands()
        {
            var defaultCommandsDictionary = new Dictionary<ServiceBase, Command>();
            if(Instance == null)
                return defaultCommandsDictionary;
            var srv = Instance.Services.OfType<ServiceBase>();
            foreach(var serviceBase in srv)
            {
                var comms = serviceBase.AllCommands.Where(c => c.IsDefault);
                foreach(var command in comms)
                {
                    if(serviceBase.CanExecuteCommand(command.CommandName, command.CommandParameter))
                    {
                        if(!defaultCommandsDictionary.ContainsKey(serviceBase))
                            defaultCommandsDictionary.Add(serviceBase, command);
                    }
                }
            }
            return defaultCommandsDictionary.OrderBy(c => c.Value.Order).ToDictionary(t => t.Key, t => t.Value);
        }

        /// <summary>
        /// A visual instance without defaults of its own takes its item's answer; when it has no
        /// item or that item has no presenter, the value is null, HasValue stays false, and the
        /// check runs again on the next read.
        /// </summary>
        public bool? HasDefaultAction
        {
            get
            {
                if(!_hasDefaultAction.HasValue)
                {
                    if(DefaultCommands.Count == 0)
                    {
                        if(Instance is VisualInstance)
                        {
                            _hasDefaultAction = ((VisualInstance)Instance).ItemInstance?.GetService<ItemCommandsPresenterService>()?.HasDefaultAction;
                        }
                        else
                        {
                            _hasDefaultAction = false;
                        }
                    }
                    else
                    {
                        _hasDefaultAction = true;
                    }
                }
                return _hasDefaultAction;
            }
        }

        /// <summary>
        /// Runs the lowest-Order default that can still run, through the static ExecuteCommand so
        /// it gets a transaction, and returns true; returns false when none can run.
        /// </summary>
        public bool ExecuteDefaultCommand()
        {
            if(Instance == null)
            {
                return false;
            }
            var result = false;

            using(new CursorChanger(false))
            {
                foreach(var defaultCommand in DefaultCommands)
                {
                    if(defaultCommand.Key.CanExecuteCommand(defaultCommand.Value.CommandName, defaultCommand.Value.CommandParameter))
                    {
                        ExecuteCommand(defaultCommand.Key, defaultCommand.Value.CommandName, defaultCommand.Value.CommandParameter);
                        return true;
                    }
                }
            }
            return result;
        }

        #endregion
        #region Методы

        /// <summary>
        /// A string goes to the string overload; anything else is cast to Command. Null is not a
        /// string, so it reaches the Command overload and gives an empty list; any other type makes
        /// the cast throw.
        /// </summary>
        public List<CommandContext> ResolveCommand(object Command, object parameter, string serviceName)
        {
            if(Command is string)
                return ResolveCommand((string)Command, parameter, serviceName);
            return ResolveCommand((Command)Command, parameter, serviceName);
        }

        /// <summary>
        /// Looks only in this instance's services, or the single named one (an unknown name gives
        /// null and is skipped). A match marked Override clears everything found before it, so it
        /// and later matches remain. Example: S1 has Copy, S2 has Copy with Override, S3 has Copy;
        /// the result is [S2, S3].
        /// </summary>
        public List<CommandContext> ResolveCommand(Command Command, object parameter, string serviceName)
        {
            var list = new List<CommandContext>();
            var _serviceBases = new List<ServiceBase>();

            if(!string.IsNullOrEmpty(serviceName))
                _serviceBases.Add(Instance.Services[serviceName] as ServiceBase);
            else
                _serviceBases.AddRange(Instance.Services.OfType<ServiceBase>());

            if(Command != null)
            {
                foreach(var service in _serviceBases)
                {
                    if(service != null)
                    {
                        var c = service.FindCommand(Command.CommandName);

                        if(c != null)
                        {
                            if(c.Override)
                            {
                                list.Clear();
                            }
                            list.Add(new CommandContext(service, c, parameter));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Same search as the Command overload, but also looks in the instance from a matching
        /// merged-command entry and then in the project instance. The search order is own services,
        /// merged instance, project; an Override match at any stage clears all contexts collected
        /// before it.
        /// </summary>
        public List<CommandContext> ResolveCommand(string Command, object parameter, string serviceName)
        {
            InstanceBase inst = Instance;
            InstanceBase mergedInstance = null;
            if(Config.MergedCommands != null)
            {
                var mergedCommand = Config.MergedCommands.Where(c => c.CommandName == Command).FirstOrDefault();
                if(mergedCommand != null)
                {
                    mergedInstance = FindInstanceByRefname(inst, mergedCommand);
                }
            }
            var list = new List<CommandContext>();
            var _serviceBases = new List<ServiceBase>();

            if(!string.IsNullOrEmpty(serviceName))
                _serviceBases.Add(inst.Services[serviceName] as ServiceBase);
            else
                _serviceBases.AddRange(inst.Services.OfType<ServiceBase>());

            if(mergedInstance != null)
            {
                if(!string.IsNullOrEmpty(serviceName))
                    _serviceBases.Add(mergedInstance.Services[serviceName] as ServiceBase);
                else
                    _serviceBases.AddRange(mergedInstance.Services.OfType<ServiceBase>());
            }


            foreach(var service in _serviceBases)
            {
                if(service != null)
                {
                    var c = service.FindCommand(Command);

                    if(c != null)
                    {
                        if(c.Override)
                        {
                            list.Clear();
                        }
                        list.Add(new CommandContext(service, c, parameter));
                    }
                }
            }


            // The project is searched for an item instance, and for a visual instance only when
            // that visual has an item; other instances get no project step.
            var ProjectInstance = (inst is ItemInstance) ? ((ItemInstance)inst).ProjectInstance :
                                       (inst is VisualInstance && ((VisualInstance)inst).ItemInstance != null) ? ((VisualInstance) inst).ProjectInstance : null;
            if(ProjectInstance != null)
            {
                _serviceBases = new List<ServiceBase>();

                if(!string.IsNullOrEmpty(serviceName))
                    _serviceBases.Add(ProjectInstance.Services[serviceName] as ServiceBase);
                else
                    _serviceBases.AddRange(ProjectInstance.Services.OfType<ServiceBase>());
                
                foreach(var service in _serviceBases)
                {
                    if(service != null)
                    {
                        var c = service.FindCommand(Command);

                        if(c != null)
                        {
                            if(c.Override)
                            {
                                list.Clear();
                            }
                            list.Add(new CommandContext(service, c, parameter));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns true at the first context for which method returns true. Delegate equality
        /// compares the target method, so when method is ExecCommand each context is first checked
        /// with CanExecCommand. The net effect is that only the first runnable context is executed,
        /// and a CanExecCommand check succeeds if any context can run.
        /// </summary>
        private static bool ExecSelected(ICollection<CommandContext> com, ExecDel method)
        {
            if (com != null && com.Count != 0)
            {
                foreach (var ctx in com)
                {
                    if (method != new ExecDel(ExecCommand) || CanExecCommand(ctx))
                    {
                        if (method(ctx))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Выполнение комманды
        /// </summary>
        /// <param name="context">Контекст комманды</param>
        /// <returns>Возращает true если была выполнена хотя бы одна комманда</returns>
        private delegate bool ExecDel(CommandContext context);

        /// <summary>
        /// A parameter given in the context wins over the command's default parameter. Always
        /// returning true makes ExecSelected stop after one run.
        /// </summary>
        private static bool ExecCommand(CommandContext context)
        {
            var parameter = context.CommandParameter ?? context.Command.CommandParameter;
            ExecuteCommand(context.Owner, context.Command.CommandName, parameter);
            return true;
        }

        private static bool CanExecCommand(CommandContext context)
        {
            var parameter = context.CommandParameter ?? context.Command.CommandParameter;
            return context.Owner.CanExecuteCommand(context.Command.CommandName, parameter);
        }

        /// <summary>
        /// Finds an ActionManager from the executor's item, else from a visual's project, else from
        /// a ProjectService's project. A transaction is only opened when an item full name is
        /// known, so commands run on a project service or on a visual without an item get none. On
        /// an exception the transaction is rolled back and the exception is rethrown.
        /// </summary>
        public static object ExecuteCommand(ServiceBase executor, string commandName, object commandParameter)
        {
            using (new CursorChanger(false))
            {
                string itemFullName = null;
                ActionManager actionManager = null;
                var item = executor.Instance as ItemInstance;
                if (item != null)
                {
                    actionManager = item.ActionManager;
                    itemFullName = item.FullName;
                }
                if (actionManager == null)
                {
                    var visual = executor.Instance as VisualInstance;
                    if (visual != null)
                    {
                        actionManager = visual.ProjectInstance.ActionManager;
                        if (visual.ItemInstance != null)
                            itemFullName = visual.ItemInstance.FullName;
                    }
                }

                if (actionManager == null)
                {
                    var project = executor as ProjectService;
                    if (project != null)
                    {
                        actionManager = project.ProjectInstance.ActionManager;
                    }
                }

                Transaction transaction = null;
                var comm = executor.FindCommand(commandName);
                if ((actionManager != null) && (comm != null) && (itemFullName != null))
                {
                    // The transaction is named by the command's display name followed by the
                    // item's full name.
                    var transName = $"{comm.DisplayName} {itemFullName}";
                    transaction = actionManager.CreateTransaction(transName);
                }

                try
                {
                    var returnValue = executor.ExecuteCommand(commandName, commandParameter);
                    transaction?.Commit();
                    return returnValue;
                }
                catch (Exception)
                {
                    transaction?.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs a command on the project services of the visual's project. The command is given
        /// either as an ItemCommandWrap or as any object whose ToString is the command name. It
        /// matches by CommandName among each service's Commands and runs the first match through
        /// ExecuteCommand without a CanExecute check. Returns false when the visual has no item,
        /// the command is null or nothing matches.
        /// </summary>
        public static bool ExecProject(VisualInstance inst, object command, string serviceName)
        {
            if (inst.ItemInstance == null)
            {
                return false;
            }
            var project = inst.ProjectInstance;
            var commandname = "";
            object param = null;
            var comp = command as ItemCommandWrap;
            if (comp != null)
            {
                if (comp.Command != null)
                {
                    commandname = comp.Command.CommandName;
                }
                else
                {
                    commandname = "";
                }

                param = comp.CommandParameter;

                if (comp.Executor != null)
                    return comp.Executor.CanExecuteCommand(commandname, comp.CommandParameter);
            }
            else
            {
                if (command == null)
                {
                    return false;
                }
                commandname = command.ToString();
            }

            var _serviceBases = new List<ServiceBase>();

            if (!string.IsNullOrEmpty(serviceName))
                _serviceBases.Add(project.Services[serviceName] as ServiceBase);
            else
                _serviceBases.AddRange(project.Services.OfType<ServiceBase>());

            using (new CursorChanger(false))
            {
                foreach (var service in _serviceBases)
                {
                    if (service != null)
                    {
                        foreach (var serviceCommand in service.Commands)
                        {
                            if (serviceCommand.CommandName == commandname)
                            {
                                ExecuteCommand(service, serviceCommand.CommandName, param);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as ExecProject but over AllCommands. The first matching service decides the
        /// answer; other services are not tried even if that one refuses.
        /// </summary>
        public static bool CanExecProject(VisualInstance inst, object Command, string serviceName)
        {
            if (inst.ItemInstance == null)
            {
                return false;
            }
            var project = inst.ProjectInstance;
            if (project == null)
            {
                return false;
            }
            var senderCommand = "";
            object param = null;
            var comp = Command as ItemCommandWrap;
            if (comp != null)
            {
                if (comp.Command != null)
                {
                    senderCommand = comp.Command.CommandName;
                }
                else if (comp.Command == null)
                {
                    senderCommand = "";
                }
                else
                {
                    senderCommand = comp.Command.ToString();
                }
                param = comp.CommandParameter;
                if (comp.Executor != null)
                    return comp.Executor.CanExecuteCommand(senderCommand, comp.CommandParameter);
            }
            else
            {
                if (Command == null)
                {
                    return false;
                }
                senderCommand = Command.ToString();
            }

            var _serviceBases = new List<ServiceBase>();

            if (!string.IsNullOrEmpty(serviceName))
                _serviceBases.Add(project.Services[serviceName] as ServiceBase);
            else
                _serviceBases.AddRange(project.Services.OfType<ServiceBase>());
            foreach (var service in _serviceBases)
            {
                if (service != null)
                {
                    foreach (var serviceCommand in service.AllCommands)
                    {
                        if (serviceCommand.CommandName == senderCommand)
                        {
                            return service.CanExecuteCommand(serviceCommand.CommandName, param);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the same selection walk as ExecSelected, passing CanExecCommand instead of
        /// ExecCommand, so no transaction is opened and nothing runs. For a string command, every
        /// live selected instance that has a presenter must offer at least one runnable context. An
        /// empty selection gives false.
        /// </summary>
        public static bool CanExecSelected(IEnumerable<InstanceBase> selected, object Command, object param, string serviceName)
        {
            var selcount = selected.Count();
            if (selcount == 0)
                return false;
            bool res;
            if (Command is ItemCommandWrap)
                res = ExecSelected(selected, (ItemCommandWrap) Command, CanExecCommand, serviceName);
            else 
                res = Command != null && ExecSelected(selected, Command.ToString(), CanExecCommand, param, serviceName);

            return res;
        }

        /// <summary>
        /// Runs a command over a selection as one undoable step, with the undo manager taken from
        /// the first selected instance (for a visual, from its item). The transaction is committed
        /// only when execution reports success and is rolled back otherwise. An error thrown by
        /// Commit or Rollback is traced and swallowed, while an error from the command itself still
        /// propagates after the rollback.
        /// </summary>
        public static bool ExecSelected(IEnumerable<InstanceBase> selected, object Command, object param, string serviceName)
        {
            using (new CursorChanger(false))
            {
                var selcount = selected.Count();
                if (selcount == 0)
                    return false;

                // The description is the count followed by the text SelectionService gives for
                // that count; a single selection uses the instance's own ToString instead.
                var description = $"{selcount} {SelectionService.GetElementText(selcount)}";

                var firstSelected = selected.First();
                if (selcount == 1)
                    description = firstSelected.ToString();

                ActionManager actionManager = null;
                if (firstSelected is VisualInstance)
                {
                    if (((VisualInstance) firstSelected).ItemInstance != null)
                        actionManager = ((VisualInstance) firstSelected).ItemInstance.ActionManager;
                }
                else if (firstSelected is ItemInstance)
                {
                    actionManager = ((ItemInstance) firstSelected).ActionManager;
                }

                Transaction transaction = null;
                if (actionManager != null)
                {
                    // For a string command, the transaction name uses the ToString of the command
                    // the first instance's presenter resolves it to, not the raw name.
                    var commandString = Command.ToString();
                    string serviceCommand = null;
                    if (Command is ItemCommandWrap)
                    {
                        commandString = ((ItemCommandWrap)Command).Command.ToString();
                        serviceCommand = ((ItemCommandWrap)Command).Command.CommandName;
                    }
                    else if (Command is string)
                    {
                        serviceCommand = commandString;
                        InstanceBase inst = selected.FirstOrDefault();
                        if (inst != null)
                        {
                            var cps = inst.FindService<ItemCommandsPresenterService>(true);
                            if (cps != null)
                            {
                                var list = cps.ResolveCommand(commandString, null, serviceName);
                                if (list != null)
                                {
                                    var context = list.FirstOrDefault();
                                    if (context != null)
                                        commandString = context.Command.ToString();
                                }
                            }
                        }
                    }
                    // Before a delete, every loaded child of each selected item (or of a selected
                    // visual's item) gets OnBeforeDelete(false). This only happens when an
                    // ActionManager was found.
                    if (serviceCommand == "ApplicationCommands.Delete")
                    {
                        selected.OfType<ItemInstance>().Each(item =>
                        {
                            item.NavigateLoadedChilds(child =>
                            {
                                child.OnBeforeDelete(false);
                            }, true);
                        });
                        selected.OfType<VisualInstance>().Each(vis =>
                        {
                            vis.ItemInstance?.NavigateLoadedChilds(child =>
                            {
                                child.OnBeforeDelete(false);
                            }, true);
                        });
                    }
                    transaction = actionManager.CreateTransaction($"{commandString} {description}");
                }

                var result = false;
                try
                {
                    if (Command is ItemCommandWrap)
                    {
                        result = ExecSelected(selected, (ItemCommandWrap)Command, ExecCommand, serviceName);
                    }
                    else
                    {
                        result = Command != null &&
                            ExecSelected(selected, Command.ToString(), ExecCommand, param, serviceName);
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        try
                        {
                            if (result)
                                transaction.Commit();
                            else
                                transaction.Rollback();
                        }
                        catch (Exception ex)
                        {
                            TimedTrace.WriteException(ex);
                        }
                    }
                }
                return result;
            }
            
        }

        /// <summary>
        /// For each live selected instance, a command carrying CommandTarget is redirected to the
        /// merged instance it names, and that instance's own merged-command config may redirect it
        /// once more. The first instance whose resolved contexts all fail ends the walk with false.
        /// A Group command returns after the first instance it reaches. Instances without a
        /// presenter are skipped.
        /// </summary>
        private static bool ExecSelected(IEnumerable<InstanceBase> selected, ItemCommandWrap ComplexCommand, ExecDel method, string serviceName)
        {
            if(ComplexCommand == null)
            {
                return false;
            }

            foreach(var selectedInstace in selected)
            {
                if(selectedInstace != null && !selectedInstace.Disposed)
                {
                    InstanceBase currentInst = selectedInstace as InstanceBase;
                    object parameter = ComplexCommand.CommandParameter;
                    if(ComplexCommand.Command?.CommandTarget != null)
                    {
                        currentInst = FindInstanceByRefname(currentInst, ComplexCommand.Command.CommandTarget);
                        if(currentInst == null)
                            return false;
                        // With a MergedParameter, the parameter becomes a pair. Example:
                        // CommandParameter 5 and MergedParameter "x" give object[] { 5, "x" }.
                        if(!String.IsNullOrEmpty(ComplexCommand.Command.CommandTarget.MergedParameter))
                            parameter = new object[] { ComplexCommand.CommandParameter, ComplexCommand.Command.CommandTarget.MergedParameter };
                        var cps = currentInst.GetService<ItemCommandsPresenterService>();
                        if(cps.Config.MergedCommands != null)
                        {
                            var mergedConfigCommand = cps.Config.MergedCommands.Where(c => c.CommandName == ComplexCommand.Command.CommandName).FirstOrDefault();
                            if(mergedConfigCommand != null)
                            {
                                currentInst = FindInstanceByRefname(currentInst, mergedConfigCommand);
                                if(!String.IsNullOrEmpty(mergedConfigCommand.MergedParameter))
                                    parameter = new object[] { ComplexCommand.CommandParameter, mergedConfigCommand.MergedParameter };
                            }
                        }
                        else if(currentInst is VisualInstance)
                        {
                            var cpsvis = ((VisualInstance)currentInst).ItemInstance.GetService<ItemCommandsPresenterService>();
                            if(cpsvis.Config.MergedCommands != null)
                            {
                                var mergedConfigCommand = cpsvis.Config.MergedCommands.Where(c => c.CommandName == ComplexCommand.Command.CommandName).FirstOrDefault();
                                if(mergedConfigCommand != null)
                                {
                                    currentInst = FindInstanceByRefname(currentInst, mergedConfigCommand);
                                    if(!String.IsNullOrEmpty(mergedConfigCommand.MergedParameter))
                                        parameter = new object[] { ComplexCommand.CommandParameter, mergedConfigCommand.MergedParameter };
                                }
                            }
                        }
                    }
                    if(currentInst == null)
                    {
                        return false;
                    }
                    var commandsPresenter = currentInst.GetService<ItemCommandsPresenterService>();
                    if(commandsPresenter != null)
                    {
                        // ResolveCommand finds the contexts on the final instance, and
                        // ExecSelected runs or checks them with method.
                        if (!ExecSelected(commandsPresenter.ResolveCommand(ComplexCommand.Command, parameter, serviceName), method))
                            return false;
                        if(ComplexCommand.Command.CommandType == CommandType.Group)
                        {
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same walk for a command given by name. A parameter whose text equals CommandType.Group's
        /// name marks a group, so the walk stops after the first instance that succeeds. An empty
        /// name gives false.
        /// </summary>
        private static bool ExecSelected(IEnumerable<InstanceBase> selected, string Command, ExecDel method,
                                         object param, string serviceName)
        {
            if(string.IsNullOrEmpty(Command))
            {
                return false;
            }

            foreach(var selectedInstace in selected)
            {
                if (selectedInstace != null && !selectedInstace.Disposed)
                {
                    var commandsPresenter = selectedInstace.GetService<ItemCommandsPresenterService>();
                    if(commandsPresenter != null)
                    {
                        if (!ExecSelected(commandsPresenter.ResolveCommand(Command, param, serviceName), method))
                            return false;
                        if (param != null)
                        {
                            if (param.ToString() == CommandType.Group.ToString())
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Removes the handler added in OnInstanceAttached; Instance must still be set when this
        /// runs.
        /// </summary>
        public void Dispose()
        {
            if(Instance.DropTargetService != null)
                Instance.DropTargetService.DragOver -= ServDragOverPreview;
        }
    }
}

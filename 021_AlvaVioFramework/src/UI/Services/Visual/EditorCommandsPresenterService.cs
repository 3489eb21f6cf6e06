/*
 * Binds a set of editing commands to the WPF element of a visual instance and routes each one to
 * framework services: ItemCommandsPresenterService, the project SelectionService, or a service
 * found on the instance such as ClipboardService, FindService, FocusService, ScaleService or
 * ActionManager. OnInstanceAttached adds the bindings once the element exists. The static handlers
 * resolve the instance from the sender's DataContext or the event source. Most clipboard, delete,
 * duplicate and find handlers call virtual On* methods through GetThisService, so a subclass can
 * change one command. ExecSelectedCommand and its enabled check parse the same parameter grammar
 * and must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.ComponentModel.Design;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;
using AlvaVio.Library.Gui;
using System.IO.Packaging;
using System.Windows.Interop;
using AlvaVio.Framework.UI.Properties;
using Microsoft.Win32;
using SelbeLia.Scheme;
using System.Windows.Documents;
using AlvaVio.Library.Helpers;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис команд редактора
    /// </summary>
    [DisplayName("Сервис команд редактора")]
    [Description("Исполняет действия по умолчанию и базовые команды редактирования")]
    [ServiceDefinition(typeof(EditorCommandsPresenterServiceConfig))]
    [ServiceRegisterType(typeof(EditorCommandsPresenterService))]
    public class EditorCommandsPresenterService : SingletonVisualService<EditorCommandsPresenterService>, IDisposable
    {
        /// <summary>
        /// Вставка
        /// </summary>
        public static bool Pasting;

        /// <summary>
        /// Lazily created fallback instance that GetThisService returns when a sender does not lead
        /// to a live attached service. Static handlers can then call the virtual On* methods
        /// without checking for null. One instance is shared by all editors.
        /// </summary>
        private static EditorCommandsPresenterService _null;

        /// <summary>
        /// Null
        /// </summary>
        private static EditorCommandsPresenterService Null
        {
            // Created on first access with the parameterless constructor and reused after that.
            // Nothing in this class attaches it to a visual instance.
            get
            {
                if (_null == null)
                {
                    _null = new EditorCommandsPresenterService();
                }
                return _null;
            }
        }

        /// <summary>
        /// Конфигурация
        /// </summary>
        public new EditorCommandsPresenterServiceConfig Config
        {
            // Exposes the base ServiceConfig as the typed config named in the ServiceDefinition
            // attribute. The cast throws if the base holds a config of any other type.
            get
            {
                return (EditorCommandsPresenterServiceConfig)base.ServiceConfig;
            }
        }


        /// <summary>
        /// Bindings need the WPF element, so when it already exists the creation handler is called
        /// directly with null arguments. The subscription added afterwards covers an element
        /// created later. Both handlers detach themselves on their first call, so each subscription
        /// reacts at most once.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            if (VisualInstance.VisualCreator.IsElementCreated)
                VisualCreator_VisualElementCreated(null, null);

            VisualInstance.InstanceChanged += VisualInstance_InstanceChanged;
            VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
        }

        void VisualInstance_InstanceChanged(InstanceBase sender, NotifyItemInstanceChangedEventArgs e)
        {
            // Detaches on the first change notification and does nothing else, so this
            // subscription lasts for exactly one event.
            VisualInstance.InstanceChanged -= VisualInstance_InstanceChanged;
        }

        /// <summary>
        /// Adds the command bindings to the visual element. It unsubscribes itself first, so a
        /// later VisualElementCreated event reaches it only if it is subscribed again. A null
        /// VisualElement leaves nothing bound.
        /// </summary>
        void VisualCreator_VisualElementCreated(object sender, EventArgs e)
        {
            VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            var vis = VisualElement;
            if (vis != null)
            {
                // The threshold equals the number of bindings added below, which is 19. An element
                // that already holds 19 or more bindings is left as it is, so a second call does
                // not add the set twice. Adding or removing a binding below without changing 19
                // changes which elements are skipped.
                if (vis.CommandBindings.Count >= 19)
                {                    
                    return;
                }

                // These are the two generic routes. ExecSelectedCommand parses its parameter into
                // a selection, editor or project command, and ExecServiceCommand addresses a
                // command of a service named in its parameter.
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.ExecSelectedCommand, ExecSelectedCommand_Executed, ExecSelectedCommand_Enabled));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.ExecServiceCommand, ExecServiceCommand_Executed, ExecServiceCommand_Enabled));

                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, SelectAll_Executed, SelectAll_Enabled));

                vis.CommandBindings.Add(new CommandBinding(EditorCommands.ScaleMoreCommand, ScaleMore_Executed));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.ScaleLessCommand, ScaleLess_Executed));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.Scale100Command, Scale100_Executed));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.ScaleAllCommand, ScaleAll_Executed));

                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, Copy_Executed, Copy_Enabled));
                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, Paste_Executed, Paste_Enabled));
                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, Delete_Executed, Delete_Enabled));
                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, Cut_Executed, Cut_Enabled));
                // These bindings have no CanExecute handler, and WPF then reports the command as
                // executable whenever the binding is reached.
                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, Undo_Executed));
                vis.CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, Redo_Executed));

                vis.CommandBindings.Add(new CommandBinding(EditorCommands.DublicateCommand, Dublicate_Executed, Dublicate_Enabled));

                vis.CommandBindings.Add(new CommandBinding(EditorCommands.FindCommand, Find_Executed, Find_Enabled));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.FindReverseCommand, Find_ReverseExecuted, Find_ReverseEnabled));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.FindAllCommand, FindAll_Executed, FindAll_Enabled));

                vis.CommandBindings.Add(new CommandBinding(EditorCommands.RenameCommand, Rename_Executed, Rename_Enabled));
                vis.CommandBindings.Add(new CommandBinding(EditorCommands.ResetSelectionCommand, ResetSelection_Executed));

            }
        }

        /// <summary>
        /// Runs once per application domain and adds gestures to shared command objects, so every
        /// element bound to these commands gets the same keys. Ctrl with plus or numpad add runs
        /// ScaleMore, Ctrl with minus or numpad subtract runs ScaleLess, Ctrl+1 runs Scale100 and
        /// Ctrl+0 runs ScaleAll. Ctrl+Shift+Z is added to the built-in Redo, and Ctrl+D, Ctrl+F, F2
        /// and Escape go to duplicate, find, rename and reset selection.
        /// </summary>
        static EditorCommandsPresenterService()
        {
            EditorCommands.ScaleMoreCommand.InputGestures.Add(new KeyGesture(Key.OemPlus, ModifierKeys.Control));
            EditorCommands.ScaleMoreCommand.InputGestures.Add(new KeyGesture(Key.Add, ModifierKeys.Control));
            EditorCommands.ScaleLessCommand.InputGestures.Add(new KeyGesture(Key.OemMinus, ModifierKeys.Control));
            EditorCommands.ScaleLessCommand.InputGestures.Add(new KeyGesture(Key.Subtract, ModifierKeys.Control));
            EditorCommands.Scale100Command.InputGestures.Add(new KeyGesture(Key.NumPad1, ModifierKeys.Control));
            EditorCommands.Scale100Command.InputGestures.Add(new KeyGesture(Key.D1, ModifierKeys.Control));
            EditorCommands.ScaleAllCommand.InputGestures.Add(new KeyGesture(Key.NumPad0, ModifierKeys.Control));
            EditorCommands.ScaleAllCommand.InputGestures.Add(new KeyGesture(Key.D0, ModifierKeys.Control));

            ApplicationCommands.Redo.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Shift | ModifierKeys.Control));
            EditorCommands.DublicateCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
            EditorCommands.FindCommand.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
            EditorCommands.RenameCommand.InputGestures.Add(new KeyGesture(Key.F2));
            EditorCommands.ResetSelectionCommand.InputGestures.Add(new KeyGesture(Key.Escape));
        }

        /// <summary>
        /// Runs a command on the sender's own visual instance and, when that reports false, on its
        /// item instance instead. Any exception is shown through IUIService when that service is
        /// registered, and false is returned. The exception is not rethrown.
        /// </summary>
        static bool ExecEditor(FrameworkElement sender, object command, object param, string serviceName)
        {
            try
            {
                var result = ItemCommandsPresenterService.ExecSelected(new[] { (sender.DataContext as VisualInstance) }, command, param, serviceName);
                if (!result)
                {
                    result = ItemCommandsPresenterService.ExecSelected(new[] { (sender.DataContext as VisualInstance).ItemInstance }, command, param, serviceName);
                }
                return result;
            }
            catch (Exception ex)
            {
                var uiService = SystemServices.Instance.GetService<IUIService>();
                if (uiService != null)
                {
                    uiService.Show(Resources.EditorCommandsPresenterService_ExecSelection_Ошибка, string.Format(Resources.EditorCommandsPresenterService_ExecEditor_, command, serviceName, param, ex.Message), ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Forwards to ItemCommandsPresenterService.ExecProject with the sender's VisualInstance,
        /// which is null when the DataContext is of another type. Callers pass the command name as
        /// param. Failures are reported through IUIService and give false.
        /// </summary>
        static bool ExecProject(FrameworkElement sender, object param, string serviceName)
        {
            try
            {                
                return ItemCommandsPresenterService.ExecProject(sender.DataContext as VisualInstance, param, serviceName);
            }
            catch (Exception ex)
            {
                var uiService = SystemServices.Instance.GetService<IUIService>();
                if (uiService != null)
                {
                    uiService.Show(Resources.EditorCommandsPresenterService_ExecSelection_Ошибка, String.Format(Resources.EditorCommandsPresenterService_ExecServiceCommand_Executed_, ex.Message), ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike the execute helpers, this does not catch exceptions. When it is reached from
        /// ExecSelectedCommand_Enabled, that handler's catch block turns an exception into
        /// CanExecute false.
        /// </summary>
        static bool CanExecProject(FrameworkElement sender, object param, string serviceName)
        {          
            var res = ItemCommandsPresenterService.CanExecProject(sender.DataContext as VisualInstance, param, serviceName);
            return res;
        }

        /// <summary>
        /// Runs a command over the selection. Items come from the wrap's own Selection when it is
        /// non-empty, and otherwise from the project SelectionService. The visual selection runs
        /// first, and the item list runs when that fails or the counts differ. Example: two items
        /// but one selected visual give counts 1 and 2, so the command runs on the visual, then on
        /// both items, and the second result is returned.
        /// </summary>
        static bool ExecSelection(FrameworkElement sender, object command, object param, string serviceName)
        {
            bool res = false;
            //*Пытаемся элемент оформления
            var vis = sender.DataContext as VisualInstance;
            if (vis == null)
                return false;

            List<ItemInstance> selectionList = new List<ItemInstance>();
            var wcommand = command as ItemCommandWrap;
            if (wcommand != null)
            {
                if (wcommand.Selection != null)
                {
                    selectionList.AddRange(wcommand.Selection);
                }
            }

            // Without a project SelectionService nothing runs and false is returned, even when the
            // wrap supplied its own selection.
            var selservice = ((InstanceBase)vis.ProjectInstance).GetService<SelectionService>();
            if (selservice == null)
            {
                return false;
            }

            if (selectionList.Count == 0)
            {
                selectionList = selservice.CurrentSelection.ToList();
            }

            var visualInstance = sender.DataContext as VisualInstance;

            if (visualInstance != null)
            {
                try
                {
                    // ToArray takes a snapshot, so a command that changes the selection while it
                    // runs does not alter the array being processed.
                    var vislist = selservice.CurrentVisualSelection.ToArray();
                    res = ItemCommandsPresenterService.ExecSelected(vislist, command, param, serviceName);
                    if (!res || vislist.Length != selectionList.Count)
                    {
                        res = ItemCommandsPresenterService.ExecSelected(selectionList, command, param, serviceName);
                    }
                    else
                    {
                        if (vislist.Length != selectionList.Count)
                        {
                            //*Выполним еще раз только для объектов, оставшихся в списке
                            var listsel = selectionList.Where(v => vislist.FirstOrDefault(c=>ReferenceEquals(c.ItemInstance,v)) == null).ToList();
                            res = ItemCommandsPresenterService.ExecSelected(listsel, command, param, serviceName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is traced and shown, then swallowed. res keeps the value of
                    // the last call that completed, which is false if the first call threw.
                    TimedTrace.WriteException(ex, Resources.EditorCommandsPresenterService_ExecSelection_Ошибка_выполнения_команды);
                    var uiService = SystemServices.Instance.GetService<IUIService>();
                    if (uiService != null)
                    {
                        uiService.Show(Resources.EditorCommandsPresenterService_ExecSelection_Ошибка, string.Format(Resources.EditorCommandsPresenterService_ExecSelection_, ex.Message), ex);
                    }
                }
            }
            return res;
        }
        
        /// <summary>
        /// Handles ExecServiceCommand, whose parameter is "service,command" or
        /// "service,command,object". For "A,B,C", the service named A is looked up on the visual
        /// instance and then on its item instance. Command B must exist in that service's command
        /// tree, and it runs with C as the parameter and A as the service name. Any other number of
        /// comma parts does nothing.
        /// </summary>
        private static void ExecServiceCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var param = e.Parameter.ToString().Split(',');
            string serviceName;
            string objectName = null;
            if (param.Length != 2 && param.Length != 3)
                return;
            if (param.Length == 3)
            {
                objectName = param[2];
            }
            // The element where the event started is tried before the element that raised it.
            var visualInstance = EditorHelper.VisualInstance(e.OriginalSource);
            if (visualInstance == null)
                visualInstance = EditorHelper.VisualInstance(e.Source);
            if (visualInstance != null)
            {
                ServiceBase visualService = visualInstance.Services[param[0]] as ServiceBase;
                if (visualService == null)
                    visualService = visualInstance.ItemInstance.Services[param[0]] as ServiceBase;
                if (visualService != null)
                {
                    if (HasCommand(visualService.Commands, param[1]))
                    {
                        serviceName = param[0];
                        try
                        {
                            // A VisualService runs against its VisualInstance. Any other service
                            // found is cast to ItemService and runs against its ItemInstance.
                            if (visualService is VisualService)
                                ItemCommandsPresenterService.ExecSelected(new[] { ((VisualService)visualService).VisualInstance }, param[1], objectName, serviceName);
                            else
                                ItemCommandsPresenterService.ExecSelected(new[] { ((ItemService)visualService).ItemInstance }, param[1], objectName, serviceName);
                        }
                        catch (Exception ex)
                        {
                            // Errors are shown through IUIService when it is available and then
                            // swallowed, so the command fails silently otherwise.
                            var uiService = SystemServices.Instance.GetService<IUIService>();
                            if (uiService != null)
                            {
                                uiService.Show(Resources.EditorCommandsPresenterService_ExecSelection_Ошибка, String.Format(Resources.EditorCommandsPresenterService_ExecServiceCommand_Executed_, ex.Message), ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ExecServiceCommand_Executed. It answers false in every case the execute handler
        /// would ignore: no instance, a disposed visual or item instance, a null parameter, a part
        /// count other than 2 or 3, or a missing service or command. In all other cases
        /// CanExecSelected of ItemCommandsPresenterService decides.
        /// </summary>
        private static void ExecServiceCommand_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var visualInstance = EditorHelper.VisualInstance(e.OriginalSource);
            if (visualInstance == null)
            {
                visualInstance = EditorHelper.VisualInstance(e.Source);
                if (visualInstance == null)
                {
                    e.CanExecute = false;
                    return;
                }
            }

            if (visualInstance.Disposed || visualInstance.ItemInstance == null || visualInstance.ItemInstance.Disposed)
            {
                e.CanExecute = false;
                return;
            }

            if (e.Parameter == null)
            {
                e.CanExecute = false;
                return;
            }

            var param = e.Parameter.ToString().Split(',');
            string serviceName;
            string objectName = null;

            if (param.Length != 2 && param.Length != 3)
            {
                e.CanExecute = false;
                return;
            }
            if (param.Length == 3)
            {
                objectName = param[2];
            }

            // The service name is looked up on the visual instance first and on its item only when
            // the visual has none, the same order used when executing.
            ServiceBase visualService = visualInstance.Services[param[0]] as ServiceBase;
            if (visualService == null)
            {
                if (visualInstance.ItemInstance == null)
                {
                    e.CanExecute = false;
                    return;
                }
                visualService = visualInstance.ItemInstance.Services[param[0]] as ServiceBase;
            }
            if (visualService != null)
            {
                if (HasCommand(visualService.Commands, param[1]))
                {
                    serviceName = param[0];

                    if (visualService is VisualService)
                    {
                        e.CanExecute = ItemCommandsPresenterService.CanExecSelected(new[] { ((VisualService)visualService).VisualInstance }, param[1], objectName, serviceName);
                    }
                    else
                    {
                        e.CanExecute = ItemCommandsPresenterService.CanExecSelected(new[] { ((ItemService)visualService).ItemInstance }, param[1], objectName, serviceName);
                    }
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Depth-first search for a command name through a command tree, descending into
        /// SubCommands. The comparison is the case-sensitive string ==. Example: a top-level "Edit"
        /// with a sub-command "Paste" makes a search for "Paste" return true, while "paste" returns
        /// false.
        /// </summary>
        static bool HasCommand(IEnumerable<Command> commands, string command)
        {
            foreach (var cmd in commands)
            {
                if (cmd.CommandName == command)
                    return true;
                if (cmd.SubCommands != null)
                {
                    var res = HasCommand(cmd.SubCommands, command);
                    if (res)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void ExecSelectedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ExecSelectedCommand(sender, e.Parameter, e.OriginalSource);
        }

        /// <summary>
        /// Entry point for ExecSelectedCommand, public so other code can run it with an explicit
        /// sender. The parameter takes one of three forms: an ItemCommandWrap, a string with commas
        /// read as "command,mode[,param]", or any other non-null value read as "command/param". A
        /// sender that is not a FrameworkElement, or a null non-wrap parameter, does nothing.
        /// Exceptions are traced and swallowed.
        /// </summary>
        public static void ExecSelectedCommand(object sender, object Parameter, object originalSource)
        {
            try
            {
                if (sender is FrameworkElement)
                {
                    var fsender = sender as FrameworkElement;
                    var wcommand = Parameter as ItemCommandWrap; //не null в случае, если команда передается как объект
                    if (wcommand != null)
                    {
                        // A wrap with an Executor runs its command directly on that executor.
                        // Otherwise CommandType picks the selection, editor or project route, and
                        // each route receives the whole wrap as the command.
                        if (wcommand.Executor != null)
                        {
                            ItemCommandsPresenterService.ExecuteCommand(wcommand.Executor, wcommand.Command.CommandName, wcommand.CommandParameter);
                        }
                        else
                        {
                            switch (wcommand.CommandType)
                            {
                                case CommandExecuteType.Selection:
                                    ExecSelection(fsender, Parameter, null, null);
                                    break;
                                case CommandExecuteType.Editor:
                                    ExecEditor(fsender, Parameter, null, null);
                                    break;
                                case CommandExecuteType.Project:
                                    ExecProject(fsender, Parameter, null);
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The wrap is disposed after either route completes without throwing, even
                        // when the route reported failure. An exception skips this Dispose.
                        wcommand.Dispose();
                    }
                    else
                    {
                        // Comma form. The second part picks the route: Selection,
                        // EditorForSelection and ProjectForSelection map to the three helpers, and
                        // any other text is taken as a service name for a selection run. Example:
                        // "Delete,Selection" runs Delete on the selection with no parameter.
                        // "Open,S,x" runs Open on the selection with parameter "x" for the service
                        // named S.
                        if (Parameter != null && Parameter.ToString().Contains(","))
                        {
                            var pars = Parameter.ToString().Split(',');
                            object par = null;
                            if (pars.Length > 2)
                            {
                                par = pars[2];
                                // A third part of [DATACONTEXT], in any letter case, is replaced
                                // by the DataContext of the original source. When the original
                                // source is not a FrameworkElement, the literal string stays.
                                if (par.ToString().ToUpper() == "[DATACONTEXT]")
                                {
                                    var le = originalSource as FrameworkElement;
                                    if (le != null)
                                    {
                                        par = le.DataContext;
                                    }
                                }
                            }
                            if (pars[1] == "Selection")
                            {
                                ExecSelection(fsender, pars[0], par, null);
                            }
                            else if (pars[1] == "EditorForSelection")
                            {
                                ExecEditor(fsender, pars[0], par, null);
                            }
                            else if (pars[1] == "ProjectForSelection")
                            {
                                // The project route receives the command name as its parameter,
                                // and the third part is not passed on.
                                ExecProject(fsender, pars[0], null);
                            }
                            else
                            {
                                ExecSelection(fsender, pars[0], par, pars[1]);
                            }
                        }
                        else
                        {
                            // Plain form, split on '/'. "Refresh/2" gives command "Refresh" and
                            // parameter "2", and parts after the second are ignored. When the
                            // selection run reports false, the command name goes to the project
                            // route instead.
                            string p2 = null;
                            string p3 = null;
                            if (Parameter != null)
                            {
                                var par = Parameter.ToString().Split('/');
                                p2 = par[0];
                                if (par.Length > 1)
                                {
                                    p3 = par[1];
                                }
                                if (!ExecSelection(fsender, p2, p3, null))
                                {
                                    ExecProject(fsender, p2, null);
                                }
                            }
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return;
            }
        }
        

        /// <summary>
        /// Checks the visual selection first and the item selection only when the visual check is
        /// false. Returns false when the sender's DataContext is not a VisualInstance or the
        /// project has no SelectionService.
        /// </summary>
        public static bool CanExecSelected(FrameworkElement sender, object command, object param, string serviceName)
        {
            //*Пытаемся элемент оформления
            var vis = sender.DataContext as VisualInstance;
            if (vis == null)
                return false;
            var selservice = ((InstanceBase)vis.ProjectInstance).GetService<SelectionService>();
            if (selservice == null)
            {
                return false;
            }
            var visualInstance = sender.DataContext as VisualInstance;
            if (visualInstance != null)
            {
                var res = ItemCommandsPresenterService.CanExecSelected(selservice.CurrentVisualSelection, command, param, serviceName);
                if (!res)
                {
                    res = ItemCommandsPresenterService.CanExecSelected(selservice.CurrentSelection, command, param, serviceName);
                }
                return res;
            }
            return false;
        }

        /// <summary>
        /// Checks the sender's own instance rather than the selection. A VisualInstance is tried
        /// first, then its item instance when one exists. For any other DataContext, the value cast
        /// to ItemInstance is placed in the list and checked, even when that value is null.
        /// </summary>
        static bool CanExecEditor(FrameworkElement sender, object command, object param, string serviceName)
        {
            bool res;
            //*Пытаемся элемент оформления
            if (sender.DataContext is VisualInstance)
            {
                var visualInstance = sender.DataContext as VisualInstance;
                res = ItemCommandsPresenterService.CanExecSelected(new List<InstanceBase>() { visualInstance }, command, param, serviceName);
                if (!res)
                {
                    if (!(visualInstance.ItemInstance == null))
                    {
                        res = ItemCommandsPresenterService.CanExecSelected(new List<InstanceBase>() { visualInstance.ItemInstance }, command, param, serviceName);
                    }
                }
            }
            else
            {
                var itemsList = new List<InstanceBase>();
                itemsList.Add(sender.DataContext as ItemInstance);
                res = ItemCommandsPresenterService.CanExecSelected(itemsList, command, param, serviceName);
                if (!res)
                {
                    itemsList = new List<InstanceBase>();
                    itemsList.Add(sender.DataContext as ItemInstance);
                    res = ItemCommandsPresenterService.CanExecSelected(itemsList, command, param, serviceName);
                }
            }
            return res;
        }

        /// <summary>
        /// CanExecute counterpart of ExecSelectedCommand, parsing the same three parameter forms. A
        /// disposed visual instance returns without setting CanExecute, which leaves WPF's default
        /// of false. In the comma form the third part is passed on as the raw string.
        /// </summary>
        private static void ExecSelectedCommand_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }
            try
            {
                if (fsender != null)
                {
                    if (visualInstance != null)
                    {
                        if (visualInstance.Disposed)
                        {
                            e.CanExecute = false;
                            return;
                        }

                        var wcommand = e.Parameter as ItemCommandWrap; //не null в случае, если команда передается как объект
                        bool res = false;
                        
                        if (wcommand != null)
                        {
                            if (wcommand.Executor != null)
                            {
                                // With an Executor, the executor alone decides; CommandType is
                                // consulted only when there is none.
                                res = wcommand.Executor.CanExecuteCommand(wcommand.Command.CommandName, wcommand.CommandParameter);
                            }
                            else
                            {
                                switch (wcommand.CommandType)
                                {
                                    case CommandExecuteType.Selection:
                                        res = CanExecSelected(fsender, e.Parameter, null, null);
                                        break;
                                    case CommandExecuteType.Editor:
                                        res = CanExecEditor(fsender, e.Parameter, null, null);
                                        break;
                                    case CommandExecuteType.Project:
                                        res = CanExecProject(fsender, e.Parameter, null);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else {
                            if (e.Parameter != null && e.Parameter.ToString().Contains(","))
                            {
                                var pars = e.Parameter.ToString().Split(',');
                                object par = null;
                                if (pars.Length > 2)
                                {
                                    par = pars[2];                            
                                }
                                if (pars[1] == "Selection")
                                {
                                    res = CanExecSelected(fsender, pars[0], par, null);
                                }
                                else if (pars[1] == "EditorForSelection")
                                {
                                    res = CanExecEditor(fsender, pars[0], par, null);
                                }
                                else if (pars[1] == "ProjectForSelection")
                                {
                                    res = CanExecProject(fsender, pars[0], null);
                                }
                                else
                                {
                                    res = CanExecSelected(fsender, pars[0], par, pars[1]);
                                }
                            }
                            else
                            {
                                string p2 = null;
                                string p3 = null;
                                if (e.Parameter != null)
                                {
                                    var par = e.Parameter.ToString().Split('/');
                                    p2 = par[0];
                                    if (par.Length > 1)
                                    {
                                        p3 = par[1];
                                    }
                                    res = CanExecSelected(fsender, p2, p3, null);
                                    if (!res)
                                    {
                                        res = CanExecProject(fsender, p2, null);
                                    }
                                }
                            }
                            
                        }
                        // Every parsed form ends here. A wrap with a CommandType outside the three
                        // cases keeps res false.
                        e.CanExecute = res;
                        return;
                    }
                }
                else
                {
                    e.CanExecute = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception during the check is traced and disables the command instead of
                // propagating into WPF's requery.
                TimedTrace.WriteException(false, ex);
                e.CanExecute = false;
            }
        }


        /// <summary>
        /// Returns the project's current item selection for the sender's VisualInstance. It returns
        /// null when the sender is not a FrameworkElement, its DataContext is not a VisualInstance,
        /// or there is no SelectionService. Copy, cut and paste pass this value as their command
        /// parameter.
        /// </summary>
        static IEnumerable GetSelection(object sender)
        {
            if (!(sender is FrameworkElement))
                return null;
            var visualInstance = ((FrameworkElement)sender).DataContext as VisualInstance;
            if (visualInstance != null)
            {
                var selService = ((InstanceBase)visualInstance.ProjectInstance).GetService<SelectionService>();
                if (selService != null)
                {
                    return selService.CurrentSelection;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a service of type T for the instance that EditorHelper resolves from the sender,
        /// calling FindService with its flag set to true. Returns null when no instance is
        /// resolved.
        /// </summary>
        static ServiceBase GetService<T>(object sender) where T : ServiceBase
        {
            //*Дотягиваемся до элемента дизайна            
            var visualInstance = EditorHelper.VisualInstance(sender);
            if (visualInstance == null)
                return null;
            
            //*Ищем какой-нибудь сервис, предоставляющий данную команду
            return visualInstance.FindService<T>(true);
        }

        /// <summary>
        /// Resolves the presenter service attached to the sender's VisualInstance, so that
        /// instance's overrides of the On* methods run. A sender that is not a FrameworkElement, a
        /// DataContext of another type, a disposed instance or a missing service each yield the
        /// shared Null instance rather than null.
        /// </summary>
        static EditorCommandsPresenterService GetThisService(object sender)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
                return Null;

            var visualInstance = fsender.DataContext as VisualInstance;
            if (visualInstance == null)
                return Null;

            if (visualInstance.Disposed)
            {
                return Null;
            }

            var service = (EditorCommandsPresenterService)visualInstance.GetService<EditorCommandsPresenterService>();
            if (service == null)
                return Null;

            return visualInstance.GetService<EditorCommandsPresenterService>();
        }

        /// <summary>
        /// Passes the original source rather than the binding's element, so OnSelectAll resolves
        /// the instance from the element where the command started.
        /// </summary>
        static void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnSelectAll(e.OriginalSource, null);
        }

        /// <summary>
        /// Selects everything through the ItemSelectionService that FindService returns for the
        /// instance. Does nothing when the source has no live VisualInstance or there is no such
        /// service.
        /// </summary>
        protected virtual void OnSelectAll(object sender, object parameter)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
                return;

            var visualInstance = fsender.DataContext as VisualInstance;
            if (visualInstance == null)
                return;

            if (visualInstance.Disposed)
            {
                return;
            }

            //*поиск любого сервиса выделения
            var selservice = visualInstance.FindService<ItemSelectionService>(true);
            if (selservice == null)
                return;

            selservice.SelectAll();
        }

        /// <summary>
        /// Asks the same ItemSelectionService whether selecting all is possible. A disposed
        /// instance returns without setting CanExecute, so the command stays disabled.
        /// </summary>
        static void SelectAll_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;
            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            //*поиск любого сервиса выделения
            var selservice = visualInstance.FindService<ItemSelectionService>(true);
            if (selservice == null)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = selservice.CanSelectAll();
        }

        protected virtual bool OnSelectAllEnabled(object sender, object parameter)
        {
            return EditorCommands.ExecSelectedCommand.CanExecute("ApplicationCommands.SelectAll", sender as IInputElement);
        }

        /// <summary>
        /// Zoom commands act on the focused element rather than on the instance that received the
        /// key. The FocusService found from the resolved instance supplies FocusedElement, and that
        /// element's ScaleService runs ScaleMore. A missing instance, FocusService, focused element
        /// or ScaleService makes this a no-op.
        /// </summary>
        static void ScaleMore_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            VisualInstance vis = EditorHelper.VisualInstance(e.OriginalSource);
            if (vis == null)
                vis = EditorHelper.VisualInstance(e.Source);
            if (vis != null)
            {
                var ser = vis.FindService<FocusService>(true);
                var scaleService = ser?.FocusedElement?.FindService<ScaleService>(true);
                if (scaleService != null)
                {
                    ItemCommandsPresenterService.ExecuteCommand(scaleService, "ScaleMore", null);
                    return;
                }
            }
        }

        /// <summary>
        /// Same lookup through the focused element as ScaleMore_Executed, running ScaleLess.
        /// </summary>
        static void ScaleLess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            VisualInstance vis = EditorHelper.VisualInstance(e.OriginalSource);
            if (vis == null)
                vis = EditorHelper.VisualInstance(e.Source);
            if (vis != null)
            {
                var ser = vis.FindService<FocusService>(true);
                var scaleService = ser?.FocusedElement?.FindService<ScaleService>(true);
                if (scaleService != null)
                {
                    ItemCommandsPresenterService.ExecuteCommand(scaleService, "ScaleLess", null);
                    return;
                }
            }
        }

        /// <summary>
        /// Same lookup through the focused element as ScaleMore_Executed, running Scale100.
        /// </summary>
        static void Scale100_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            VisualInstance vi = EditorHelper.VisualInstance(e.OriginalSource);
            if (vi == null)
                vi = EditorHelper.VisualInstance(e.Source);
            if (vi != null)
            {
                var ser = vi.FindService<FocusService>(true);
                var scaleService = ser?.FocusedElement?.FindService<ScaleService>(true);
                if (scaleService != null)
                {
                    ItemCommandsPresenterService.ExecuteCommand(scaleService, "Scale100", null);
                    return;
                }
            }
        }

        /// <summary>
        /// Same lookup through the focused element as ScaleMore_Executed, running ScaleAll.
        /// </summary>
        static void ScaleAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            VisualInstance vi = EditorHelper.VisualInstance(e.OriginalSource);
            if (vi == null)
                vi = EditorHelper.VisualInstance(e.Source);
            if (vi != null)
            {
                var ser = vi.FindService<FocusService>(true);
                var scaleService = ser?.FocusedElement?.FindService<ScaleService>(true);
                if (scaleService != null)
                {
                    ItemCommandsPresenterService.ExecuteCommand(scaleService, "ScaleAll", null);
                    return;
                }
            }
        }

        /// <summary>
        /// Copy goes through the virtual OnCopy of the service attached to the sender, or of the
        /// shared Null instance.
        /// </summary>
        static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnCopy(sender, e.Parameter);
        }

        /// <summary>
        /// A property grid gets the first chance: when CopyInPropertyGrid returns true, the copy
        /// counts as done. Otherwise the ClipboardService found for the sender runs
        /// ApplicationCommands.Copy with the current selection as its parameter. Nothing happens
        /// when there is no such service.
        /// </summary>
        protected virtual void OnCopy(object sender, object parameter)
        {
            if (!WinFormsHelper.CopyInPropertyGrid())
            {
                ServiceBase service = GetService<ClipboardService>(sender);
                if (service != null)
                {
                    ItemCommandsPresenterService.ExecuteCommand(service, "ApplicationCommands.Copy", GetSelection(sender));
                }
            }
        }

        /// <summary>
        /// Returns true as soon as the property grid can copy, before any instance checks. A
        /// disposed visual instance returns without setting CanExecute, leaving WPF's default of
        /// false.
        /// </summary>
        private static void Copy_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            if (WinFormsHelper.CanCopyInPropertyGrid())
            {
                e.CanExecute = true;
                return;
            }
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnCopyEnabled(sender, e.Parameter);
        }

        protected virtual bool OnCopyEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<ClipboardService>(sender);
            return service != null && service.CanExecuteCommand("ApplicationCommands.Copy", GetSelection(sender));
        }

        static void Cut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnCut(sender, e.Parameter);
        }

        /// <summary>
        /// Same order as OnCopy: the property grid first, then the ClipboardService with the
        /// current selection, using the ApplicationCommands.Cut command name.
        /// </summary>
        protected virtual void OnCut(object sender, object parameter)
        {
            if (!WinFormsHelper.CutInPropertyGrid())
            {
                ServiceBase service = GetService<ClipboardService>(sender);
                if (service != null)
                {
                    ItemCommandsPresenterService.ExecuteCommand(service, "ApplicationCommands.Cut", GetSelection(sender));
                }
            }
        }

        /// <summary>
        /// Uses the property grid's combined cut-and-paste check first, then the same instance
        /// checks as Copy_Enabled.
        /// </summary>
        static void Cut_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            if (WinFormsHelper.CanCutPasteInPropertyGrid())
            {
                e.CanExecute = true;
                return;
            }
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnCutEnabled(sender, e.Parameter);
        }

        protected virtual bool OnCutEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<ClipboardService>(sender);
            return service != null && service.CanExecuteCommand("ApplicationCommands.Cut", GetSelection(sender));
        }

        /// <summary>
        /// Paste goes to the editor service of the focused element when a FocusService exists, so
        /// pasting lands in the focused editor. Without a FocusService or a focused element, the
        /// service for the sender handles it.
        /// </summary>
        static void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var eds = GetThisService(sender);
            var focusService = eds.VisualInstance.FindService<FocusService>(true);
            if (focusService?.FocusedElement != null)
            {
                var focusEds = focusService.FocusedElement.FindService<EditorCommandsPresenterService>(true);
                if (focusEds != null)
                {
                    // The focused element's own service does the pasting, with its own visual
                    // element as the sender. When the focused element has no such service, nothing
                    // is pasted and the sender's service is not tried.
                    focusEds.OnPaste(focusEds.VisualInstance.VisualCreator.VisualElement, e.Parameter);
                }
            }
            else
            {
                eds.OnPaste(eds.VisualInstance.VisualCreator.VisualElement, e.Parameter);
            }
        }

        /// <summary>
        /// Tries routes in order until one runs. First the property grid. Next the first selected
        /// item's Paste command, aimed at the matching merged command and run over the selection.
        /// Then the first service of this item with a Paste command, as an editor command and then
        /// as a selection command. Last, ExecSelectedCommand with the plain string.
        /// </summary>
        protected virtual void OnPaste(object sender, object parameter)
        {
            if (!WinFormsHelper.PasteInPropertyGrid())
            {
                var selService = VisualInstance.ProjectInstance.GetService<SelectionService>();
                if (selService != null)
                {
                    var item = selService.CurrentSelection.FirstOrDefault();
                    if (item != null)
                    {
                        ItemCommandsPresenterService cps = item.GetService<ItemCommandsPresenterService>();
                        if (cps != null)
                        {
                            Command c = item.ManagementService.FindCommand("ApplicationCommands.Paste");
                            if (c != null && cps.Config.MergedCommands != null)
                            {
                                // The matching merged Paste command becomes the target before the
                                // command runs over the selection. The target is null when no
                                // merged command has that name.
                                c.CommandTarget = cps.Config.MergedCommands.FirstOrDefault(cn => cn.CommandName == "ApplicationCommands.Paste");
                                // Only a true result ends the paste. A false result falls through
                                // to the item's services below.
                                if (ExecSelection(sender as FrameworkElement, new ItemCommandWrap(null, c, null, CommandExecuteType.Selection), null, null))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                // Only the first service that exposes ApplicationCommands.Paste is used. The
                // method returns after it, whether or not either attempt could execute.
                foreach (var service in VisualInstance.ItemInstance.Services.OfType<ServiceBase>())
                {
                    Command command = service.FindCommand("ApplicationCommands.Paste");
                    if (command != null)
                    {
                        ItemCommandWrap x = new ItemCommandWrap(null, command, parameter, CommandExecuteType.Editor);
                        try
                        {
                            // Pasting is a static flag shared by all editors. It is true only
                            // while these nested CanExecute and Execute calls run, and the finally
                            // block clears it even when they throw.
                            Pasting = true;
                            bool res = EditorCommands.ExecSelectedCommand.CanExecute(x, sender as IInputElement);
                            if (res)
                            {
                                EditorCommands.ExecSelectedCommand.Execute(x, sender as IInputElement);
                                return;
                            }
                            x = new ItemCommandWrap(null, command, parameter, CommandExecuteType.Selection);
                            res = EditorCommands.ExecSelectedCommand.CanExecute(x, sender as IInputElement);
                            if (res)
                            {
                                EditorCommands.ExecSelectedCommand.Execute(x, sender as IInputElement);
                            }
                            return;
                        }
                        finally
                        {
                            Pasting = false;
                        }
                    }
                }
                // Reached only when no service of the item has a Paste command. The string has no
                // comma, so ExecSelectedCommand takes the '/' form: a selection run first, then
                // the project route if that reports false.
                EditorCommands.ExecSelectedCommand.Execute("ApplicationCommands.Paste", sender as IInputElement);
            }
        }

        private static void Paste_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            if (WinFormsHelper.CanCutPasteInPropertyGrid())
            {
                e.CanExecute = true;
                return;
            }
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnPasteEnabled(sender, e.Parameter);
        }

        /// <summary>
        /// The enabled state is decided by the ClipboardService for the sender, with the current
        /// selection as the parameter. Copy and cut use the same check.
        /// </summary>
        protected virtual bool OnPasteEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<ClipboardService>(sender);
            return service != null && service.CanExecuteCommand("ApplicationCommands.Paste", GetSelection(sender));
        }

        static void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnDelete(sender, e.Parameter);
        }

        /// <summary>
        /// Deletes the selected items inside one ActionManager transaction. Before anything is
        /// deleted, OnBeforeDelete is called on the loaded children of every selected item, so each
        /// subtree is notified while all selected items still exist. The transaction name is a
        /// fixed prefix followed by the items' full names.
        /// </summary>
        protected virtual void OnDelete(object sender, object parameter)
        {
            // CanDelete repeats the enabled check, so a direct call does nothing unless the
            // property grid can delete or Cut is possible.
            if (CanDelete(sender))
            {
                // When the property grid handles the delete, the selected items are not touched.
                if (!WinFormsHelper.DeleteInPropertyGrid())
                {
                    // OfType keeps only ItemInstance entries, and ToArray fixes the list before
                    // any deletion can change the selection.
                    ItemInstance[] items = GetSelection(sender).OfType<ItemInstance>().ToArray();
                    foreach (var item in items)
                    {
                        item.NavigateLoadedChilds(child =>
                        {
                            child.OnBeforeDelete(false, null, null, 0);
                        }, true);
                    }
                    using (var t = VisualInstance.ProjectInstance.ActionManager.CreateTransaction("Удалить " + CollectionUtils.GetArrayString(items.Select(item => item.FullName)), true))
                    {
                        foreach (var item in items)
                        {
                            // Items that are already disposed when their turn comes are skipped,
                            // so the loop does not delete them a second time.
                            if (!item.Disposed)
                            {
                                item.ManagementService.Delete(false, null, true, NotifyItemEventFlags.Locked);
                            }
                        }

                        t.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Deletion is allowed when the property grid can delete, or otherwise exactly when Cut is
        /// enabled for the sender.
        /// </summary>
        private bool CanDelete(object sender)
        {
            if (WinFormsHelper.CanDeleteInPropertyGrid())
            {
                return true;
            }
            return OnCutEnabled(sender, null);
        }

        protected virtual bool OnDeleteEnabled(object sender, object parameter)
        {
            return CanDelete(sender);
        }

        private static void Delete_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }
            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            //*Будем считать, что если наш визуальный экземпляр закрылся, то все нехорошо. Если закрылся экземпляр объекта, то удаление того - не наше дело.
            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnDeleteEnabled(sender, e.Parameter);
        }

        static void Dublicate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnDublicate(sender, e.Parameter);
        }

        /// <summary>
        /// Uses the first service of this editor's item that has a DuplicateItems command, running
        /// it as an editor command through ExecSelectedCommand. Only when no such service exists
        /// does the ClipboardService run DuplicateItems with the given parameter.
        /// </summary>
        protected virtual void OnDublicate(object sender, object parameter)
        {
            foreach (var service in VisualInstance.ItemInstance.Services.OfType<ServiceBase>())
            {
                Command command = service.FindCommand("DuplicateItems");
                if (command != null)
                {
                    ItemCommandWrap x = new ItemCommandWrap(null, command, parameter, CommandExecuteType.Editor);
                    EditorCommands.ExecSelectedCommand.Execute(x, sender as IInputElement);
                    return;
                }
            }

            ServiceBase service1 = GetService<ClipboardService>(sender);
            if (service1 != null)
            {
                ItemCommandsPresenterService.ExecuteCommand(service1, "DuplicateItems", parameter);
            }
        }

        static void Dublicate_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnDublicateEnabled(sender, e.Parameter);
        }

        /// <summary>
        /// The enabled state is decided by the ClipboardService alone, with the raw parameter
        /// rather than the selection.
        /// </summary>
        protected virtual bool OnDublicateEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<ClipboardService>(sender);
            return service != null && service.CanExecuteCommand("DuplicateItems", parameter);
        }

        /// <summary>
        /// Makes the resolved visual instance the only selected visual, replacing the previous
        /// visual selection.
        /// </summary>
        static void ResetSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
            VisualInstance vis = EditorHelper.VisualInstance(e.OriginalSource);
            if (vis == null)
                vis = EditorHelper.VisualInstance(e.Source);
            if (vis == null)
                return;

            var service = vis.ProjectInstance.GetService<SelectionService>();
            
            service.SetCurrentVisuals(new[]{vis}, SelectionTypes.Replace, true);
        }

        static void Rename_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            VisualInstance vis = EditorHelper.VisualInstance(e.OriginalSource);

            if (vis == null)
                vis = EditorHelper.VisualInstance(e.Source);
            if (vis == null)
                return;

            RenameSelection(vis);
        }

        /// <summary>
        /// Toggles in-place editing for every selected visual that has a VisualElementEditService
        /// and whose item's DisplayName is writable; other visuals are skipped. Because it toggles,
        /// a second call ends editing that the first call started. Returns quietly when there is no
        /// SelectionService.
        /// </summary>
        public static void RenameSelection(VisualInstance thisinst)
        {
            var service = thisinst.ProjectInstance.GetService<SelectionService>();
            if (service == null)
            {
                return;
            }

            var vislist = service.CurrentVisualSelection;
            foreach (VisualInstance vi in vislist)
            {
                var svc = vi.FindService<VisualElementEditService>(true);
                if (svc != null && !vi.ItemInstance.Properties.PropertiesPresenterObject.IsReadonly("DisplayName"))
                {
                    svc.IsEditing = !svc.IsEditing;
                }
            }
        }


        /// <summary>
        /// Enabled only when every selected visual can be renamed. One visual without an edit
        /// service or with a read-only DisplayName disables the command. An empty visual selection
        /// passes the loop and enables it.
        /// </summary>
        static void Rename_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            VisualInstance vis = EditorHelper.VisualInstance(e.OriginalSource);
            if (vis == null)
                vis = EditorHelper.VisualInstance(e.Source);
            if (vis == null)
            {
                e.CanExecute = false;
                return;
            }

            var service = vis.ProjectInstance.GetService<SelectionService>();
            
            if (service == null)
            {
                e.CanExecute = false;
                return;
            }
            var vislist = service.CurrentVisualSelection;
            foreach (VisualInstance vi in vislist)
            {
                var svc = vi.FindService<VisualElementEditService>(true);
                if (svc == null || (vi.ItemInstance.Properties.PropertiesPresenterObject.IsReadonly("DisplayName")))
                {
                    e.CanExecute = false;
                    return;
                }
            }

            e.CanExecute = true;
        }

        #region menu Find
        private static void Find_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnFind(sender, e.Parameter);
        }

        /// <summary>
        /// Find, FindReverse and FindAll each run the command of the same name on the FindService
        /// found for the sender. Their enabled checks pass the raw parameter to that service.
        /// </summary>
        protected virtual void OnFind(object sender, object parameter)
        {
            ServiceBase service = GetService<FindService>(sender);
            if (service != null)
            {
                ItemCommandsPresenterService.ExecuteCommand(service, "Find", parameter);
            }
        }

        /// <summary>
        /// A disposed instance returns without setting CanExecute, so the command stays disabled.
        /// Otherwise OnFindEnabled of the resolved service decides.
        /// </summary>
        private static void Find_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnFindEnabled(sender, e.Parameter);
        }

        protected virtual bool OnFindEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<FindService>(sender);
            return service != null && service.CanExecuteCommand("Find", parameter);
        }
        #endregion

        #region menu FindReverse
        private static void Find_ReverseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnFindReverse(sender, e.Parameter);
        }

        protected virtual void OnFindReverse(object sender, object parameter)
        {
            ServiceBase service = GetService<FindService>(sender);
            if (service != null)
            {
                ItemCommandsPresenterService.ExecuteCommand(service, "FindReverse", parameter);
            }
        }

        private static void Find_ReverseEnabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnFindReverseEnabled(sender, e.Parameter);
        }

        protected virtual bool OnFindReverseEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<FindService>(sender);
            return service != null && service.CanExecuteCommand("FindReverse", parameter);
        }
        #endregion

        #region menu FindAll
        private static void FindAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetThisService(sender).OnFindAll(sender, e.Parameter);
        }

        protected virtual void OnFindAll(object sender, object parameter)
        {
            ServiceBase service = GetService<FindService>(sender);
            if (service != null)
            {
                ItemCommandsPresenterService.ExecuteCommand(service, "FindAll", parameter);
            }
        }

        private static void FindAll_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            e.CanExecute = GetThisService(sender).OnFindAllEnabled(sender, e.Parameter);
        }

        protected virtual bool OnFindAllEnabled(object sender, object parameter)
        {
            ServiceBase service = GetService<FindService>(sender);
            return service != null && service.CanExecuteCommand("FindAll", parameter);
        }
        #endregion

        /// <summary>
        /// Runs Undo on the ActionManager found for the sender inside a CursorChanger scope, which
        /// is disposed when the command returns or throws. The method is public and reads the
        /// parameter through e?., so it can be called with null event arguments.
        /// </summary>
        public static void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ServiceBase service = GetService<ActionManager>(sender);
            if (service != null)
            {
                using (new CursorChanger(false))
                {
                    service.ExecuteCommand("ApplicationCommands.Undo", e?.Parameter);
                }
            }
        }

        private static void Undo_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            ServiceBase service = GetService<ActionManager>(sender);
            if (service != null)
            {
                e.CanExecute = service.CanExecuteCommand("ApplicationCommands.Undo", null);
            }
        }

        /// <summary>
        /// Same as Undo_Executed but for Redo, except that no parameter is passed on.
        /// </summary>
        public static void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ServiceBase service = GetService<ActionManager>(sender);
            if (service != null)
            {
                using (new CursorChanger(false))
                {
                    service.ExecuteCommand("ApplicationCommands.Redo", null);
                }
            }
        }

        private static void Redo_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var fsender = sender as FrameworkElement;
            if (fsender == null)
            {
                e.CanExecute = false;
                return;
            }

            var visualInstance = fsender.DataContext as VisualInstance;

            if (visualInstance == null)
            {
                e.CanExecute = false;
                return;
            }

            if (visualInstance.Disposed)
            {
                return;
            }

            ServiceBase service = GetService<ActionManager>(sender);
            if (service != null)
            {
                e.CanExecute = service.CanExecuteCommand("ApplicationCommands.Redo", null);
            }
        }

        /// <summary>
        /// Clears every command binding on the visual element, including any that other code added.
        /// It also detaches the creation handler in case that handler never fired.
        /// </summary>
        public void Dispose()
        {
            if (VisualElement != null)
            {
                VisualElement.CommandBindings.Clear();
            }
            VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
        }
    }
}

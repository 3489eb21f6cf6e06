/*
 * Provides a templated WPF control for editing a journal's settings: filters, conditions, legend
 * and table columns, field values, references and converters. The static constructor sets the
 * control's default style key and registers one class-level routed command binding per command, so
 * every instance handles commands raised by elements inside its template. Each handler takes the
 * ItemInstance from the DataContext of the element that raised the command and passes the work to
 * a service found on that instance: JournalService, ValueTypeService, FieldValueService,
 * LinksManagementService or ProjectCacheService. When PageName is set before the template is
 * applied, OnApplyTemplate shows and selects only the tab whose header matches it. The Close
 * command is bound per instance and closes the window only when the host is an EditJournalWindow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.View.Services;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Framework.UI.Controls;
using System.Drawing.Design;
using AlvaVio.Framework.Core.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.View.UI.Windows;
using AlvaVio.Framework.UI.Dialogs;
using AlvaVio.Library.Services;
using System.Collections.ObjectModel;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using SelbeLia.View.Common;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;

namespace SelbeLia.View.UI.Dialogs
{
    /// <summary>
    /// Диалог редактирования провайдеров журнала событий
    /// </summary>
    public class EditJournalDialog : UserControl
    {
        #region Fields

        /// <summary>
        /// Имя страницы с настройками
        /// </summary>
        public string PageName;

        /// <summary>
        /// These static command fields are created only in InitializeCommands, which the static
        /// constructor runs. They are exposed read-only through the static properties below, so
        /// every dialog instance shares the same command objects.
        /// </summary>
        private static RoutedCommand addFilterCommand;
        private static RoutedCommand deleteFilterCommand;
        private static RoutedCommand addConditionCommand;
        private static RoutedCommand deleteConditionCommand;
        private static RoutedCommand deleteTableColumnCommand;
        private static RoutedCommand deleteLegendColumnCommand;
        private static RoutedCommand addLegendColumnCommand;
        private static RoutedCommand moveColumnLeftCommand;
        private static RoutedCommand moveColumnRightCommand;
        private static RoutedCommand addTableColumnCommand;
        private static RoutedCommand editConverterCommand;
        private static RoutedCommand resetFieldValueCommand;
        private static RoutedCommand resetInitialValueCommand;
        private static RoutedCommand resetReferenceCommand;
        private static RoutedCommand editUICommand;

        #endregion

        #region Properties

        /// <summary>
        /// Команда - добавление фильта
        /// </summary>
        public static RoutedCommand AddFilterCommand
        {
            // The static constructor runs before any static member is used, so this getter never
            // returns a field that has not been set yet.
            get { return addFilterCommand; }
        }

        /// <summary>
        /// Команда - удаление фильта
        /// </summary>
        public static RoutedCommand DeleteFilterCommand
        {
            get { return deleteFilterCommand; }
        }

        /// <summary>
        /// Команда - добавление условия
        /// </summary>
        public static RoutedCommand AddConditionCommand
        {
            get { return addConditionCommand; }
        }

        /// <summary>
        /// Команда - удаление условия
        /// </summary>
        public static RoutedCommand DeleteConditionCommand
        {
            get { return deleteConditionCommand; }
        }

        /// <summary>
        /// Команда - удаление колонки таблицы
        /// </summary>
        public static RoutedCommand DeleteTableColumnCommand
        {
            get { return deleteTableColumnCommand; }
        }

        /// <summary>
        /// Команда - удаление колонки легенды
        /// </summary>
        public static RoutedCommand DeleteLegendColumnCommand
        {
            get { return deleteLegendColumnCommand; }
        }

        /// <summary>
        /// Команда - добавление колонки легенды
        /// </summary>
        public static RoutedCommand AddLegendColumnCommand
        {
            get { return addLegendColumnCommand; }
        }

        /// <summary>
        /// Команда - перемещение колонки влево
        /// </summary>
        public static RoutedCommand MoveColumnLeftCommand
        {
            // Enabled only when the bound item is not the first of its siblings; see
            // OnCanMoveColumnLeft.
            get { return moveColumnLeftCommand; }
        }

        /// <summary>
        /// Команда - перемещение колонки вправо
        /// </summary>
        public static RoutedCommand MoveColumnRightCommand
        {
            // Enabled only when the bound item is not the last of its siblings; see
            // OnCanMoveColumnRight.
            get { return moveColumnRightCommand; }
        }

        /// <summary>
        /// Команда - добавление колонки таблицы
        /// </summary>
        public static RoutedCommand AddTableColumnCommand
        {
            get { return addTableColumnCommand; }
        }

        /// <summary>
        /// Команда - редактирование связи на конвертер
        /// </summary>
        public static RoutedCommand EditConverterCommand
        {
            get { return editConverterCommand; }
        }

        /// <summary>
        /// Команда - сброс значения поля
        /// </summary>
        public static RoutedCommand ResetFieldValueCommand
        {
            get { return resetFieldValueCommand; }
        }

        /// <summary>
        /// Команда - сброс значения начального свойства
        /// </summary>
        public static RoutedCommand ResetInitialValueCommand
        {
            get { return resetInitialValueCommand; }
        }

        /// <summary>
        /// Команда - сброс связи
        /// </summary>
        public static RoutedCommand ResetReferenceCommand
        {
            get { return resetReferenceCommand; }
        }

        /// <summary>
        /// Команда - редактирование значения в редакторе типа
        /// </summary>
        public static RoutedCommand EditUICommand
        {
            get { return editUICommand; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The class command bindings are registered per type, not per instance, so they must be
        /// registered exactly once. Doing it in the static constructor ensures that no matter how
        /// many dialogs are created.
        /// </summary>
        static EditJournalDialog()
        {
            // Overriding the default style key makes WPF look up a style keyed by this type. That
            // style supplies the template, including the "TabCon" part used by OnApplyTemplate.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(EditJournalDialog), new FrameworkPropertyMetadata(typeof(EditJournalDialog)));
            InitializeCommands();
        }

        /// <summary>
        /// Применение шаблона
        /// </summary>
        public override void OnApplyTemplate()
        {
            // An empty or null PageName leaves every tab as the template defines it. Otherwise
            // each tab is shown only if its header text equals PageName. Example: PageName
            // "Filters" with tabs "Table" and "Filters" collapses "Table" and shows and selects
            // "Filters". If no header matches, all tabs are collapsed and the selection is not
            // changed.
            if (!string.IsNullOrEmpty(PageName))
            {
                // The template part must be named "TabCon" and must be a TabControl. If it is
                // absent or of another type, the tabs are left untouched.
                TabControl tabControl = Template.FindName("TabCon", this) as TabControl;
                if (tabControl != null)
                {
                    // The loop casts every item to TabItem, so the tab control's items must be
                    // TabItem objects. Headers are compared through ToString, so a header that is
                    // not a string is matched by its string form.
                    foreach (TabItem item in tabControl.Items)
                    {
                        if (item.Header.ToString() == PageName)
                        {
                            item.Visibility = Visibility.Visible;
                            // If several headers match PageName, all of them stay visible, and the
                            // last one in item order ends up selected.
                            tabControl.SelectedItem = item;
                        }
                        else
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            // The base call comes after the tab filtering, so the tabs have already been adjusted
            // by the time it runs.
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Only the Close binding is added per instance. All other commands come from the class
        /// bindings registered in the static constructor.
        /// </summary>
        public EditJournalDialog()
        {
            InitCommands();
        }

        /// <summary>
        /// Инициализация команд
        /// </summary>
        public void InitCommands()
        {
            // Close is bound on the instance, so the handler receives this dialog as sender and
            // can close its hosting window.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
        }

        /// <summary>
        /// Инициализация команд
        /// </summary>
        public static void InitializeCommands()
        {
            // Each command is owned by this type and gets a class binding. A command raised by any
            // element inside any EditJournalDialog therefore reaches these handlers while it
            // routes up through the dialog. Bindings without a can-execute handler keep their
            // command enabled whenever it reaches the dialog.
            addFilterCommand = new RoutedCommand("AddFilter", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(addFilterCommand, OnAddFilter));

            deleteFilterCommand = new RoutedCommand("DeleteFilter", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(deleteFilterCommand, OnDeleteFilter));

            addConditionCommand = new RoutedCommand("AddCondition", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(addConditionCommand, OnAddCondition));

            deleteConditionCommand = new RoutedCommand("DeleteCondition", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(deleteConditionCommand, OnDeleteCondition));

            deleteLegendColumnCommand = new RoutedCommand("DeleteLegendColumn", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(deleteLegendColumnCommand, OnDeleteLegendColumn));

            addLegendColumnCommand = new RoutedCommand("AddLegendColumn", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(addLegendColumnCommand, OnAddLegendColumn));

            deleteTableColumnCommand = new RoutedCommand("DeleteTableColumn", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(deleteTableColumnCommand, OnDeleteTableColumn));

            addTableColumnCommand = new RoutedCommand("AddTableColumn", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(addTableColumnCommand, OnAddTableColumn));

            editConverterCommand = new RoutedCommand("EditConverter", typeof(EditJournalDialog));
            // From here on, each binding also has a can-execute handler. Those handlers leave
            // CanExecute at false whenever the source is not a FrameworkElement or its DataContext
            // is not an ItemInstance.
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(editConverterCommand, OnEditConverterCommand, OnCanEditConverterCommand));

            resetFieldValueCommand = new RoutedCommand("ResetFieldValue", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(resetFieldValueCommand, OnResetFieldValueCommand, OnCanResetFieldValueCommand));

            resetInitialValueCommand = new RoutedCommand("ResetInitialValue", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(resetInitialValueCommand, OnResetInitialValueCommand, OnCanResetInitialValueCommand));

            resetReferenceCommand = new RoutedCommand("ResetReference", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(resetReferenceCommand, OnResetReferenceCommand, OnCanResetReferenceCommand));

            editUICommand = new RoutedCommand("EditUI", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(editUICommand, OnEditUICommand, OnCanEditUICommand));

            moveColumnRightCommand = new RoutedCommand("MoveColumnRight", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(moveColumnRightCommand, OnMoveColumnRight, OnCanMoveColumnRight));

            moveColumnLeftCommand = new RoutedCommand("MoveColumnLeftt", typeof(EditJournalDialog));
            CommandManager.RegisterClassCommandBinding(typeof(EditJournalDialog), new CommandBinding(moveColumnLeftCommand, OnMoveColumnLeft, OnCanMoveColumnLeft));
        }

        #endregion

        #region CommandEvents

        /// <summary>
        /// Enables EditUI only when the ValueTypeService found from the bound instance names a UI
        /// editor type. If no such service is found, CanExecute stays false.
        /// </summary>
        private static void OnCanEditUICommand(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            ValueTypeService service = instance.FindService<ValueTypeService>(true);
            if (service != null)
            {
                args.CanExecute = service.UIValueEditor != null;
            }
        }

        /// <summary>
        /// Creates the editor type through its parameterless constructor and uses the result only
        /// if it is a UITypeEditor. EditValue receives a property-grid context built on the
        /// instance's properties presenter object, a null service provider, and the service's
        /// current value.
        /// </summary>
        private static void OnEditUICommand(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            ValueTypeService service = instance.FindService<ValueTypeService>(true);
            if (service != null)
            {
                Type uiEditorType = service.UIValueEditor;
                if (uiEditorType != null)
                {
                    object uiEditorObject = Activator.CreateInstance(uiEditorType);
                    if (uiEditorObject is UITypeEditor)
                    {
                        object value = ((UITypeEditor)uiEditorObject).EditValue(
                            new AlvaVioPropertyGridContext(instance.Properties.PropertiesPresenterObject, null),
                            null,
                            service.Value);
                        // The value returned by EditValue is always written back, even when the
                        // editor returns the value it was given.
                        service.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Enables the reset only when the bound instance has an InitialValue property.
        /// </summary>
        private static void OnCanResetInitialValueCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;

            args.CanExecute = instance.FindProperty(SchemeProperties.InitialValue) != null;
        }

        private static void OnResetInitialValueCommand(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;

            instance.ResetProperty(SchemeProperties.InitialValue);
        }

        /// <summary>
        /// Checks three sources in order: a child with the MessageField reference name, a
        /// MessageField property (looked up with the true flag), then a Field property. The first
        /// one found enables the command, and if none is found it is disabled. The handler below
        /// resets the value whichever of these made the command enabled.
        /// </summary>
        private static void OnCanResetFieldValueCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;

            if (null != instance.FindChildByRefName(JournalProperties.MessageField))
            {
                args.CanExecute = true;
            }
            else if (null != instance.FindProperty(JournalProperties.MessageField, true))
            {
                args.CanExecute = true;
            }
            else if (null != instance.FindProperty(JournalProperties.Field))
            {
                args.CanExecute = true;
            }
            else
            {
                args.CanExecute = false;
            }
        }

        private static void OnResetFieldValueCommand(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;

            // The service is used without a null check, so this command requires the bound
            // instance to provide a FieldValueService. The initial value is reset through that
            // service first, and then the Field property is reset.
            FieldValueService service = instance.GetService<FieldValueService>();
            service.ResetInitialValue();
            instance.ResetProperty(JournalProperties.Field);
        }

        private static void OnCanResetReferenceCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;

            // Enables the command when following the Reference link yields at least one target.
            ItemInstance refInstance = instance.FollowLink(CommonLinks.Reference).FirstOrDefault();

            if (refInstance != null)
            {
                args.CanExecute = true;
                return;
            }
            args.CanExecute = false;
        }

        private static void OnResetReferenceCommand(object sender, ExecutedRoutedEventArgs args)
        {

            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;

            // Only the first target of the Reference link is passed to DeleteLink, with Backward
            // direction. Any further targets are not passed in this call.
            ItemInstance refInstance = instance.FollowLink(CommonLinks.Reference).FirstOrDefault();
            LinksManagementService managmentService = instance.GetService<LinksManagementService>();
            managmentService.DeleteLink(CommonLinks.Reference, refInstance, LinkDirection.Backward);
        }
        
        private static void OnCanEditConverterCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            // CanExecute starts as false, so every early return below leaves the command disabled.
            args.CanExecute = false;
            
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
            {
                return;
            }
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
            {
                return;
            }
            // The field name is read from MessageField, with Field as the fallback when
            // MessageField is null or empty. Example: MessageField "" and Field "Temp" make the
            // search use "Temp". If both are empty, the command stays disabled.
            string field = instance.GetPropertyValue<string>(JournalProperties.MessageField);
            if (String.IsNullOrEmpty(field))
            {
                field = instance.GetPropertyValue<string>(JournalProperties.Field);
            }
            if (!String.IsNullOrEmpty(field))
            {
                ProjectCacheService cacheService = instance.ProjectInstance.GetService<ProjectCacheService>();
                if (cacheService != null)
                {
                    // Queries the project cache with the keys "Linear" and
                    // "SelbeLia.BaseAlarmType". Entries whose Instance is null are skipped through
                    // the null-conditional operator. The command is enabled if any alarm type has
                    // a direct ordered child whose RefName equals the field name, and Any stops at
                    // the first match.
                    var items = cacheService["Linear", "SelbeLia.BaseAlarmType"];
                    if (items.Select(alarmType =>
                    {
                        var instance1 = alarmType.Instance;
                        return instance1?.OrderedChilds.FirstOrDefault(c => c.RefName == field);
                    }).Any(alarm => alarm != null))
                    {
                        args.CanExecute = true;
                    }
                }
            }
        }
        
        private static void OnEditConverterCommand(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
            {
                return;
            }
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
            {
                return;
            }
            // Repeats the lookup from OnCanEditConverterCommand but keeps the matching child.
            // These two lookups must stay in step, or the command could be enabled while finding
            // nothing to act on.
            ItemInstance alarm = null;
            string field = instance.GetPropertyValue<string>(JournalProperties.MessageField);
            if (String.IsNullOrEmpty(field))
            {
                field = instance.GetPropertyValue<string>(JournalProperties.Field);
            }
            if (!String.IsNullOrEmpty(field))
            {
                ProjectCacheService cacheService = instance.ProjectInstance.GetService<ProjectCacheService>();
                if (cacheService != null)
                {
                    var alarmTypes = cacheService["Linear", "SelbeLia.BaseAlarmType"];
                    // Alarm types are scanned in cache order, and the loop breaks at the first
                    // alarm type that has a child named after the field. That child is the one
                    // used.
                    foreach (var alarmType in alarmTypes)
                    {
                        var alarmTypeInstance = alarmType.Instance;
                        alarm = alarmTypeInstance?.OrderedChilds.FirstOrDefault(c => c.RefName == field);
                        if (alarm != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (alarm != null)
            {
                // The converter is created with the window that contains the source element. The
                // found alarm child is passed together with the bound instance, which fills two of
                // the parameters.
                Window window = Window.GetWindow(uiElement);
                CreateViewLinkService.CreateConverter(alarm, instance, instance, true, window, null, true);
            }
        }

        /// <summary>
        /// The add handlers for filters, legend columns and table columns get JournalService from
        /// the bound instance itself through GetService and pass no item. The delete and condition
        /// handlers instead search with FindService(true) and pass the bound item.
        /// </summary>
        private static void OnAddFilter(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.GetService<JournalService>();
            if (journalService == null)
                return;

            journalService.AddFilter();
        }

        private static void OnDeleteFilter(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.FindService<JournalService>(true);
            if (journalService == null)
                return;

            // sourceElement is the same OriginalSource as uiElement. The item passed to
            // DeleteFilter is therefore the same instance the service was found from.
            FrameworkElement sourceElement = args.OriginalSource as FrameworkElement;
            journalService.DeleteFilter(sourceElement.DataContext as ItemInstance);
        }

        private static void OnAddCondition(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.FindService<JournalService>(true);
            if (journalService == null)
                return;

            FrameworkElement sourceElement = args.OriginalSource as FrameworkElement;
            // The condition name is the command parameter's string form, or an empty string when
            // no parameter is given. Example: a parameter of 5 gives the name "5".
            string name = "";
            if (args.Parameter != null)
            {
                name = args.Parameter.ToString();
            }
            journalService.AddCondition(sourceElement.DataContext as ItemInstance, name);
        }

        private static void OnDeleteCondition(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.FindService<JournalService>(true);
            if (journalService == null)
                return;

            FrameworkElement sourceElement = args.OriginalSource as FrameworkElement;
            // As with filters, the item removed is the one bound to the element that raised the
            // command.
            journalService.DeleteCondition(sourceElement.DataContext as ItemInstance);
        }

        private static void OnDeleteLegendColumn(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.FindService<JournalService>(true);
            if (journalService == null)
                return;

            FrameworkElement sourceElement = args.OriginalSource as FrameworkElement;
            // Passes the legend column item bound to the source element to the journal service for
            // removal.
            journalService.DeleteLegendColumn(sourceElement.DataContext as ItemInstance);
        }

        private static void OnAddLegendColumn(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.GetService<JournalService>();
            if (journalService == null)
                return;

            // Adds a legend column through the service found on the bound instance, with no item
            // argument.
            journalService.AddLegendColumn();
        }

        private static void OnDeleteTableColumn(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            // The search uses FindService(true), like the other delete handlers. The bound item
            // itself may be a column whose own service is resolved that way.
            JournalService journalService = instance.FindService<JournalService>(true);

            if (journalService == null)
                return;

            FrameworkElement sourceElement = args.OriginalSource as FrameworkElement;
            journalService.DeleteTableColumn(sourceElement.DataContext as ItemInstance);
        }

        private static void OnAddTableColumn(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            JournalService journalService = instance.GetService<JournalService>();
            if (journalService == null)
                return;

            // Adds a table column with no item argument, in the same way as OnAddLegendColumn.
            journalService.AddTableColumn();
        }

        private static void OnCanMoveColumnLeft(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            // SiblingIndex 0 means the item is already first, so moving it left is disabled. This
            // guard keeps OnMoveColumnLeft from indexing at -1.
            args.CanExecute = instance.SiblingIndex != 0;
        }

        private static void OnMoveColumnLeft(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            
            // Finds the previous sibling in the parent's OrderedChilds and passes it to
            // ChangeItemOrder with true. Example: with columns A, B, C and the command raised on
            // B, the index is 1, so child is A and the call is ChangeItemOrder(A, true). The bound
            // item must have a parent.
            var childs = instance.Parent.OrderedChilds;
            int index = childs.IndexOf(instance);
            ItemInstance child = childs[index - 1];
            instance.ManagementService.ChangeItemOrder(child, true);

            JournalService journalService = instance.FindService<JournalService>(true);
            // RefreshColumns runs after the reorder so the journal's columns reflect the new
            // order. The service is used without a null check, so a JournalService must be
            // reachable from the column.
            journalService.RefreshColumns();
        }

        private static void OnCanMoveColumnRight(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
            // Disabled for the last sibling. Example: with three siblings, index 2 equals Count -
            // 1, so the command is off. This keeps OnMoveColumnRight from reading past the end of
            // the list.
            args.CanExecute = instance.SiblingIndex != instance.Parent.OrderedChilds.Count - 1;
        }

        private static void OnMoveColumnRight(object sender, ExecutedRoutedEventArgs args)
        {
            FrameworkElement uiElement = args.OriginalSource as FrameworkElement;
            if (uiElement == null)
                return;
            var instance = uiElement.DataContext as ItemInstance;
            if (instance == null)
                return;
           
            var childs = instance.Parent.OrderedChilds;
            int index = childs.IndexOf(instance);
            // Mirrors the move left: it takes the next sibling at index + 1 and passes false to
            // ChangeItemOrder, then refreshes the columns.
            ItemInstance child = childs[index + 1];
            instance.ManagementService.ChangeItemOrder(child, false);

            JournalService journalService = instance.FindService<JournalService>(true);
            journalService.RefreshColumns();
        }
        #endregion

        /// <summary>
        /// The Close binding is registered on each instance, so sender is the dialog that owns it.
        /// A sender of any other type is ignored.
        /// </summary>
        private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var elementControl = sender as EditJournalDialog;
            if (elementControl != null)
                elementControl.Close();
        }

        /// <summary>
        /// Закрытие диалога
        /// </summary>
        public void Close()
        {
            // The dialog closes its window only when that window is an EditJournalWindow. Hosted
            // anywhere else, or not hosted in a window at all, Close does nothing.
            Window thisWindow = Window.GetWindow(this);
            if (thisWindow is EditJournalWindow)
                thisWindow.Close();
        }
    }
}

/*
 * A TableControl specialised for system messages that adds three class-wide routed commands: copy
 * all, send a report and open a detail window. It also resolves the owning project. The commands
 * are created and bound once in the static constructor, so all instances share the same handlers,
 * and each handler reads its state from the sender table. Messages come from Source, but the
 * project comes from DataContext. Views and groupings are found as component resources keyed by
 * this type.
 */
namespace SelbeLia.Scheme.UI.Tables
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using AlvaVio.Framework.Core.DataModel;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Framework.Core.Services.Project;
    using AlvaVio.Framework.UI.Helpers;
    using AlvaVio.Library.Property;
    using AlvaVio.Library;
    using Ribbon.Controls;

    using VisualHelper = AlvaVio.Library.Property.VisualHelper;

    public class MessageTable : AlvaVio.Library.CustomControls.TableControl<MessageTable>
    {
        static MessageTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageTable),
                                                     new FrameworkPropertyMetadata(typeof(MessageTable)));

            InitializeMessageTableCommands();
        }

        public MessageTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;

            defaultComparer = new AlvaVio.Framework.UI.Tables.ItemInstanceComparer();
        }

        public static DependencyProperty ShortProperty =
            DependencyProperty.Register("Short", typeof (bool), typeof (MessageTable),
                                        new PropertyMetadata((OnPropertyChanged)));

        public bool Short
        {
            get { return (bool)GetValue(ShortProperty); }
            set { SetValue(ShortProperty, value); }
        }

        private static RoutedCommand copyAllErrorsCommand;

        public static RoutedCommand CopyAllErrors
        {
            get { return copyAllErrorsCommand; }
        } 

        private static RoutedCommand openDetailCommand;

        public static RoutedCommand OpenDetail
        {
            get { return openDetailCommand; }
        } 

        private static RoutedCommand sendErrorsEmailCommand;

        public static RoutedCommand SendErrorsEmail
        {
            get { return sendErrorsEmailCommand; }
        }

        private static void InitializeMessageTableCommands()
        {
            copyAllErrorsCommand = new RoutedCommand("CopyAllErrors", typeof(MessageTable));
            CommandManager.RegisterClassCommandBinding(typeof(MessageTable), 
                new CommandBinding(copyAllErrorsCommand, OnCopyAllErrors, OnCanCopyAllErrors));

            sendErrorsEmailCommand = new RoutedCommand("SendErrorsEmail", typeof(MessageTable));
            CommandManager.RegisterClassCommandBinding(typeof(MessageTable), 
                new CommandBinding(sendErrorsEmailCommand, OnSendErrorsEmail, OnCanSendErrorsEmail));

            openDetailCommand = new RoutedCommand("OpenDetail", typeof(MessageTable));
            CommandManager.RegisterClassCommandBinding(typeof(MessageTable),
                new CommandBinding(openDetailCommand, OnOpenDetail, OnCanOpenDetail));
        }

        /// <summary>
        /// Тип окна, в котором находится таблица
        /// </summary>
        private Type _type;
        /// <summary>
        /// Resolves the detail window type by assembly-qualified name on first use and caches it.
        /// If Type.GetType returns null, nothing is cached and the lookup runs again on the next
        /// access.
        /// </summary>
        private Type WinType
        {
            get
            {
                if (_type == null)
                {
                    _type = Type.GetType("SelbeLia.Scheme.UI.Windows.CheckProjectWindow, SelbeLia.Controllers.RT.UI");
                }
                return _type;
            }
        }

        /// <summary>
        /// Creates a new detail window by reflection on each invocation. It does so only if the
        /// command came from a FrameworkElement, WinType resolves and the new object implements
        /// IToolDialog. The dialog gets the table's Source, a property path string and the current
        /// selection.
        /// </summary>
        private static void OnOpenDetail(object sender, ExecutedRoutedEventArgs e)
        {
            var fe = e.OriginalSource as FrameworkElement;
            if (fe == null) return;

            var msgTable = sender as MessageTable;
            var type = msgTable.WinType;
            if (type == null) return;
            if (Activator.CreateInstance(type) is IToolDialog instance)
            {
                instance.CreateDialog(msgTable.Source, "ItemInstance.Parent.Services[BaseCachedFormService].UIErrors", msgTable.SelectedItem);
            }
        }

        private static void OnCanOpenDetail(object sender, CanExecuteRoutedEventArgs e)
        {
            var msgTable = sender as MessageTable;

            // выключить кнопку поиска в проверке проекта
            var window = VisualHelper.FindAncestor<Window>(msgTable);
            // The command is disabled only when the hosting window is of the WinType type. When
            // WinType is null, the comparison never matches and the command stays enabled.
            if (window != null)
            {
                if (window.GetType() == msgTable.WinType)
                {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
        }

        private static void OnCopyAllErrors(object sender, ExecutedRoutedEventArgs e)
        {
            var msgTable = sender as MessageTable;
            if (msgTable == null) return;

            string res = GetErrorsText(msgTable);
            // Passing true keeps the text on the clipboard after the application exits. The
            // confirmation appears only when a project and its IUIService are found; the copy
            // itself does not depend on them.
            Clipboard.SetDataObject(res, true);
            var project = msgTable.Project;
            if (project == null) return;

            IUIService uiService = project.GetService<IUIService>();
            if (uiService != null)
                uiService.Show(AlvaVio.Framework.UI.Properties.Resources.MessageTable_OnCopyAllErrors_Сообщение, 
                    AlvaVio.Framework.UI.Properties.Resources.MessageTable_OnCopyAllErrors_Список_ошибок_скопирован_в_буфер_обмена);
        }

        private static void OnCanCopyAllErrors(object sender, CanExecuteRoutedEventArgs e)
        {
            // HasErrors is true when there is nothing to list, so copying is enabled only when
            // Source holds at least one item.
            if (HasErrors(sender as MessageTable))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// Returns true when Source is not enumerable or yields nothing, and false for a null
        /// table. For example, an empty list makes MoveNext return false, so the result is true.
        /// Only the first element is requested.
        /// </summary>
        private static bool HasErrors(MessageTable table)
        {
            if (table == null) return false;
            var source = (table.Source as IEnumerable);
            return source == null || !source.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// Writes one line per message using ToString, each followed by a newline. A Source that is
        /// not enumerable gives an empty string.
        /// </summary>
        private static string GetErrorsText(MessageTable table)
        {
            var source = (table.Source as IEnumerable);
            if (source == null) return @"";

            var sb = new StringBuilder();
            foreach (var msg in source)
            {
                sb.AppendLine(msg.ToString());
            }
            return sb.ToString();
        }

        private static void OnCanSendErrorsEmail(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasErrors(sender as MessageTable))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// Prefers a ProjectInstance set directly as DataContext. Otherwise it takes the first
        /// SystemMessage of an enumerable DataContext and uses the project of its ItemInstance
        /// source. An empty list, a non-item source or any other DataContext gives null.
        /// </summary>
        public ProjectInstance Project
        {
            get
            {
                ProjectInstance instance = DataContext as ProjectInstance;
                if (instance == null)
                {
                    SystemMessage sysmsg = (DataContext as IEnumerable<SystemMessage>)?.FirstOrDefault();
                    if (sysmsg == null) return null;
                    var ii = sysmsg.Source as ItemInstance;
                    instance = ii?.ProjectInstance;
                }
                return instance;
            }
        }

        /// <summary>
        /// Falls back to a VisualInstance DataContext when Project is null, and stops if that fails
        /// too. The error text goes to the timed trace, then the shared ErrorReportWindow instance
        /// gets the table's owner window and the project and is shown.
        /// </summary>
        private static void OnSendErrorsEmail(object sender, ExecutedRoutedEventArgs e)
        {
            var tempFolderName = System.IO.Path.GetTempPath();
            var msgTable = sender as MessageTable;
            if (msgTable == null) return;
            var instance = msgTable.Project;
            if (instance == null)
            {
                var vi = msgTable.DataContext as VisualInstance;
                if (vi == null) return;
                instance = vi.ProjectInstance;
            }
            var res = GetErrorsText(msgTable);
            TimedTrace.WriteTimed(res);

            Window owner = ProjectHelper.GetOwnerWindow(msgTable);
            AlvaVio.Framework.UI.Editors.ErrorReportWindow.Instance.Owner = owner;
            AlvaVio.Framework.UI.Editors.ErrorReportWindow.Instance.Project = instance;
            AlvaVio.Framework.UI.Editors.ErrorReportWindow.Instance.Show();
        }

        /// <summary>
        /// Gives null when no resource has this key or it is not a ViewBase; GetGroup does the same
        /// for CollectionViewSource.
        /// </summary>
        public override ViewBase GetView(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(MessageTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(MessageTable), res)) as CollectionViewSource;
        }
    }
}

/*
 * A WPF user control that shows its Source collection in a templated ListView whose GridView holds
 * SortableGridViewColumn columns, all driven by a TableControlSettings object. Every registered
 * dependency property reports changes to one static callback: a Source change rebinds the grouped
 * CollectionViewSource, a SelectedItem change pushes selection into the ListView, and a Settings
 * change moves the subscription to the new settings object's own change event.
 * InitializeTemplateSettings merges column settings with the persisted ones, sets widths,
 * visibility and order, rebuilds the Columns submenu and replays sorting. Header clicks and
 * SortCommand sort through a shared comparer set as the view's CustomSort, and the view's Filter
 * calls Filt. A shared _internalChange flag stops selection updates from the ListView and from
 * SelectedItem from feeding back into each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Property;
using AlvaVio.Library.CustomWindows;
using AlvaVio.Library.CustomControls.Views;
using AlvaVio.Library.Settings;
using SelbeLia.Resources.Localization;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Declares the PART_ListView part that OnApplyTemplate fetches into lv; sorting, grouping,
    /// filtering, column layout and selection all work through that ListView.
    /// </summary>
    [TemplatePart(Name = "PART_ListView", Type = typeof(ListView))]
    public class TableControl : UserControl, INotifyPropertyChanged, IDisposable
    {
        #region Create Dependency properties

        /// <summary>
        /// No case in OnPropertyChanged handles this property, so inside this class a change only
        /// raises PropertyChanged.
        /// </summary>
        public static DependencyProperty HeaderWidthAndFiltControlProperty = DependencyProperty.Register(
             "HeaderWidthAndFiltControl",
             typeof(bool),
             typeof(TableControl),
             new PropertyMetadata(OnPropertyChanged)
             );

        public bool HeaderWidthAndFiltControl
        {
            get { return (bool)GetValue(HeaderWidthAndFiltControlProperty); }
            set { SetValue(HeaderWidthAndFiltControlProperty, value); }
        }

        /// <summary>
        /// Backing fields for the four routed commands; the static constructor fills them once for
        /// the type.
        /// </summary>
        private static RoutedCommand _clearAllCommand;
        private static RoutedCommand _setAllCommand;
        private static RoutedCommand _sortCommand;
        private static RoutedCommand _renameCommand;

        /// <summary>
        /// Bubbling event raised by RaiseSelectionChangedEvent with a snapshot of the ListView's
        /// selected items, after selection changes from either the ListView or SelectedItem.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent =
        EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble,
            typeof(SelectionEventHandler), typeof(TableControl));

        /// <summary>
        /// A change re-runs SetGroup when Settings.Group is set, which rebinds the grouping
        /// CollectionViewSource and the ListView to the new collection.
        /// </summary>
        public static DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source",
            typeof(object),
            typeof(TableControl),
             new PropertyMetadata(OnPropertyChanged)
            );

        /// <summary>
        /// Holds either one item or an IEnumerable of items; lv_SelectionChanged stores the
        /// ListView's SelectedItems collection itself here.
        /// </summary>
        public static DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem",
            typeof(object),
            typeof(TableControl),
            new PropertyMetadata(OnPropertyChanged)
            );

        /// <summary>
        /// Replacing this value moves the change subscription from the old settings object to the
        /// new one in OnSettingsChanged.
        /// </summary>
        public static DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings",
            typeof(TableControlSettings),
            typeof(TableControl),
             new PropertyMetadata(OnPropertyChanged)
            );

        /// <summary>
        /// Defaults to true; OnPropertyChanged has no case for it, so here a change only raises
        /// PropertyChanged.
        /// </summary>
        public static DependencyProperty ChangeStyleRightProperty = DependencyProperty.Register(
            "ChangeStyleRight",
            typeof(bool),
            typeof(TableControl),
            new PropertyMetadata(true, OnPropertyChanged)
            );

        /// <summary>
        /// Like ChangeStyleRight, a change only reaches the generic PropertyChanged notification in
        /// this class.
        /// </summary>
        public static DependencyProperty PerformanceSettingsProperty = DependencyProperty.Register(
            "PerformanceSettings",
            typeof(TableControlPerformanceSettings),
            typeof(TableControl),
            new PropertyMetadata(OnPropertyChanged)
            );

        #endregion

        /// <summary>
        /// Registering the class command bindings here means they are set up before any instance
        /// exists and are shared by every TableControl.
        /// </summary>
        static TableControl()
        {
            InitializeCommands();
        }

        /// <summary>
        /// When false, InitializeTemplateSettings keeps each column's own Settings object even when
        /// a persisted entry with the same name exists.
        /// </summary>
        public bool RestoreViewDisplayName { get; set; } = true;

        /// <summary>
        /// Assigning Settings here already runs OnSettingsChanged and subscribes to the settings
        /// events, but lv is still null, so view and group are applied only later in
        /// OnApplyTemplate. Group holds the resource key that SetGroup passes to TryFindResource.
        /// </summary>
        public TableControl()
        {
            Settings = new TableControlSettings
            {
                Group = "src",
                RecordMargin = new Thickness(0),
                BackBrush = new LinearGradientBrush(Colors.White, Colors.AliceBlue, 90.0)
            };
        }

        #region Commands

        public static RoutedCommand SetAllCommand
        {
            get { return _setAllCommand; }
        }

        public static RoutedCommand ClearAllCommand
        {
            get { return _clearAllCommand; }
        }

        public static RoutedCommand SortCommand
        {
            get { return _sortCommand; }
        }

        public static RoutedCommand RenameCommand
        {
            get { return _renameCommand; }
        }

        /// <summary>
        /// Each command gets a class-level binding, so a command routed to any TableControl runs
        /// the matching static handler with that control as sender.
        /// </summary>
        protected static void InitializeCommands()
        {
            _setAllCommand = new RoutedCommand("SetAllCommand", typeof(TableControl));
            CommandManager.RegisterClassCommandBinding(typeof(TableControl), new CommandBinding(_setAllCommand, OnSetAllCommand));

            _clearAllCommand = new RoutedCommand("ClearAllCommand", typeof(TableControl));
            CommandManager.RegisterClassCommandBinding(typeof(TableControl), new CommandBinding(_clearAllCommand, OnClearAllCommand));

            _sortCommand = new RoutedCommand("SortCommand", typeof(TableControl));
            CommandManager.RegisterClassCommandBinding(typeof(TableControl), new CommandBinding(_sortCommand, OnSortCommand));

            _renameCommand = new RoutedCommand("RenameCommand", typeof(TableControl));
            CommandManager.RegisterClassCommandBinding(typeof(TableControl), new CommandBinding(_renameCommand, OnRenameCommand));
        }

        /// <summary>
        /// The handlers ignore senders that are not a TableControl; the set-all and clear-all
        /// handlers then call the instance method on that control.
        /// </summary>
        private static void OnSetAllCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var target = sender as TableControl;

            if (target != null)
            {
                target.OnSetAll();
            }
        }

        private static void OnClearAllCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var target = sender as TableControl;

            if (target != null)
            {
                target.OnClearAll();
            }
        }

        private static void OnSortCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var target = sender as TableControl;

            if (target != null)
            {
                // OnSort finds the ListView and header from e.Parameter rather than from the
                // target, so the command parameter has to be an element of the clicked column
                // header.
                OnSort(sender, e);
            }
        }

        private static void OnRenameCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var target = sender as TableControl;

            if (target != null)
            {
                OnRename(sender, e);
            }
        }


        /// <summary>
        /// Every element of Source is cast to IInfoItem, so Source must be an IEnumerable whose
        /// items all implement it; the change goes to the items, not to the ListView's view.
        /// </summary>
        protected void OnSetAll()
        {
            if (_disposed)
                    return;
            foreach (var e in Source as IEnumerable)
            {
                ((IInfoItem)e).Checked = true;
            }

        }

        /// <summary>
        /// Mirror of OnSetAll: clears Checked on every Source item under the same IInfoItem
        /// precondition.
        /// </summary>
        protected void OnClearAll()
        {
            if (_disposed)
                return;

            foreach (var e in Source as IEnumerable)
            {
                ((IInfoItem)e).Checked = false;
            }
        }

        /// <summary>
        /// Renames a column from its header context: e.Parameter must lead to a
        /// GridViewColumnHeader whose column is a SortableGridViewColumn, otherwise nothing
        /// happens.
        /// </summary>
        protected static void OnRename(object sender, ExecutedRoutedEventArgs e)
        {
            var header = VisualHelper.FindAncestor<GridViewColumnHeader>(e.Parameter);

            if (header == null)
                return;

            var column = header.Column as SortableGridViewColumn;

            if (column == null)
                return;

            var win = new TextInputWindow
            {
                Input = column.Settings.DisplayName,
                Title = SelbeLiaLocalization.EnterNewName
            };

            // The dialog is modal; only a DialogResult of true applies the new text, and cancel or
            // closing leaves the name unchanged.
            win.ShowDialog();

            if (!win.DialogResult.HasValue || !win.DialogResult.Value)
            {
                return;
            }

            // DisplayName is written into the column settings so it persists, and Header is set as
            // well so the visible caption changes right away.
            column.Settings.DisplayName = win.Input;
            column.Header = win.Input;
        }

        protected static void OnSort(object sender, ExecutedRoutedEventArgs e)
        {
            // Routes the command through the same path as a header click, so SortableHeaders and
            // CanSort are honoured here too.
            OnColumnHeaderClicked(VisualHelper.FindAncestor<ListView>(e.Parameter), VisualHelper.FindAncestor<GridViewColumnHeader>(e.Parameter));
        }

        #endregion

        #region Public events

        public event SelectionEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        /// <summary>
        /// GetSelected reads lv directly, so this must only run once the template has supplied the
        /// ListView.
        /// </summary>
        protected virtual void RaiseSelectionChangedEvent()
        {
            var newEventArgs = new SelectionChangedArgs(SelectionChangedEvent, GetSelected<object>());
            RaiseEvent(newEventArgs);
        }



        #endregion

        #region Public properties

        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public TableControlSettings Settings
        {
            get { return GetValue(SettingsProperty) as TableControlSettings; }
            set { SetValue(SettingsProperty, value); }
        }

        public bool ChangeStyleRight
        {
            get { return (bool)GetValue(ChangeStyleRightProperty); }
            set { SetValue(ChangeStyleRightProperty, value); }
        }

        public TableControlPerformanceSettings PerformanceSettings
        {
            get { return GetValue(PerformanceSettingsProperty) as TableControlPerformanceSettings; }
            set { SetValue(PerformanceSettingsProperty, value); }
        }

        #endregion

        /// <summary>
        /// Handles changes raised by the settings object itself; the case labels must equal the
        /// names of its properties, and names not listed are ignored.
        /// </summary>
        private void Settings_PropertyChangedCallbackEvent(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                case "View":
                    OnViewChanged(e);
                    break;
                // Copies the flag to the GridView so header dragging follows the setting at once.
                case "MovableHeaders":
                    if (lv != null)
                    {
                        var view = lv.View as GridView;
                        if (view != null)
                        {
                            view.AllowsColumnReorder = Settings.MovableHeaders;
                        }
                    }
                    break;
                case "Group":
                    OnGroupChanged(e);
                    break;
                // Updates the converter of each existing column so the new format shows without
                // rebuilding columns; every column in the GridView must be a
                // SortableGridViewColumn, since the foreach casts each one.
                case "DateTimeFormat":
                    if (e.NewValue != null)
                    {
                        if (lv != null)
                        {
                            var view = lv.View as GridView;
                            if (view != null)
                                foreach (SortableGridViewColumn col in view.Columns)
                                {
                                    if (Settings != null && col.Converter is EventRecDateTimeLocalConverter)
                                        ((EventRecDateTimeLocalConverter)col.Converter).DateTimeFormat = e.NewValue.ToString();
                                }
                        }
                    }
                    break;
                // Sets IsHitTestVisible from the flag, so turning tooltips off also stops the
                // control from receiving mouse input; OnToolTipOpening suppresses the tooltip
                // itself.
                case "ShowToolTip":
                    IsHitTestVisible = (bool)e.NewValue;
                    break;
            }
        }

        /// <summary>
        /// Reads a property by reflection and returns its text. The converter is chosen in this
        /// order: the given one, then a TypeConverterAttribute on the property, then
        /// TypeDescriptor's converter for the value. A null PropertyInfo, a null value or any
        /// exception (logged through TimedTrace) yields an empty string.
        /// </summary>
        public static object GetValue(PropertyInfo pi, object er, TypeConverter converter = null)
        {
            try
            {
                if (pi != null)
                {
                    var val1 = pi.GetValue(er, null);
                    if (val1 == null)
                    {
                        return "";
                    }

                    if (converter == null)
                    {
                        var attrs = pi.GetCustomAttributes(TypeConverterAttributeType, true);
                        if (attrs.Length > 0)
                        {
                            // ConverterTypeName is resolved with Type.GetType; if it cannot be
                            // resolved, CreateInstance throws and the catch below returns an empty
                            // string.
                            var dropDownConverter = Type.GetType(((TypeConverterAttribute)attrs[0]).ConverterTypeName);
                            converter = (TypeConverter)Activator.CreateInstance(dropDownConverter);
                        }
                        else
                        {
                            converter = TypeDescriptor.GetConverter(val1);
                        }
                    }

                    return converter.ConvertTo(val1, typeof (string));
                }

                return "";
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                return "";
            }
        }


        /// <summary>
        /// View filter for one item. Only columns with non-empty Filter text are checked, and the
        /// first of them whose property exists and has a non-null value decides the result; with no
        /// such column the item is kept. Example: Filter "err" on "Error 5" matches as a substring
        /// and returns true; Filter "^E.*5$" misses as a substring but matches as a regex; Filter
        /// "[" misses and is an invalid pattern, so the item is rejected.
        /// </summary>
        public static bool Filt(object de, TableControlSettings settings,
            Dictionary<string, PropertyInfo> PICache, Dictionary<string, TypeConverter> ConvertCache)
        {
            Type myType = de.GetType();

            foreach (
                var filterColumn in
                    settings.Columns.Where(c => !string.IsNullOrEmpty(c.Filter)))
            {
                PropertyInfo pi = null;
                // Property lookups are cached by SortPropertyName; a null result is cached too, so
                // a missing property is not searched for again.
                if (PICache == null || !PICache.TryGetValue(filterColumn.SortPropertyName, out pi))
                {
                    pi = myType.GetProperty(filterColumn.SortPropertyName);
                    if (PICache != null) PICache.Add(filterColumn.SortPropertyName, pi);
                }
                if (pi != null)
                {
                    object val = null;
                    {
                        if (val == null)
                        {
                            val = pi.GetValue(de, null);
                        }

                        TypeConverter converter = null;
                        // A converter is cached only when a TypeConverterAttribute resolves to a
                        // type; otherwise converter stays null and the value's ToString is used
                        // below.
                        if (ConvertCache == null || !ConvertCache.TryGetValue(filterColumn.SortPropertyName, out converter))
                        {
                            var properties = TypeDescriptor.GetProperties(myType);
                            foreach (PropertyDescriptor property in properties)
                            {
                                if (property.Name != pi.Name)
                                {
                                    continue;
                                }

                                var dropDownAttribute =
                                    (TypeConverterAttribute)
                                        property.Attributes[typeof (TypeConverterAttribute)];
                                if (dropDownAttribute != null)
                                {
                                    var dropDownConverter = Type.GetType(dropDownAttribute.ConverterTypeName);
                                    if (dropDownConverter != null)
                                    {
                                        converter = (TypeConverter) Activator.CreateInstance(dropDownConverter);
                                        if (ConvertCache == null)
                                        {
                                            break;
                                        }
                                        ConvertCache.Add(filterColumn.SortPropertyName, converter);
                                        break;
                                    }
                                }
                            }
                        }

                        if (val != null)
                        {
                            if (converter != null)
                            {
                                // The converter supplies the display text, so the filter matches
                                // what the user sees in the column rather than the raw value.
                                val = converter.ConvertTo(val, typeof (string));
                            }
                            // Both sides are upper-cased, so the substring test ignores case.
                            if (!val.ToString().ToUpper().Contains(filterColumn.Filter.ToUpper()))
                            {
                                // When the plain text is not found, the filter is tried as a
                                // regular expression; a pattern that cannot be parsed makes the
                                // item fail instead of throwing.
                                System.Text.RegularExpressions.Regex re;
                                try
                                {
                                    re = new System.Text.RegularExpressions.Regex(filterColumn.Filter.ToUpper());
                                }
                                catch (ArgumentException)
                                {
                                    return false;
                                }
                                System.Text.RegularExpressions.Match m = re.Match(val.ToString().ToUpper());
                                if (m.Success)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Instance overload that SetGroup assigns as the view's Filter delegate; it passes this
        /// control's settings and its caches, which live as long as the control.
        /// </summary>
        public bool Filt(object de)
        {
            return Filt(de, Settings,PICache, ConvertCache);
        }

        /// <summary>
        /// Marking the event handled stops the tooltip from opening while ShowToolTip is false;
        /// with null Settings the tooltip opens normally.
        /// </summary>
        protected override void OnToolTipOpening(ToolTipEventArgs e)
        {
            if ((Settings != null) && (!Settings.ShowToolTip))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The View setting is a resource id that GetView turns into a ComponentResourceKey.
        /// </summary>
        private void OnViewChanged(DependencyPropertyChangedEventArgs e)
        {
            var res = e.NewValue.ToString();
            SetView(res);
        }

        private void OnGroupChanged(DependencyPropertyChangedEventArgs e)
        {
            SetGroup(e.NewValue.ToString());
        }

        /// <summary>
        /// Both caches are keyed by SortPropertyName and are filled lazily by Filt.
        /// </summary>
        private readonly Dictionary<string, System.Reflection.PropertyInfo> PICache = new Dictionary<string, System.Reflection.PropertyInfo>();
        private readonly Dictionary<string, TypeConverter> ConvertCache = new Dictionary<string, TypeConverter>();

        /// <summary>
        /// Keeps the ordered list of sorted columns in Sort; a column's position there is its sort
        /// priority, and UpdateSort installs this comparer as the view's CustomSort.
        /// </summary>
        protected DefaultListViewComparer defaultComparer = new DefaultListViewComparer { UseSimpleBinding = true };

        private static readonly Type TypeConverterAttributeType = typeof(TypeConverterAttribute);

        /// <summary>
        /// One shared static delegate, so RemoveHandler in UnRegisterSortHandler removes the same
        /// instance that RegisterSortHandler added.
        /// </summary>
        private static readonly RoutedEventHandler columnClickhandler = OnColumnHeaderClicked;

        /// <summary>
        /// Listens for Click events bubbling up from header buttons inside the ListView; lv must
        /// already be set.
        /// </summary>
        private void RegisterSortHandler()
        {
            lv.AddHandler(ButtonBase.ClickEvent, columnClickhandler);
        }

        public void UnRegisterSortHandler()
        {
            lv.RemoveHandler(ButtonBase.ClickEvent, columnClickhandler);
        }


        /// <summary>
        /// Ignores the padding header right of the last column and columns that are not
        /// SortableGridViewColumn. The owning TableControl is found from the ListView, and its
        /// SortableHeaders flag and the column's CanSort both have to allow sorting.
        /// </summary>
        public static void OnColumnHeaderClicked(ListView view, GridViewColumnHeader headerClicked)
        {
            if (view == null)
                return;

            if (headerClicked == null)
                return;

            if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                var sortableGridViewColumn = headerClicked.Column as SortableGridViewColumn;
                if (sortableGridViewColumn != null)
                {
                    var tableControl = view.FindAncestor<TableControl>();

                    if (tableControl != null)
                    {
                        if (!tableControl.Settings.SortableHeaders)
                            return;

                        if (sortableGridViewColumn.CanSort)
                            tableControl.ApplySort(sortableGridViewColumn);
                    }
                }
            }
        }

        /// <summary>
        /// e.OriginalSource has to be the GridViewColumnHeader itself; a click on any other element
        /// inside the ListView gives null here and is ignored.
        /// </summary>
        private static void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            OnColumnHeaderClicked(sender as ListView, e.OriginalSource as GridViewColumnHeader);
        }

        /// <summary>
        /// Lets code sort a known column without a header element, under the same SortableHeaders
        /// and CanSort checks as a click.
        /// </summary>
        public void ManualClick(ListView sender, SortableGridViewColumn e)
        {
            var sortableGridViewColumn = e;

            if (!Settings.SortableHeaders)
                return;

            if (sortableGridViewColumn.CanSort)
                ApplySort(sortableGridViewColumn);
        }
        
        /// <summary>
        /// Updates the comparer after a column's direction changed. Without MultiSort, every other
        /// sorted column is cleared first. The column is then added to or removed from
        /// defaultComparer.Sort, and each column's SortOrder is renumbered. Example with MultiSort:
        /// sort A then B gives Sort [A, B], so A gets SortOrder 1, B gets 2, and unsorted columns
        /// get 1.
        /// </summary>
        protected virtual void UpdateSort(SortableGridViewColumn sortableGridViewColumn)
        {
            if (!Settings.MultiSort)
            {
                // ToArray takes a copy so columns can be removed from Sort while the loop runs.
                foreach (var e in defaultComparer.Sort.ToArray())
                {
                    if (e == sortableGridViewColumn)
                        continue;

                    e.IsSorted = false;
                    defaultComparer.Sort.Remove(e);
                }
            }

            if (!string.IsNullOrEmpty(sortableGridViewColumn.SortPropertyName))
            {
                if (defaultComparer == null)
                {
                    lv.Items.SortDescriptions.Clear();
                    if (sortableGridViewColumn.IsSorted)
                    {
                        SortDescription sortDescription = new SortDescription(sortableGridViewColumn.SortPropertyName, sortableGridViewColumn.SortDirection.Value);
                        lv.Items.SortDescriptions.Add(sortDescription);
                    }
                }
                else
                {
                    // CustomSort exists only on ListCollectionView; for another view type nothing
                    // is sorted, but SortOrder is still renumbered below.
                    var dataView = CollectionViewSource.GetDefaultView(lv.ItemsSource) as ListCollectionView;

                    if (dataView != null)
                    {
                        if (sortableGridViewColumn.IsSorted)
                        {
                            if (!defaultComparer.Sort.Contains(sortableGridViewColumn))
                                defaultComparer.Sort.Add(sortableGridViewColumn);
                        }
                        else
                        {
                            defaultComparer.Sort.Remove(sortableGridViewColumn);
                        }

                        // Assigning CustomSort again makes the view re-sort with the updated
                        // column list.
                        dataView.CustomSort = defaultComparer;
                    }
                }
            }

            var view = lv.View as GridView;
            if (view != null)
            {
                foreach (SortableGridViewColumn col in view.Columns)
                {
                    if (defaultComparer.Sort.Contains(col))
                        col.Settings.SortOrder = defaultComparer.Sort.IndexOf(col) + 1;
                    else
                        col.Settings.SortOrder = 1;
                }
            }
        }

        /// <summary>
        /// A column without a SortPropertyName has no value to sort by, so it only resets its sort
        /// state; the OnApplySort hook runs either way.
        /// </summary>
        public void ApplySort(SortableGridViewColumn sortableGridViewColumn)
        {
            if (string.IsNullOrEmpty(sortableGridViewColumn.SortPropertyName))
            {
                sortableGridViewColumn.ResetSort();
            }
            else
            {
                sortableGridViewColumn.SetSortDirection();
                UpdateSort(sortableGridViewColumn);
            }

            OnApplySort();
        }

        protected virtual void OnApplySort()
        {

        }

        /// <summary>
        /// row is null when the press is outside any ListViewItem; if the hook marks the event
        /// handled, base handling is skipped.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var row = VisualHelper.FindAncestor<ListViewItem>(e.OriginalSource);
            ListViewItemLeftButtonDown(row, e);
            if (e.Handled)
                return;

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected virtual void ListViewItemLeftButtonDown(ListViewItem parent, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Same pattern as the left-button handler: subclasses see the row under the pointer first
        /// and can stop base handling.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            var row = VisualHelper.FindAncestor<ListViewItem>(e.OriginalSource);
            ListViewItemMouseMove(row, e);
            if (e.Handled)
                return;

            base.OnPreviewMouseMove(e);
        }

        protected virtual void ListViewItemMouseMove(ListViewItem parent, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Rebinds the ListView through the CollectionViewSource named by res. _internalChange is
        /// set for the whole method, so selection events raised by the rebinding are ignored by
        /// lv_SelectionChanged and do not overwrite SelectedItem; finally clears the flag even
        /// after an exception.
        /// </summary>
        private void SetGroup(string res)
        {
            try
            {
                _internalChange = true;

                if (lv != null)
                {
                    CollectionViewSource group = GetGroup(res);

                    if (group != null)
                    {
                        // The selection is copied first because replacing ItemsSource drops the
                        // ListView's current selection.
                        List<object> sel = new List<object>();

                        foreach (var item in lv.SelectedItems)
                        {
                            sel.Add(item);
                        }

                        // The resource's Source is bound two-way to this control's Source, so the
                        // CollectionViewSource follows each new collection.
                        var cvsBind = new Binding("Source") { Source = this, Mode = BindingMode.TwoWay };

                        BindingOperations.SetBinding(group, CollectionViewSource.SourceProperty, cvsBind);

                        var myBinding = new Binding();
                        myBinding.Source = group;

                        BindingOperations.SetBinding(lv, ItemsControl.ItemsSourceProperty, myBinding);

                        var dataView = CollectionViewSource.GetDefaultView(lv.ItemsSource);

                        if (dataView != null)
                        {
                            // The filter goes on the default view of the new ItemsSource, so Filt
                            // applies to whatever collection the resource wraps.
                            dataView.Filter = Filt;
                        }

                        lv.SelectedItems.Clear();

                        foreach (var item in sel)
                        {
                            lv.SelectedItems.Add(item);
                        }

                        // If none of the old items could be reselected, the first Source item is
                        // selected, but only when Source is an IList with at least one element.
                        if (lv.SelectedItems.Count == 0)
                        {
                            var arr = Source as IList;
                            if (arr != null && arr.Count > 0)
                            {
                                lv.SelectedItems.Add(arr[0]);
                            }
                        }
                    }
                }
            }
            finally
            {
                _internalChange = false;
            }
        }

        /// <summary>
        /// Finds a CollectionViewSource resource by plain key in this control's resource scope;
        /// null when it is missing or of another type, and SetGroup then does nothing.
        /// </summary>
        public virtual CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(res) as CollectionViewSource;
        }

        /// <summary>
        /// After a new view is set, InitializeTemplateSettings applies the stored column settings
        /// to the new view's columns.
        /// </summary>
        private void SetView(string res)
        {
            if (lv != null)
            {
                ViewBase view = GetView(res);

                if (view != null)
                {
                    lv.View = view;
                    var cm = MenuColumns;
                    InitializeTemplateSettings();
                }
            }
        }

        /// <summary>
        /// View resources must be declared with a ComponentResourceKey whose type is TableControl
        /// and whose id is the View setting.
        /// </summary>
        public virtual ViewBase GetView(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(TableControl), res)) as ViewBase;
        }

        /// <summary>
        /// Searches only top-level ContextMenu items; returns null when there is no ContextMenu or
        /// no matching item, and callers then skip all menu work.
        /// </summary>
        public MenuItem MenuColumns
        {
            get
            {
                if (ContextMenu == null)
                    return null;
                
                foreach (var it in ContextMenu.Items)
                {
                    if (it is MenuItem)
                    {
                        var menu = (MenuItem)it;
                        // The columns submenu is recognised by its localized header text, so that
                        // text must equal SelbeLiaLocalization.Columns.
                        if ((menu.Header != null) && (menu.Header.ToString() == SelbeLiaLocalization.Columns))
                            return menu;
                    }
                }

                return null;
            }
        }


        /// <summary>
        /// Shared change callback for every dependency property of the control; it does nothing
        /// once the control is disposed, and otherwise ends by raising PropertyChanged with the
        /// property's name.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (TableControl) d;

            if (target._disposed)
                return;

            switch (e.Property.Name)
            {
                case "SelectedItem":
                    // Skipped while _internalChange is set, as when lv_SelectionChanged writes
                    // SelectedItem, so the ListView's own selection is not cleared and rebuilt.
                    if (!target._internalChange && target.lv != null)
                    {
                        target._internalChange = true;
                        target.lv.SelectedItems.Clear();

                        if (e.NewValue != null)
                        {
                            // An IEnumerable value selects each of its elements; any other value
                            // is selected as a single item.
                            if (e.NewValue is IEnumerable)
                            {
                                foreach (var sx in (IEnumerable) e.NewValue)
                                {
                                    target.lv.SelectedItems.Add(sx);
                                }
                            }
                            else
                            {
                                target.lv.SelectedItems.Add(e.NewValue);
                            }
                        }

                        // The hook gets null event args here, so overrides must not rely on e.
                        target.OnSelectionChanged(target, null);
                        target.RaiseSelectionChangedEvent();
                        target._internalChange = false;
                    }
                    break;
                case "Source":
                    if ((target.Settings != null) && (target.Settings.Group != null))
                        target.SetGroup(target.Settings.Group.ToString());
                    break;
                case "Settings":
                    target.OnSettingsChanged(e);
                    break;
            }

            target.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// The old settings object is unsubscribed first so it can no longer drive this control;
        /// the new one is subscribed after the template settings and view have been applied.
        /// </summary>
        private void OnSettingsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                ((TableControlSettings) e.OldValue).PropertyChangedCallbackEvent -= Settings_PropertyChangedCallbackEvent;

            InitializeTemplateSettings();

            if ((Settings != null) && (Settings.View != null))
                SetView(Settings.View.ToString());

            if (e.NewValue != null)
                ((TableControlSettings) e.NewValue).PropertyChangedCallbackEvent += Settings_PropertyChangedCallbackEvent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Casts each selected item to G, so a selected item of another type throws
        /// InvalidCastException; lv must not be null.
        /// </summary>
        public G[] GetSelected<G>()
        {
            List<G> list = new List<G>();

            foreach (var itemsSelectedItem in lv.SelectedItems)
            {
                list.Add((G)itemsSelectedItem);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Undoes what OnApplyTemplate attached, so applying a template again does not leave
        /// handlers on the old ListView or add them twice.
        /// </summary>
        private void DetachTemplate()
        {
            if (lv != null)
            {
                BindingOperations.ClearAllBindings(lv);
                lv.SelectionChanged -= lv_SelectionChanged;
                lv.MouseDoubleClick -= lv_MouseDoubleClick;
                lv.MouseDown -= lv_MouseDown;
                UnRegisterSortHandler();
            }
        }

        /// <summary>
        /// Order matters: detach the old part, fetch and hook the new ListView, apply group and
        /// then view, and finally InitializeTemplateSettings, which also covers the case where no
        /// View is set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_disposed)
                return;

            DetachTemplate();

            base.OnApplyTemplate();

            lv = RangeSlider.EnforceInstance<ListView>(this, "PART_ListView");
            lv.SelectionChanged += lv_SelectionChanged;
            lv.MouseDoubleClick += lv_MouseDoubleClick;
            lv.MouseDown += lv_MouseDown;
            RegisterSortHandler();

            if (Settings != null)
            {
                if (Settings.Group != null)
                    SetGroup(Settings.Group.ToString());
                if (Settings.View != null)
                    SetView(Settings.View.ToString());
            }

            InitializeTemplateSettings();
        }

        /// <summary>
        /// When ContextMenuEnabled is false, the menu is hidden and the press is swallowed unless
        /// an IRTModeOwner ancestor exists and is not in runtime mode. Example: with no such
        /// ancestor, right-click never opens the menu. In every other case the menu is made visible
        /// again.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if (!Settings.ContextMenuEnabled)
            {
                var owner = this.FindAncestor<IRTModeOwner>();
                if ((owner == null) || (owner.RuntimeMode))
                {
                    if (ContextMenu != null)
                        ContextMenu.Visibility = Visibility.Collapsed;
                    e.Handled = true;
                    return;
                }
            }
            if (ContextMenu != null)
                ContextMenu.Visibility = Visibility.Visible;
            
            base.OnPreviewMouseRightButtonDown(e);
        }

        /// <summary>
        /// Replays the persisted sorts in SortOrder order so the comparer list is rebuilt with the
        /// same priorities. Without MultiSort each UpdateSort call clears the others, so of sorted
        /// columns A (order 1) and B (order 2) only B stays sorted.
        /// </summary>
        protected virtual void ApplySort()
        {
            if (lv != null)
            {
                var view = lv.View as GridView;
                if ((view != null) && (Settings != null))
                {
                    foreach (var col in view.Columns.Cast<SortableGridViewColumn>().OrderBy(c => c.Settings.SortOrder))
                    {
                        if (col.Settings.IsSorted)
                            UpdateSort(col);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the stored settings to the current GridView columns, then rebuilds the Columns
        /// submenu and replays sorting. Subclasses can run code before and after through the two
        /// hooks, which run even when lv is null.
        /// </summary>
        public void InitializeTemplateSettings()
        {
            OnBeforeInitializeTemplate();

            if (lv != null)
            {
                var view = lv.View as GridView;
                if (view != null)
                {
                    if (Settings != null)
                    {
                        foreach (SortableGridViewColumn col in view.Columns)
                        {
                            // A column adopts the persisted settings object found under its
                            // SortPropertyName, or failing that its DisplayName; a column with no
                            // entry adds its own settings, so they are saved from then on.
                            if (Settings.Columns.Contains(col.SortPropertyName) ||
                                Settings.Columns.Contains(col.DisplayName))
                            {
                                if (RestoreViewDisplayName)
                                {
                                    if (Settings.Columns.Contains(col.SortPropertyName))
                                    {
                                        col.Settings = Settings.Columns[col.SortPropertyName];
                                    }
                                    else
                                    {
                                        col.Settings = Settings.Columns[col.DisplayName];
                                    }
                                }
                            }
                            else
                            {
                                Settings.Columns.Add(col.Settings);
                            }

                            // Columns not marked as sorted lose any sort direction the view
                            // declared, so only persisted sorts are shown.
                            if (!col.Settings.IsSorted)
                            {
                                col.SortDirection = null;
                            }
                        }

                        // An empty VisibleColumns list is filled with every column's
                        // SortPropertyName, so all columns are shown the first time.
                        if (Settings.VisibleColumns.Count == 0)
                        {
                            foreach (SortableGridViewColumn col in view.Columns)
                            {
                                Settings.VisibleColumns.Add(col.SortPropertyName);
                            }
                        }
                        else
                        {
                            foreach (SortableGridViewColumn col in view.Columns)
                            {
                                // A non-fixed column counts as visible when it is listed under any
                                // of its three names; otherwise it gets width 0 and cannot be
                                // resized. Fixed-width columns always take their stored width.
                                if (!col.Settings.FixedWidth)
                                {
                                    if (Settings.VisibleColumns.Contains(col.SortPropertyName) ||
                                        Settings.VisibleColumns.Contains(col.DisplayName) ||
                                        Settings.VisibleColumns.Contains(col.Settings.InitialDisplayName))
                                    {
                                        col.Settings.IsResizable = true;
                                        col.Width = col.Settings.Width;
                                    }
                                    else
                                    {
                                        col.Width = 0;
                                        col.Settings.IsResizable = false;
                                    }
                                }
                                else
                                {
                                    col.Settings.IsResizable = true;
                                    col.Width = col.Settings.Width;
                                }

                                // A column that still has width 0, including a listed one whose
                                // stored width is 0, is removed from VisibleColumns under both
                                // names. Example: stored Width 0 for a listed column leaves it
                                // hidden and unchecked in the menu.
                                if (col.Width == 0.0)
                                {
                                    HideColumn(col.SortPropertyName);
                                    HideColumn(col.DisplayName);
                                }
                            }
                        }

                        view.AllowsColumnReorder = Settings.MovableHeaders;
                    }

                    // The snapshot is taken before Clear; OrderBy is stable, so columns with equal
                    // Order keep their current order.
                    var gridViewColumnCollection = view.Columns.OfType<SortableGridViewColumn>().OrderBy(c => c.Settings.Order).ToArray();
                    
                    // Clear and Add raise Reset and Add actions, which Columns_CollectionChanged
                    // ignores, so the stored Order values are not rewritten here.
                    view.Columns.Clear();

                    foreach (var column in gridViewColumnCollection)
                    {
                        view.Columns.Add(column);
                    }

                    MenuItem cm = MenuColumns;

                    // Menu items are rebuilt from scratch each time; without a Columns submenu the
                    // items are built but not added anywhere.
                    cm?.Items.Clear();

                    foreach (SortableGridViewColumn col in view.Columns)
                    {
                        if ((Settings != null) && (col.Converter is EventRecDateTimeLocalConverter))
                            ((EventRecDateTimeLocalConverter)col.Converter).DateTimeFormat = Settings.DateTimeFormat;

                        // Columns with an empty DisplayName get no menu entry, so the user cannot
                        // hide or show them from the menu.
                        if (col.DisplayName != "")
                        {
                            MenuItem it = new MenuItem
                            {
                                StaysOpenOnClick = true,
                                IsCheckable = true,
                                Header = col.DisplayName,
                                Tag = col.SortPropertyName
                            };

                            col.Header = col.DisplayName;

                            if (Settings != null)
                            {
                                if (Settings.VisibleColumns.Contains(col.SortPropertyName) ||
                                    Settings.VisibleColumns.Contains(col.DisplayName) ||
                                    Settings.VisibleColumns.Contains(col.Settings.InitialDisplayName))
                                {
                                    it.IsChecked = true;
                                }
                            }
                            // Handlers are attached after IsChecked is set, so the initial check
                            // state does not trigger it_Checked.
                            it.Checked += it_Checked;
                            it.Unchecked += it_Unchecked;
                            cm?.Items.Add(it);
                        }
                    }

                    // Removing before adding keeps repeated initialisation from subscribing the
                    // handler more than once.
                    view.Columns.CollectionChanged -= Columns_CollectionChanged;
                    view.Columns.CollectionChanged += Columns_CollectionChanged;

                }
                else
                {
                    // A view that is not a GridView has no columns to list, so the submenu is
                    // emptied and its handlers removed.
                    DetachMenuColumns();
                }
            }

            OnAfterInitializeTemplate();

            ApplySort();
        }

        /// <summary>
        /// On a Move action, every column's stored Order is rewritten from its new position.
        /// Example: moving C to the front of A, B, C gives C 0, A 1, B 2.
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                var view = lv.View as GridView;
                if (view != null)
                {
                    int cnt = 0;
                    foreach (SortableGridViewColumn col in view.Columns)
                    {
                        col.Settings.Order = cnt++;
                    }
                }
            }
        }

        /// <summary>
        /// Hook called at the start of InitializeTemplateSettings, before any column settings are
        /// applied.
        /// </summary>
        protected virtual void OnBeforeInitializeTemplate()
        { }

        protected virtual void OnAfterInitializeTemplate()
        { }

        /// <summary>
        /// Assumes every submenu entry is a MenuItem, as InitializeTemplateSettings builds them;
        /// handlers are removed before clearing so the items no longer reference this control.
        /// </summary>
        private void DetachMenuColumns()
        {
            var cm = MenuColumns;

            if (cm != null)
            {
                foreach (var it in cm.Items.Cast<MenuItem>())
                {
                    it.Checked -= it_Checked;
                    it.Unchecked -= it_Unchecked;
                }
                cm.Items.Clear();
            }
        }

        /// <summary>
        /// The menu header is the column's DisplayName, so HideColumn finds the column by that
        /// name.
        /// </summary>
        private void it_Unchecked(object sender, RoutedEventArgs e)
        {
            MenuItem originalSource = (MenuItem) e.OriginalSource;
            if (originalSource.Header == null)
                return;
            HideColumn(originalSource.Header.ToString());
        }

        /// <summary>
        /// A column matches by SortPropertyName (when non-empty) or by DisplayName; &amp;&amp;
        /// binds tighter than ||, so both tests stand alone. Each match gets width 0, cannot be
        /// resized, and loses all its names from VisibleColumns.
        /// </summary>
        private void HideColumn(string name)
        {
            var view = lv.View as GridView;
            if (view == null)
                return;
            var columns = view.Columns;
                        
            foreach (SortableGridViewColumn col in columns)
            {
                if (!string.IsNullOrEmpty(col.SortPropertyName) && col.SortPropertyName == name
                    || col.DisplayName == name)
                {
                    col.Width = 0;
                    col.Settings.IsResizable = false;

                    // VisibleColumns can hold the same name more than once, since it_Checked adds
                    // without checking, so every occurrence is removed. A column may be listed
                    // under its SortPropertyName, DisplayName or InitialDisplayName.
                    while (Settings.VisibleColumns.Contains(col.SortPropertyName))
                    {
                        Settings.VisibleColumns.Remove(col.SortPropertyName);
                    }

                    while (Settings.VisibleColumns.Contains(col.DisplayName))
                    {
                        Settings.VisibleColumns.Remove(col.DisplayName);
                    }

                    while (Settings.VisibleColumns.Contains(col.Settings.InitialDisplayName))
                    {
                        Settings.VisibleColumns.Remove(col.Settings.InitialDisplayName);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the first column whose SortPropertyName or DisplayName equals the menu header and
        /// records the name that matched in VisibleColumns. Width NaN makes the GridView size the
        /// column to its content.
        /// </summary>
        private void it_Checked(object sender, RoutedEventArgs e)
        {
            var view = lv.View as GridView;
            if (view == null)
                return;
            var columns = view.Columns;
            MenuItem originalSource = (MenuItem)e.OriginalSource;

            if (originalSource.Header == null)
                return;

            var name = originalSource.Header.ToString();

            foreach (SortableGridViewColumn col in columns)
            {
                if (col.SortPropertyName == name)
                {
                    col.Settings.IsResizable = true;
                    col.Width = Double.NaN;
                    Settings.VisibleColumns.Add(col.SortPropertyName);
                    break;
                }
                if (col.DisplayName == name)
                {
                    col.Settings.IsResizable = true;
                    col.Width = Double.NaN;
                    Settings.VisibleColumns.Add(col.DisplayName);
                    break;
                }
            }
        }

        /// <summary>
        /// Focus is moved to the ListView before subclasses get the event.
        /// </summary>
        private void lv_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lv.Focus();
            OnMouseDown(sender, e);

        }

        public virtual void OnMouseDown(object sender, MouseButtonEventArgs e)
        {         
        }

        private void lv_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnMouseDoubleClick(sender, e);
        }

        public virtual void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Copies the ListView's selection into SelectedItem. The flag is set first so the
        /// resulting OnPropertyChanged call does not push the selection back into the ListView, and
        /// it is cleared once the hook and routed event have run.
        /// </summary>
        private void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_internalChange)
                return;
            _internalChange = true;

            if (_disposed)
                return;

            SelectedItem = lv.SelectedItems;
            OnSelectionChanged(sender, e);
            RaiseSelectionChangedEvent();
            _internalChange = false;
        }

        public virtual void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        protected void NotifyPropertyChanged(String s)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(s));
            }
        }

        /// <summary>
        /// Set by OnApplyTemplate and cleared by Dispose; several members use it without a null
        /// check, so they may only run while a template is applied.
        /// </summary>
        public ListView lv;

        /// <summary>
        /// Shared guard set while this control changes the ListView selection or SelectedItem
        /// itself, so the matching change handlers skip their work.
        /// </summary>
        private bool _internalChange;

        /// <summary>
        /// Once set, the property callback, OnApplyTemplate, OnSetAll and OnClearAll return without
        /// doing anything.
        /// </summary>
        protected bool _disposed;

        /// <summary>
        /// Runs once. _disposed is set first, so the property callbacks raised by clearing bindings
        /// and by setting Settings and Source to null return early; the settings subscription is
        /// therefore removed explicitly before Settings is cleared. DetachTemplate needs lv, so lv
        /// is nulled only afterwards.
        /// </summary>
        public virtual void Dispose()
        {

            if (_disposed)
                return;
            _disposed = true;
            BindingOperations.ClearAllBindings(this);

            if (lv != null)
            {
                var view = lv.View as GridView;
                if (view != null)
                {
                    view.Columns.CollectionChanged -= Columns_CollectionChanged;
                }
            }

            if (Settings != null)
                Settings.PropertyChangedCallbackEvent -= Settings_PropertyChangedCallbackEvent;
            Settings = null;

            DetachMenuColumns();

            DetachTemplate();

            if (lv != null)
                lv.Style = null;
            lv = null;

            BindingOperations.ClearAllBindings(this);
            Source = null;
            this.Style = null;
            OnDispose();
        }

        /// <summary>
        /// Hook for subclasses, called last, after bindings, handlers and styles have been
        /// released.
        /// </summary>
        public virtual void OnDispose()
        {}
    
        /// <summary>
        /// Filled on first read of CachedType and reused after that, so GetType runs only once per
        /// instance.
        /// </summary>
        private Type _cachedType = null;

        public Type CachedType
        {
            get
            {
                if (_cachedType == null)
                    _cachedType = GetType();
                return _cachedType;
            }
        }
    }
}

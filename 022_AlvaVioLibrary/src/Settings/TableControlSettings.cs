/*
 * Holds the display and interaction options of a table control as dependency properties, each with
 * its default value and all wired to one static change callback. That callback passes the change
 * to PropertyChangedCallback and then raises OnPropertyChanged with the registered property name.
 * The attributes on each wrapper decide how it shows in a property grid. RefreshProperties.All
 * makes the grid fetch the property list again after an edit, and GetProperties uses that to hide
 * options that the current values make pointless. GetColor and GetBrush expose BackBrush either as
 * a single colour or as the brush itself.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Library.Editors;
using AlvaVio.Library.Property.Inheritance;
using AlvaVio.Library.Resources;

namespace AlvaVio.Library.Settings
{
    public class TableControlSettings : InheritableUndoableSettings, IColored
    {
        /// <summary>
        /// Defaults to true, which also hides RowHeight in GetProperties until it is switched off.
        /// </summary>
        public static DependencyProperty AutoRowHeightProperty =
            DependencyProperty.Register("AutoRowHeight", typeof(bool), typeof(TableControlSettings),
                                        new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// The default is one LinearGradientBrush from white to RGB(220,220,220) at 45 degrees. As
        /// a metadata default, it is the same instance for every settings object that has no local
        /// BackBrush.
        /// </summary>
        public static DependencyProperty BackBrushProperty =
            DependencyProperty.Register("BackBrush", typeof(Brush), typeof(TableControlSettings),
                                        new PropertyMetadata(
                                            new LinearGradientBrush(Colors.White,
                                                                    Color.FromRgb(220, 220, 220), 45), OnPropertyChanged));

        /// <summary>
        /// Defaults to the shared Brushes.Black instance.
        /// </summary>
        public static DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(TableControlSettings),
                                        new PropertyMetadata(Brushes.Black, OnPropertyChanged));

        public static DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(TableControlSettings),
                                        new PropertyMetadata(new Thickness(1, 1, 1, 1), OnPropertyChanged));

        /// <summary>
        /// The default format puts day, month and four-digit year separated by dots, followed by a
        /// 24-hour time with seconds.
        /// </summary>
        public static DependencyProperty DateTimeFormatProperty =
            DependencyProperty.Register("DateTimeFormat", typeof(string), typeof(TableControlSettings),
                                        new PropertyMetadata("dd.MM.yyyy HH:mm:ss", OnPropertyChanged));

        public static DependencyProperty IsHeaderEnabledProperty =
            DependencyProperty.Register("IsHeaderEnabled", typeof(bool), typeof(TableControlSettings),
                                        new PropertyMetadata(true, OnPropertyChanged));


        public static DependencyProperty IsCustomFieldsEnabledProperty =
                DependencyProperty.Register("IsCustomFieldsEnabled", typeof(bool), typeof(TableControlSettings),
                                            new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// The default leaves a 5-unit gap above each record and none on the other sides.
        /// </summary>
        public static DependencyProperty RecordMarginProperty =
            DependencyProperty.Register("RecordMargin", typeof(Thickness), typeof(TableControlSettings),
                                        new PropertyMetadata(new Thickness(0, 5, 0, 0), OnPropertyChanged));


        /// <summary>
        /// The cast matters: Register checks the default against the property type double, and a
        /// plain int 25 would be rejected at type initialization.
        /// </summary>
        public static DependencyProperty RowHeightProperty =
            DependencyProperty.Register("RowHeight", typeof(double), typeof(TableControlSettings),
                                        new PropertyMetadata((double)25, OnPropertyChanged));

        /// <summary>
        /// View and Group are typed object and default to string resource keys. Their wrappers
        /// below hide both from the property grid.
        /// </summary>
        public static DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(object), typeof(TableControlSettings),
                                        new PropertyMetadata("GridViewStyle", OnPropertyChanged));

        public static DependencyProperty GroupProperty =
            DependencyProperty.Register("Group", typeof(object), typeof(TableControlSettings),
                                        new PropertyMetadata("Groupsrc", OnPropertyChanged));

        public static DependencyProperty ContextMenuEnabledProperty =
            DependencyProperty.Register("ContextMenuEnabled", typeof(bool), typeof(TableControlSettings),
                                        new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// No default value is given, so CustomFields starts as null rather than an empty array.
        /// </summary>
        public static DependencyProperty CustomFieldsProperty =
            DependencyProperty.Register("CustomFields", typeof(string[]), typeof(TableControlSettings),
                                        new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// This callback is shared by every property registered here. The change first goes to
        /// PropertyChangedCallback with its old and new values, and then a named change
        /// notification follows.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Setting = d as TableControlSettings;
            if (Setting != null)
                Setting.PropertyChangedCallback(e);
            // e.Property.Name is the registered name, which for every property in this class
            // equals its wrapper's name. Notifications therefore carry names like "RowHeight".
            Setting.OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// RefreshProperties.All tells a property grid to re-read all properties after this one
        /// changes. It sits on nearly every wrapper, so the conditional visibility from
        /// GetProperties stays current.
        /// </summary>
        [DisplayName("Формат времени")]         /*#DYNAMIC#*/
        [Description("Формат отображения даты/времени в таблице сообщений")]
        [RefreshProperties(RefreshProperties.All)]
        public string DateTimeFormat
        {
            get { return (string)GetValue(DateTimeFormatProperty); }
            set { SetValue(DateTimeFormatProperty, value); }
        }

        [DisplayName("Поля записи")]     /*#DYNAMIC#*/
        [Description("Поля записи (разделитель между записями)")]
        [RefreshProperties(RefreshProperties.All)]
        public Thickness RecordMargin
        {
            get { return (Thickness)GetValue(RecordMarginProperty); }
            set { SetValue(RecordMarginProperty, value); }
        }

        [DisplayName("Толщина границы записи")]    /*#DYNAMIC#*/
        [RefreshProperties(RefreshProperties.All)]
        public Thickness BorderThickness
        {
            get { return (Thickness)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        /// <summary>
        /// The Editor attribute names BrushEditor as the grid's UITypeEditor, and BrushConverter
        /// handles text conversion of the brush.
        /// </summary>
        [DisplayName("Цвет фона таблицы")]     /*#DYNAMIC#*/
        [Description("Цвет фона таблицы")]
        [Editor(typeof(BrushEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(BrushConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public Brush BackBrush
        {
            get { return (Brush)GetValue(BackBrushProperty); }
            set { SetValue(BackBrushProperty, value); }
        }

        [DisplayName("Цвет текста заголовка таблицы")]     /*#DYNAMIC#*/
        [Description("Цвет текста заголовка таблицы")]
        [Editor(typeof(BrushEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(BrushConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public Brush HeaderColor
        {
            get { return (Brush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }

        /// <summary>
        /// Turning this off hides SortableHeaders and ResizableHeaders in GetProperties.
        /// MovableHeaders, RenamableHeaders and MultiSort stay listed.
        /// </summary>
        [DisplayName("Управление столбцами")]     /*#DYNAMIC#*/
        [Description("Задействование управления столбцами (сортировка, выбор и изменение ширины столбцов)")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool IsHeaderEnabled
        {
            get { return (bool)GetValue(IsHeaderEnabledProperty); }
            set { SetValue(IsHeaderEnabledProperty, value); }
        }
        [DisplayName("Разрешить пользовательские столбцы")]     /*#DYNAMIC#*/
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool IsCustomFieldsEnabled
        {
            get { return (bool)GetValue(IsCustomFieldsEnabledProperty); }
            set { SetValue(IsCustomFieldsEnabledProperty, value); }
        }

        /// <summary>
        /// While this is true, GetProperties leaves RowHeight out of the grid.
        /// </summary>
        [DisplayName("Автовысота строк")]     /*#DYNAMIC#*/
        [Description("Автоматический подбор высоты строк в зависимости от содержимого")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool AutoRowHeight
        {
            get { return (bool)GetValue(AutoRowHeightProperty); }
            set { SetValue(AutoRowHeightProperty, value); }
        }

        [DisplayName("Высота строк")]     /*#DYNAMIC#*/
        [Description("Принудительное задание высоты строк")]
        [RefreshProperties(RefreshProperties.All)]
        public double RowHeight
        {
            get { return (double)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        /// <summary>
        /// Browsable(false) keeps View and Group out of the property grid. They are still ordinary
        /// dependency properties and still raise change notifications.
        /// </summary>
        [DisplayName("Текущий вид")]     /*#DYNAMIC#*/
        [Description("Ключ ресурса текущего вида")]
        [Browsable(false)]
        public object View
        {
            get { return GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        [DisplayName("Текущая группировка")]     /*#DYNAMIC#*/
        [Description("Ключ ресурса текущей группировки")]
        [Browsable(false)]
        public object Group
        {
            get { return GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }

        [DisplayName("Контекстное меню в RT")]     /*#DYNAMIC#*/
        [Description("Разрешение контекстного меню в RT")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool ContextMenuEnabled
        {
            get { return (bool)GetValue(ContextMenuEnabledProperty); }
            set { SetValue(ContextMenuEnabledProperty, value); }
        }
        /// <summary>
        /// UIPropertyMetadata carries the same default and callback as the PropertyMetadata used
        /// above. Its only addition, animation prohibition, is left at its default.
        /// </summary>
        public static readonly DependencyProperty ResizableHeadersProperty =
                        DependencyProperty.Register("ResizableHeaders", typeof(bool), typeof(TableControlSettings),
                        new UIPropertyMetadata(true, OnPropertyChanged));

        [DisplayName("Управление размером столбцов")]     /*#DYNAMIC#*/
        [Description("Разрешение изменения размера столбцов")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool ResizableHeaders
        {
            get { return (bool)GetValue(ResizableHeadersProperty); }
            set { SetValue(ResizableHeadersProperty, value); }
        }


        public static readonly DependencyProperty MovableHeadersProperty =
                        DependencyProperty.Register("MovableHeaders", typeof(bool), typeof(TableControlSettings),
                        new UIPropertyMetadata(true, OnPropertyChanged));

        [DisplayName("Управление сортировкой")]     /*#DYNAMIC#*/
        [Description("Разрешение изменения сортировки")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool SortableHeaders
        {
            get { return (bool)GetValue(SortableHeadersProperty); }
            set { SetValue(SortableHeadersProperty, value); }
        }


        /// <summary>
        /// This field is declared after the wrapper that reads it. Static fields are initialized
        /// before any instance exists, so the order does not matter.
        /// </summary>
        public static readonly DependencyProperty SortableHeadersProperty =
                       DependencyProperty.Register("SortableHeaders", typeof(bool), typeof(TableControlSettings),
                       new UIPropertyMetadata(true, OnPropertyChanged));


        [DisplayName("Перемещение столбцов")]     /*#DYNAMIC#*/
        [Description("Разрешение перемещения столбцов")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool MovableHeaders
        {
            get { return (bool)GetValue(MovableHeadersProperty); }
            set { SetValue(MovableHeadersProperty, value); }
        }

        [DisplayName("Управление переименованием")]     /*#DYNAMIC#*/
        [Description("Разрешение переименования столбцов")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool RenamableHeaders
        {
            get { return (bool)GetValue(RenamableHeadersProperty); }
            set { SetValue(RenamableHeadersProperty, value); }
        }

        /// <summary>
        /// Column renaming is the only header permission that defaults to off.
        /// </summary>
        public static readonly DependencyProperty RenamableHeadersProperty =
                        DependencyProperty.Register("RenamableHeaders", typeof(bool), typeof(TableControlSettings),
                        new UIPropertyMetadata(false, OnPropertyChanged));

        public static readonly DependencyProperty MultiSortProperty =
                        DependencyProperty.Register("MultiSort", typeof(bool), typeof(TableControlSettings),
                        new UIPropertyMetadata(true, OnPropertyChanged));

        [DisplayName("Множественная сортировка")]     /*#DYNAMIC#*/
        [Description("Сортировка по нескольким столбцам или по одному столбцу")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool MultiSort
        {
            get { return (bool)GetValue(MultiSortProperty); }
            set { SetValue(MultiSortProperty, value); }
        }

        /// <summary>
        /// 12.0 is written as a double literal because Register applies the same type check as for
        /// RowHeight.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
                        DependencyProperty.Register("FontSize", typeof(double), typeof(TableControlSettings),
                        new UIPropertyMetadata(12.0, OnPropertyChanged));

        /// <summary>
        /// FontSize and ShowToolTip carry no RefreshProperties attribute, so editing them does not
        /// make the grid reload the property list.
        /// </summary>
        [DisplayName("Размер шрифта")]     /*#DYNAMIC#*/
        [Description("Размер шрифта элементов таблицы")]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public static readonly DependencyProperty ShowToolTipProperty =
                        DependencyProperty.Register("ShowToolTip", typeof(bool), typeof(TableControlSettings),
                        new UIPropertyMetadata(true, OnPropertyChanged));

        [DisplayName("Тултип")]     /*#DYNAMIC#*/
        [Description("Отображать тултип")]
        [TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
        public bool ShowToolTip
        {
            get { return (bool)GetValue(ShowToolTipProperty); }
            set { SetValue(ShowToolTipProperty, value); }
        }

        /// <summary>
        /// VisibleColumns and Columns are plain public fields, and each instance gets its own
        /// collection. Changes to them bypass OnPropertyChanged and the dependency property system.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<string> VisibleColumns = new ObservableCollection<string>();
        [Browsable(false)]
        public SortableColumnCollection Columns = new SortableColumnCollection();
        [Browsable(false)]
        public string[] CustomFields
        {
            get { return (string[])GetValue(CustomFieldsProperty); }
            set { SetValue(CustomFieldsProperty, value); }
        }

        /// <summary>
        /// Reduces BackBrush to one colour. A solid brush gives its colour, and a linear or radial
        /// gradient gives the colour of its first stop in collection order. Anything else gives
        /// Transparent, and with the default brush this returns White.
        /// </summary>
        public Color GetColor()
        {
            if (BackBrush is SolidColorBrush) return ((SolidColorBrush)BackBrush).Color;
            else if (BackBrush is LinearGradientBrush)
            {
                var gradientBrush = (LinearGradientBrush)BackBrush;
                // A gradient with no stops falls through to Transparent rather than indexing an
                // empty collection.
                if (gradientBrush.GradientStops.Count > 0)
                    return gradientBrush.GradientStops[0].Color;
            }
            else if (BackBrush is RadialGradientBrush)
            {
                var gradientBrush = (RadialGradientBrush)BackBrush;
                if (gradientBrush.GradientStops.Count > 0)
                    return gradientBrush.GradientStops[0].Color;
            }
            // This line is also reached when BackBrush is null, since the type checks above are
            // then all false.
            return Colors.Transparent;
        }

        /// <summary>
        /// Returns the brush as set, which can be null or any Brush subtype.
        /// </summary>
        public Brush GetBrush()
        {
            return BackBrush;
        }

        /// <summary>
        /// Builds the property list the grid shows, starting from the base class's list and
        /// deciding for each descriptor whether it is visible. For example, with AutoRowHeight true
        /// and IsHeaderEnabled false, RowHeight, SortableHeaders and ResizableHeaders are passed on
        /// with visible false and every other descriptor with true.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Uses the declared type rather than GetType(), so a subclass instance still passes
            // TableControlSettings.
            var type = typeof(TableControlSettings);
            var descriptors = new System.Collections.Generic.List<PropertyDescriptor>();
            var collection = base.GetProperties(attributes);
            foreach (PropertyDescriptor descriptor in collection)
            {
                bool visible = true;
                switch (descriptor.Name)
                {
                    case "RowHeight":
                        if (AutoRowHeight)
                            visible = false;
                        break;
                    case "SortableHeaders":
                    case "ResizableHeaders":
                        if (!IsHeaderEnabled)
                            visible = false;
                        break;
                }
                // Every descriptor goes to SetPropertyVisibility with its flag. The returned
                // collection holds only what that call put into descriptors.
                SetPropertyVisibility(null, descriptors, type, descriptor, visible);
            }
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }
    }
}

/*
 * A grid view column whose sort and display state lives in a SortableGridViewColumnSettings
 * object. The column's width is bound two-way to that object, and its other properties either pass
 * straight through to it or are kept as dependency properties mirrored into it. SetSortDirection
 * steps a column through its sort states, and ResetSort clears them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlvaVio.Library.CustomControls.Views;

public class SortableGridViewColumn : GridViewColumn
{
    public static readonly DependencyProperty SettingsProperty =
        DependencyProperty.Register("Settings", typeof(SortableGridViewColumnSettings), typeof(SortableGridViewColumn),
            new PropertyMetadata(OnPropertyChanged));

    public static readonly DependencyProperty DisplayNameProperty =
        DependencyProperty.Register("DisplayName", typeof(string), typeof(SortableGridViewColumn),
            new UIPropertyMetadata("", OnPropertyChanged));

    public static readonly DependencyProperty ToolTipProperty =
        DependencyProperty.Register("ToolTip", typeof(object), typeof(SortableGridViewColumn),
            new UIPropertyMetadata(OnPropertyChanged));

    public static readonly DependencyProperty InitialDisplayNameProperty =
        DependencyProperty.Register("InitialDisplayName", typeof(string), typeof(SortableGridViewColumn),
            new UIPropertyMetadata("", OnPropertyChanged));


    public TypeConverter Converter;

    public SortableGridViewColumn()
    {
        // Settings has to exist before the binding is made, because the binding's path goes
        // through it. Binding to the column itself in both directions means that a width changed
        // by dragging is stored in Settings, and a width stored in Settings resizes the column.
        Settings = new SortableGridViewColumnSettings();
        var b = new Binding("Settings.Width") { Source = this, Mode = BindingMode.TwoWay };
        BindingOperations.SetBinding(this, WidthProperty, b);
    }

    public SortableGridViewColumnSettings Settings
    {
        get { return (SortableGridViewColumnSettings)GetValue(SettingsProperty); }
        set { SetValue(SettingsProperty, value); }
    }

    public string DisplayName
    {
        // Settings is the value that counts: if the dependency property differs from it, the
        // property is overwritten with the Settings value before that value is returned.
        get
        {
            var value = GetValue(DisplayNameProperty);
            if (value != Settings.DisplayName)
            {
                SetValue(DisplayNameProperty, Settings.DisplayName);
            }

            return Settings.DisplayName;
        }
        set
        {
            // SetValue also runs OnPropertyChanged, which copies a non-null value into Settings;
            // the next line then stores the same value there again, and it is the only step that
            // stores a null.
            SetValue(DisplayNameProperty, value);
            Settings.DisplayName = value;
        }
    }

    public object ToolTip
    {
        get
        {
            var value = GetValue(ToolTipProperty);
            if (value != Settings.ToolTip)
            {
                SetValue(ToolTipProperty, Settings.ToolTip);
            }

            return Settings.ToolTip;
        }
        set
        {
            SetValue(ToolTipProperty, value);
            Settings.ToolTip = value;
        }
    }

    /// <summary>
    /// These pass-through properties have no dependency property, so they cannot be bound and only
    /// read or write Settings.
    /// </summary>
    public string SortPropertyName
    {
        get { return Settings.SortPropertyName; }
        set { Settings.SortPropertyName = value; }
    }

    public bool CanSort
    {
        get { return Settings.CanSort; }
        set { Settings.CanSort = value; }
    }

    public bool IsSorted
    {
        get { return Settings.IsSorted; }
        set { Settings.IsSorted = value; }
    }

    public bool FixedWidth
    {
        get { return Settings.FixedWidth; }
        set { Settings.FixedWidth = value; }
    }

    public ListSortDirection? SortDirection
    {
        get { return Settings.SortDirection; }
        set { Settings.SortDirection = value; }
    }

    public int Order
    {
        get { return Settings.Order; }
        set { Settings.Order = value; }
    }

    public string InitialDisplayName
    {
        get
        {
            var r = GetValue(InitialDisplayNameProperty);
            if (r != Settings.InitialDisplayName)
            {
                SetValue(InitialDisplayNameProperty, Settings.InitialDisplayName);
            }

            return Settings.InitialDisplayName;
        }
        set
        {
            SetValue(InitialDisplayNameProperty, value);
            Settings.InitialDisplayName = value;
        }
    }

    protected void NotifyPropertyChanged(string s)
    {
    }

    /// <summary>
    /// Only DisplayName and ToolTip changes are copied into Settings, and only when the new value
    /// is not null, so a cleared value leaves the old one in Settings. A tooltip is stored as its
    /// string form.
    /// </summary>
    protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var val = (SortableGridViewColumn)d;
        var prop = e.Property.Name == "Settings";
        if ((e.Property.Name == "DisplayName") && (e.NewValue != null))
        {
            val.Settings.DisplayName = e.NewValue.ToString();
        }

        if ((e.Property.Name == "ToolTip") && (e.NewValue != null))
        {
            val.Settings.ToolTip = e.NewValue.ToString();
        }
    }

    /// <summary>
    /// Each call moves to the next sort state: unsorted becomes sorted descending, sorted
    /// descending becomes sorted ascending, and sorted ascending goes back to unsorted. So three
    /// calls starting from unsorted run descending, ascending, unsorted. A sorted column with no
    /// direction also goes to ascending, since it is not ascending.
    /// </summary>
    public void SetSortDirection()
    {
        if (Settings.IsSorted)
        {
            if (Settings.SortDirection == ListSortDirection.Ascending)
            {
                ResetSort();
            }
            else
            {
                Settings.SortDirection = ListSortDirection.Ascending;
            }
        }
        else
        {
            Settings.SortDirection = ListSortDirection.Descending;
            Settings.IsSorted = true;
        }
    }

    /// <summary>
    /// Leaves the column unsorted with no direction, the state from which SetSortDirection starts
    /// again at descending.
    /// </summary>
    public void ResetSort()
    {
        Settings.IsSorted = false;
        Settings.SortDirection = null;
    }
}

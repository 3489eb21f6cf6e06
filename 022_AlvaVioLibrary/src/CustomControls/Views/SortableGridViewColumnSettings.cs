using System;
using System.ComponentModel;

namespace AlvaVio.Library.CustomControls.Views;

/// <summary>
/// Saved state of a SortableGridViewColumn (kept in TableControlSettings.Columns): width, titles,
/// sort state and order. Changes are announced so the column's Width binding follows them.
/// </summary>
[Serializable]
public class SortableGridViewColumnSettings : INotifyPropertyChanged
{
    private double _width = double.NaN;
    private string _displayName;

    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    public double Width
    {
        get { return _width; }
        set
        {
            if (_width.Equals(value))
                return;
            _width = value;
            OnPropertyChanged("Width");
        }
    }

    public string DisplayName
    {
        get { return _displayName; }
        set
        {
            if (_displayName == value)
                return;
            _displayName = value;
            OnPropertyChanged("DisplayName");
        }
    }

    /// <summary>
    /// The column title as first given, before the user renamed it.
    /// </summary>
    public string InitialDisplayName { get; set; }

    public object ToolTip { get; set; }

    public string SortPropertyName { get; set; }

    /// <summary>
    /// Row filter text for this column (substring or pattern, see TableControl.Filt).
    /// </summary>
    public string Filter { get; set; }

    public bool CanSort { get; set; } = true;

    public bool IsSorted { get; set; }

    public ListSortDirection? SortDirection { get; set; }

    /// <summary>
    /// Position of the column among the sorted columns (1 = first).
    /// </summary>
    public int SortOrder { get; set; }

    public bool FixedWidth { get; set; }

    public bool IsResizable { get; set; } = true;

    /// <summary>
    /// Position of the column in the view.
    /// </summary>
    public int Order { get; set; }

    protected void OnPropertyChanged(string name)
    {
        var handler = PropertyChanged;
        if (handler != null)
            handler(this, new PropertyChangedEventArgs(name));
    }
}

/*
 * Menu items that can be torn down by hand: Dispose clears a menu item's command, header, tag and
 * item source, and first disposes any items in the source that are disposable. GroupMenuItem adds
 * nothing to this, and AutomateMenuItem adds a count that raises PropertyChanged when it changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace AlvaVio.Library.CustomControls.AutomateMenuItem;

public class DisposableMenuItem : MenuItem, IDisposable
{
    public virtual void Dispose()
    {
        Command = null;
        CommandTarget = null;
        CommandParameter = null;
        Header = null;
        Tag = null;
        // Items are disposed before ItemsSource is cleared, while they can still be reached; an
        // item that is not IDisposable is skipped.
        if (ItemsSource != null)
        {
            foreach (var a in ItemsSource)
            {
                if (a is IDisposable)
                {
                    ((IDisposable)a).Dispose();
                }
            }
        }
        ItemsSource = null;
    }
}

public class GroupMenuItem : DisposableMenuItem
{

}

/// <summary>
/// Menu item of a command that takes a count (AutomateParameter); a change of the count is
/// announced through PropertyChanged.
/// </summary>
public class AutomateMenuItem : DisposableMenuItem, INotifyPropertyChanged
{
    private int _automateParameter;

    public int AutomateParameter
    {
        get { return _automateParameter; }
        set
        {
            // An unchanged value raises no event: setting 3 twice in a row notifies only once.
            if (_automateParameter == value) return;
            _automateParameter = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AutomateParameter"));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
}

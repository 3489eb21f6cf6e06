using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace AlvaVio.Library.CustomControls.AutomateMenuItem;

public class DisposableMenuItem : MenuItem, IDisposable
{
    /// <summary>
    /// Clears command and content references, and disposes any IDisposable items from ItemsSource
    /// before detaching it.
    /// </summary>
    public virtual void Dispose()
    {
        Command = null;
        CommandTarget = null;
        CommandParameter = null;
        Header = null;
        Tag = null;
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

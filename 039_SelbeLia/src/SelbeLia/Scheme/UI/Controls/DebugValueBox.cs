/*
 * Edit box that reports its data item to UI Automation. When its automation peer is created, it
 * subscribes to the item's property changes, so the automation name follows the item's display
 * name. Each change of value is copied into the automation ID.
 */
namespace SelbeLia.Scheme.UI.Controls;

using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.CustomControls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using ICSharpCode.AvalonEdit;

public class DebugValueBox : EditBoxEx
{
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // The item comes either directly from the data context or from a visual instance's item.
        // Any other data context subscribes nothing.
        if (DataContext is ItemInstance item)
            item.PropertyChanged += AutomatableControl_PropertyChanged;
        else if (DataContext is VisualInstance visualInstance && visualInstance.ItemInstance != null)
            visualInstance.ItemInstance.PropertyChanged += AutomatableControl_PropertyChanged;

        return new AutomatableFrameworkElementAutomationPeer(this);
    }

    protected void AutomatableControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only display name changes are handled. The name is read again from the current data
        // context, not from the sender.
        if (e.PropertyName == "DisplayName")
        {
            if (DataContext is ItemInstance)
                AutomationProperties.SetName(this, ((ItemInstance)DataContext).DisplayName);
            else if (DataContext is VisualInstance)
                AutomationProperties.SetName(this, ((VisualInstance)DataContext).ItemInstance.DisplayName);
        }
    }

    protected override void OnValueChanged()
    {           
        // A null value clears the automation ID rather than passing null on.
        if (Value == null)
        {
            AutomationProperties.SetAutomationId(this, "");
            return;
        }
        AutomationProperties.SetAutomationId(this, Value);   
    }
}

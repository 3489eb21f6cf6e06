using System.ComponentModel;
using System.Windows.Media;
using Microsoft.CSharp.RuntimeBinder;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    /// <summary>
    /// The rest of DebugVisual: the visual follows its current service (the pin's value type service in the editor,
    /// its debug service in a running project). A visual that changes the debug text (EditVisual) shows the service's
    /// value, the debug service's formatted one; a blocked value is drawn red, any other in the visual's own colour.
    /// </summary>
    public partial class DebugVisual
    {
        private void value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateText();
        }

        protected void UpdateText()
        {
            dynamic service = _currentService;
            if (service == null)
                return;

            var blocked = false;
            string text = null;
            try
            {
                if (CurrentServiceType.Name == "VarContextDebugService")
                {
                    blocked = service.IsBlocked;
                    text = service.FormattedValue;
                }
                else
                    text = service.ValueString;
            }
            catch (RuntimeBinderException)
            {
                text = _currentService.ToString();
            }

            if (ChangeDebugText)
                Text = text;
            Foreground = blocked ? Brushes.Red : CurrentServiceType.Name == "VarContextDebugService" ? GetUnblockedForeground() : OriginalForeground;
            Size = _originalSize;
            Update();
        }
    }
}

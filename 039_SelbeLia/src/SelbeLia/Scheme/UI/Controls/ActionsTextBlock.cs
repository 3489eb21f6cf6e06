/*
 * Double-clicking this text adds a new action usage under the clicked VisualInstance and opens the
 * shared action edit window on it. The management service inserts the child, the visual container
 * maps it to its visual, and that visual becomes the window's DataContext.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.SelbeLia.Windows;
using AlvaVio.Framework.UI.Helpers;
using SelbeLia.Scheme.Common;
using static SelbeLia.Scheme.UI.Controls.ActionsDesigner;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ActionsTextBlock : TextBlock
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if(e.ClickCount == 2)
            {
                var tb = e.OriginalSource as FrameworkElement;
                // When the click source or its DataContext is not usable, the method returns
                // without calling base.
                if (tb == null)
                    return;

                var vi = tb.DataContext as VisualInstance;
                if (vi == null)
                    return;

                var newInstance = vi.ItemInstance.ManagementService.InsertChild(SchemeTypes.ActionUsage);
                var newViz = vi.VisualContainer[newInstance];

                var window = ActionEditWindow.Instance;
                window.Owner = ProjectHelper.GetOwnerWindow(vi.VisualCreator.VisualElement as FrameworkElement);
                window.DataContext = newViz;

                // Without a registered IUIService the child is still inserted, but no window
                // opens.
                var uiService = SystemServices.Instance.GetService<IUIService>();
                if (uiService != null)
                {
                    uiService.OpenWindow(window, false);
                }

            }
            base.OnMouseLeftButtonDown(e);
        }
    }
}

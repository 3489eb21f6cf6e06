/*
 * When the project editor setting asks for context restore, re-expands the tree editor inside this
 * control's template as soon as the template is applied. It takes the tree's VisualInstance from
 * the TreeEditor part's DataContext and gets the host service from this control's own DataContext.
 * It replays each expanded-node record saved for that tree through the tree presenter service,
 * then records the tree as the host's main tree instance.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Settings;

namespace AlvaVio.Framework.UI.Controls
{
    public class HostControl : Control
    {
        static HostControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HostControl), new FrameworkPropertyMetadata(typeof(HostControl)));
        }

        public override void OnApplyTemplate()
        {
            if (ProjectEditorSettings.Instance.RestoreContext)
            {
                var treeEditor = Template.FindName("TreeEditor", this) as FrameworkElement;
                if (treeEditor != null)
                {
                    var treeInstance = treeEditor.DataContext as VisualInstance;
                    if (treeInstance != null)
                    {
                        // Восстанавливаем состояние дерева
                        var treeService = treeInstance.GetService<PresenterService>() as TreeViewPresenterService;

                        // This is a direct cast, so the control's own DataContext must be a
                        // VisualInstance whenever restore is enabled.
                        var hostService = ((VisualInstance)DataContext).GetService<HostService>();
                        var hostName = treeInstance.GetStringId();
                        // Only records whose Panel equals this tree's string id are replayed, so
                        // records saved for other hosted trees are ignored.
                        foreach (var node in hostService.PanelSettings.ExpandedNodes.Where(c => c.Panel == hostName))
                        {
                            treeService?.RestoreContext(node);
                        }

                        hostService.MainTreeInstance = treeInstance;
                    }
                }
            }
        }
    }
}

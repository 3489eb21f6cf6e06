/*
 * Observable list of HostPanel descriptors. Each descriptor names a panel by category, name, tab
 * and visual type, with tooltip, context, dialog and layout settings; the alignments are strings
 * that default to "Left" and "Stretch".
 */
using System.Collections.ObjectModel;

namespace AlvaVio.Framework.Core.Services.Visual
{
    public class HostPanelCollection : ObservableCollection<HostPanel>
    {
        public HostPanelCollection()
            : base()
        {
        }

    }

    public class HostPanel
    {
        public string PanelCategory;
        public string PanelName;
        public string Tab;
        public string PanelVisualType;
        public string ToolTip;
        public string Context;
        public string Dialog;
        public bool Stretch { get; set; }
        public string HorizontalAlignment = "Left";
        public string VerticalAlignment = "Stretch";
    }
}

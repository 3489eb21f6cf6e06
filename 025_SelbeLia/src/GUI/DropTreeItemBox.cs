/*
 * Text box whose drop handler writes the dragged string into Text, plus two static helpers that
 * convert a pin name between a path relative to a host tree item and a full project path.
 */
using SelbeLia.Hlp;
using System.Windows;

namespace SelbeLia.GUI
{
    /// <summary>
    /// Текстовое поле, принимательное в качестве текста путь к объекту дерева
    /// </summary>
    public class DropTreeItemBox : System.Windows.Controls.TextBox
    {
        protected override void OnDrop(DragEventArgs e)
        {
            Text = (string)e.Data.GetData(typeof(string));
        }

        public static string GetPinFullName(string relativeName, ITreeItemHlp hostItem)
        {
            if (string.IsNullOrEmpty(relativeName) || !hostItem.HasChild(relativeName))
            {
                return string.Empty;
            }
            return hostItem.GetChild(relativeName).FullName;
        }

        public static string GetPinRelativeName(string fullName, ITreeItemHlp hostItem)
        {
            // Empty input gives null here but string.Empty in GetPinFullName, so an empty name
            // turns into null after one round trip.
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }
            var item = hostItem.Project.Item(fullName);
            return hostItem.Project.GetRelativeName(hostItem, item, false);
        }
    }
}

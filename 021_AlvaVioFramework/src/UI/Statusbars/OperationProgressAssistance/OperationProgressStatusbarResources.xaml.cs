/*
 * Code-behind for an operation progress status bar resource dictionary, declaring one progress bar
 * value-changed handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Statusbars.OperationProgressAssistance
{
    public partial class OperationProgressStatusbarResources : ResourceDictionary
    {
        private void ProgressBarValueCanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
    }
}

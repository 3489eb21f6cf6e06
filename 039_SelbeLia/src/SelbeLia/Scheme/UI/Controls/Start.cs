/*
 * Start is a Step styled by its own type key, whose static constructor reruns Step's command
 * setup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Start : Step
    {
        static Start()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Start), new FrameworkPropertyMetadata(typeof(Start)));
            InitializeCommands();
        }
    }
}

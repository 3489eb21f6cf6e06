using System.Windows;
using System.Windows.Controls;
namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Represents an enhanced <see cref="TabItem"/> with the ability to close the tab
    /// via a button. 
    /// </summary>
    public class CloseableTabItem: TabItem
    {
        /// <summary>
        /// Identifies the <see cref="CloseTab"/> routed event. 
        /// </summary>
        public static readonly RoutedEvent CloseTabEvent = 
            EventManager.RegisterRoutedEvent("CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseableTabItem));

        /// <summary>
        /// Occurs when the user clicks on the close button of the <see cref="CloseableTabItem"/> tab.
        /// </summary>
        public event RoutedEventHandler CloseTab {add{AddHandler(CloseTabEvent, value);} remove{RemoveHandler(CloseTabEvent, value);} }

        /// <summary>
        /// Makes WPF look up the theme style keyed by CloseableTabItem instead of the TabItem
        /// style, so the template can supply PART_Close.
        /// </summary>
        static CloseableTabItem() 
        {
            DefaultStyleKeyProperty.OverrideMetadata (typeof(CloseableTabItem), 
                new FrameworkPropertyMetadata(typeof(CloseableTabItem)));

        }

        public override void OnApplyTemplate() 
        {
            base.OnApplyTemplate ();

            // A template without a Button named PART_Close is accepted; the tab then just has no
            // close button.
            Button closeButton = GetTemplateChild("PART_Close") as Button;
            if(closeButton != null)
            {
               // Subscribed on each template application, so reapplying the template to the same
               // button would raise CloseTab more than once per click.
               closeButton.Click += new  RoutedEventHandler(closeButton_Click);
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e) 
        {
            // The event bubbles from this tab, with this tab as its source; handlers added through
            // CloseTab receive this tab as sender.
            RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));
        }

    }
}

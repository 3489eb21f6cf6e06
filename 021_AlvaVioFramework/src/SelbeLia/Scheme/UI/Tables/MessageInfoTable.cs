/*
 * Declares a templated control whose Source and SelectedItem are dependency properties, so a style
 * or template can bind both; it holds no logic of its own.
 */
namespace SelbeLia.Scheme.UI.Tables
{
    using System.Windows;
    using System.Windows.Controls;
    using Ribbon.Controls;

    public class MessageInfoTable : UserControl
    {
        static MessageInfoTable()
        {
            SourceProperty =
                DependencyProperty.Register("Source", typeof (object), typeof (MessageInfoTable));
            SelectedItemProperty =
                DependencyProperty.Register("SelectedItem", typeof(object), typeof(MessageInfoTable));
            // Overriding the default style key makes WPF apply the theme style keyed by this type
            // instead of the one for UserControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageInfoTable), new FrameworkPropertyMetadata(typeof(MessageInfoTable)));
        }

        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static DependencyProperty SourceProperty;
        public static DependencyProperty SelectedItemProperty;
    }
}

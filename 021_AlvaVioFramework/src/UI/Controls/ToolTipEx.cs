/*
 * A lookless tooltip control that carries header, body and comment strings, plus a flag for
 * showing the data context in the header. All four are dependency properties for the theme
 * template selected by its default style key, and the class has no logic beyond registering them.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    public class ToolTipEx : Control
    {
        static ToolTipEx()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTipEx), new FrameworkPropertyMetadata(typeof(ToolTipEx)));
        }

        /// <summary>
        /// Registered without metadata, so Header, and likewise Body and Comment, default to null.
        /// </summary>
        public static DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(ToolTipEx));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static DependencyProperty BodyProperty = DependencyProperty.Register("Body", typeof(string), typeof(ToolTipEx));

        public string Body
        {
            get { return (string)GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        public static DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(ToolTipEx));

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        /// <summary>
        /// Unlike the string properties, this one has explicit metadata with a false default, which
        /// is the same value a bool gets without metadata.
        /// </summary>
        public static DependencyProperty ShowDatacontextInHeaderProperty = DependencyProperty.Register("ShowDatacontextInHeader", typeof(bool), typeof(ToolTipEx), new PropertyMetadata(false));

        public bool ShowDatacontextInHeader
        {
            get { return (bool)GetValue(ShowDatacontextInHeaderProperty); }
            set { SetValue(ShowDatacontextInHeaderProperty, value); }
        }

    }
}

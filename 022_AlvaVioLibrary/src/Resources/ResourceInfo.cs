/*
 * Declares a bindable display name plus flags for system and default status and for trend and
 * journal visibility and defaults. Each CLR property only reads or writes its dependency property,
 * so values can come from XAML, styles or bindings.
 */
using System.Windows;


namespace AlvaVio.Library.Resources
{
    //Use this class for any resource you want to find distinctly
    public class ResourceInfo : DependencyObject
    {
        public static readonly DependencyProperty DisplayNameProperty
            = DependencyProperty.Register("DisplayName", typeof(string), typeof(ResourceInfo));

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        /// <summary>
        /// Registered as "IsSystem" while the CLR wrapper is IsSystemResource. Code that looks the
        /// property up by its registered name must use "IsSystem".
        /// </summary>
        public static readonly DependencyProperty IsSystemProperty =
            DependencyProperty.Register("IsSystem", typeof(bool), typeof(ResourceInfo));

        public bool IsSystemResource
        {
            get { return (bool)GetValue(IsSystemProperty); }
            set { SetValue(IsSystemProperty, value); }
        }

        /// <summary>
        /// Registered as "IsDefault", not under the wrapper name IsDefaultResource.
        /// </summary>
        public static readonly DependencyProperty IsDefaultProperty =
            DependencyProperty.Register("IsDefault", typeof(bool), typeof(ResourceInfo));

        public bool IsDefaultResource
        {
            get { return (bool)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Registered under the name "sDefaultTrendView", which differs from the wrapper
        /// IsDefaultTrendView. Lookups by registered name need that exact string.
        /// </summary>
        public static readonly DependencyProperty IsDefaultTrendViewProperty =
            DependencyProperty.Register("sDefaultTrendView", typeof(bool), typeof(ResourceInfo));

        public bool IsDefaultTrendView
        {
            get { return (bool)GetValue(IsDefaultTrendViewProperty); }
            set { SetValue(IsDefaultTrendViewProperty, value); }
        }

        public static readonly DependencyProperty IsVisibleInTrendProperty =
            DependencyProperty.Register("IsVisibleInTrend", typeof(bool), typeof(ResourceInfo));

        public bool IsVisibleInTrend
        {
            get { return (bool)GetValue(IsVisibleInTrendProperty); }
            set { SetValue(IsVisibleInTrendProperty, value); }
        }

        public static readonly DependencyProperty IsVisibleInJournalProperty =
            DependencyProperty.Register("IsVisibleInJournal", typeof(bool), typeof(ResourceInfo));

        public bool IsVisibleInJournal
        {
            get { return (bool)GetValue(IsVisibleInJournalProperty); }
            set { SetValue(IsVisibleInJournalProperty, value); }
        }

        public static readonly DependencyProperty IsDefaultJournalViewProperty =
            DependencyProperty.Register("IsDefaultJournalView", typeof(bool), typeof(ResourceInfo));

        public bool IsDefaultJournalView
        {
            get { return (bool)GetValue(IsDefaultJournalViewProperty); }
            set { SetValue(IsDefaultJournalViewProperty, value); }
        }
    }
}

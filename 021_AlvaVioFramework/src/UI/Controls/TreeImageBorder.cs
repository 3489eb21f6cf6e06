/*
 * Content control that adds an IconTypeString dependency property. It also points default style
 * lookup at its own type, so a style keyed by TreeImageBorder can read that string.
 */
using System.Windows.Controls;
using System.Windows;

namespace AlvaVio.Framework.UI.Controls
{
    public class TreeImageBorder : ContentControl
    {
        /// <summary>
        /// The property is assigned once in the static constructor, before any instance exists.
        /// </summary>
        public static DependencyProperty IconTypeStringProperty;

        static TreeImageBorder()
        {
            IconTypeStringProperty =
        DependencyProperty.Register("IconTypeString", typeof(string), typeof(TreeImageBorder));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeImageBorder), new FrameworkPropertyMetadata(typeof(TreeImageBorder)));
        }


        public string IconTypeString
        {
            get { return (string)GetValue(IconTypeStringProperty); }
            set { SetValue(IconTypeStringProperty, value); }
        }


    }
}

/*
 * Tree item with no members; its static constructor makes WPF apply the theme style keyed by this
 * type.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class KlemmnikIOFBDStructField : CommonTreeItem
    {
        static KlemmnikIOFBDStructField() => DefaultStyleKeyProperty.OverrideMetadata(typeof(KlemmnikIOFBDStructField), new FrameworkPropertyMetadata(typeof(KlemmnikIOFBDStructField)));
    }
}

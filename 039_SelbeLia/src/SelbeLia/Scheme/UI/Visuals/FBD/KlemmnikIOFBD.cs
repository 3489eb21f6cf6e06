/*
 * Tree item that only points WPF's default style lookup at a style keyed by this type.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class KlemmnikIOFBD : CommonTreeItem
    {
        static KlemmnikIOFBD() => DefaultStyleKeyProperty.OverrideMetadata(typeof(KlemmnikIOFBD), new FrameworkPropertyMetadata(typeof(KlemmnikIOFBD)));
    }
}

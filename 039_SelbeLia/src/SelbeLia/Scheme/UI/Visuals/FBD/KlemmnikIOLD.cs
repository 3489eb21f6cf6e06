/*
 * Tree item whose appearance comes solely from the theme style matched to this exact type.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class KlemmnikIOLD : CommonTreeItem
    {
        static KlemmnikIOLD() => DefaultStyleKeyProperty.OverrideMetadata(typeof(KlemmnikIOLD), new FrameworkPropertyMetadata(typeof(KlemmnikIOLD)));
    }
}

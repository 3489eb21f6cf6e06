/*
 * Derives from POU, changing only which theme style WPF applies to it.
 */
using System.Windows;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class SubPOU : POU
    {
        static SubPOU() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SubPOU), new FrameworkPropertyMetadata(typeof(SubPOU)));
    }
}

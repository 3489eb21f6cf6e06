/*
 * A legend control with no logic of its own, styled through a default style key set to its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class CompileErrorsLegend : Control
    {
        static CompileErrorsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CompileErrorsLegend), 
                new FrameworkPropertyMetadata(typeof(CompileErrorsLegend)));
        }
    }
}

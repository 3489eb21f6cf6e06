using System;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Library.CustomControls
{
    public class RangeSlider : Control
    {
        /// <summary>
        /// Template part partName of control; when the template has no such part, a new T is
        /// returned so the caller can still attach to it.
        /// </summary>
        public static T EnforceInstance<T>(Control control, string partName) where T : FrameworkElement, new()
        {
            var part = control.Template == null ? null : control.Template.FindName(partName, control) as T;
            return part ?? new T();
        }
    }
}

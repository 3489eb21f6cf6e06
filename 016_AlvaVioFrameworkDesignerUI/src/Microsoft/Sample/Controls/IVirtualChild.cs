namespace Microsoft.Sample.Controls
{
    using System;
    using System.Windows;

    /// <summary>
    /// Bounds let a VirtualCanvas place a child before its Visual exists. CreateVisual and
    /// DisposeVisual pair up as the child enters and leaves the visual tree.
    /// </summary>
    public interface IVirtualChild
    {
        /// <summary>
        /// Bounds of child relative to parent.
        /// </summary>
        Rect Bounds { get; }

        /// <summary>
        /// When the Bounds are changed, one should raise this event.
        /// </summary>
        event EventHandler BoundsChanged;

        UIElement Visual { get; }

        /// <summary>
        /// Create Visual, this method implements just-in-time Visual creation.
        /// </summary>
        UIElement CreateVisual(VirtualCanvas parent);

        /// <summary>
        /// Cleanup resource for Visual when it is just removed from VisualTree.
        /// </summary>
        void DisposeVisual();
    }
}

/*
 * Delegate returning a Point, given an IInputElement as the reference element.
 */
using System.Windows;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    public delegate Point GetPositionDelegate(IInputElement relativeTo);
}

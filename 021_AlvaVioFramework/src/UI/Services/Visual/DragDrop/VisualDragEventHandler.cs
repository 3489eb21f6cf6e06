/*
 * Delegate named DragEventHandler, receiving an InstanceBase sender and VisualDragEventArgs.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    public delegate void DragEventHandler(InstanceBase sender, VisualDragEventArgs e);
}

/*
 * Delegate named DropEventHandler, receiving an InstanceBase sender and VisualDropEventArgs.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    public delegate void DropEventHandler(InstanceBase sender, VisualDropEventArgs e);
}

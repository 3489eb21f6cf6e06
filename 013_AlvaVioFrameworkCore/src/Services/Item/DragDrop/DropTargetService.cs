/*
 * Broadcasts drag-over notifications for an item. OnDragOver raises DragOver on this service, then
 * ChildDragOver on the drop-target service of each item in ItemInstance.ParentsList, and finally
 * DragOvered. All of them get the same DragEventArgs, so handlers can add effects and commands to
 * it. Once Dispose has set Disposed, OnDragOver does nothing. PostDrop is raised only through
 * OnPostDrop.
 */
using System;
using System.Windows;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    [ServiceDefinition(typeof(ItemServiceConfig), LoadOrder = 15)]
    public class DropTargetService : ItemService, IDisposable
    {
        public event DragOverEventHandler DragOver;

        public event VisualDragOverEventHandler VisualDragOver;

        public event DragOveredEventHandler DragOvered;

        public event DropEventHandler Drop;

        public event PostDropEventHandler PostDrop;

        public event ChildDragOverEventHandler ChildDragOver;

        private void OnChildDragOver(DragEventArgs e)
        {
            ChildDragOver?.Invoke(Instance, e);
        }

        public void OnPostDrop(DragEventArgs e)
        {
            PostDrop?.Invoke(Instance, e);
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (Disposed)
                return;

            DragOver?.Invoke(Instance, e);

            // Parents without a drop-target service are skipped. Every handler works on the same
            // e, so it sees what earlier handlers added.
            if (ItemInstance != null)
                foreach (ItemInstance parent in ItemInstance.ParentsList)
                {
                    DropTargetService dropTargetService = parent.DropTargetService;
                    dropTargetService?.OnChildDragOver(e);
                }

            DragOvered?.Invoke(Instance, e);
        }

        public bool Disposed { get; private set; }
        public void Dispose()
        {
            Disposed = true;
        }
    }
}

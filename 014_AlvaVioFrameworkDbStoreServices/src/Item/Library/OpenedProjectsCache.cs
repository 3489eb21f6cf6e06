/*
 * Keeps one opened ProjectInstance per store project name in a shared static instance, and reopens
 * a project when none is cached or the cached one has been disposed. OpenProject and Flush both
 * lock on the cache object, so they never run at the same time on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.DbStore.Services.Item.Library
{
    public class OpenedProjectsCache : IDisposable
    {
        public static readonly OpenedProjectsCache Instance =
            new OpenedProjectsCache();

        public static bool EnableLibraryCache = false;

        private Dictionary<string, ProjectInstance> _map = new Dictionary<string, ProjectInstance>();

        public ProjectInstance OpenProject(StoreInstance storeInstance)
        {
            Monitor.Enter(this);
            try
            {
                ProjectInstance retval;
                // A disposed cached entry counts as a miss, so it is replaced rather than
                // returned.
                if (!this._map.TryGetValue(storeInstance.StoreService.ProjectName, out retval) ||
                    retval.Disposed)
                {
                    retval = storeInstance.StoreService.OpenProject();
                    this._map[storeInstance.StoreService.ProjectName] = retval;
                    // All items are requested while the lock is still held, before any caller gets
                    // the new instance.
                    retval.RequestAllItems(true);
                }
                return retval;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void Dispose()
        {
            // Disposing only flushes the cache, so it stays usable and refills on the next
            // OpenProject.
            this.Flush();
        }

        public void Flush()
        {
            Monitor.Enter(this);
            try
            {
                foreach (ProjectInstance retval in this._map.Values)
                {
                    retval.Dispose();
                }
                this._map.Clear();
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}

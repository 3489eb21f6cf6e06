using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCache
{
    /// <summary>
    /// Деревья палитры проекта и уведомление об элементах, добавленных в проект или удаленных из него
    /// (по нему палитры строят свои деревья заново)
    /// </summary>
    public partial class ProjectCacheService
    {
        /// <summary>
        /// Деревья категорий палитры по типу элементов палитры
        /// </summary>
        public readonly Dictionary<string, PaletteNodeCollection> TreesCache = new Dictionary<string, PaletteNodeCollection>();

        /// <summary>
        /// Элемент добавлен в проект (Created) или удален из него (Deleted)
        /// </summary>
        public event NotifyItemChangedEventHandler ItemsChanged;

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            ProjectInstance.ProjectChanged += ProjectInstance_ProjectChanged;
        }

        private void ProjectInstance_ProjectChanged(InstanceBase sender, NotifyProjectChangeEventArgs e)
        {
            var itemChange = e as NotifyProjectItemChangeEventArgs;
            if (itemChange == null || (e.Action != NotifyProjectChangeAction.ItemAdded && e.Action != NotifyProjectChangeAction.ItemRemoved))
                return;
            var action = e.Action == NotifyProjectChangeAction.ItemAdded ? NotifyItemChangedAction.Created : NotifyItemChangedAction.Deleted;
            ItemsChanged?.Invoke(itemChange.Item, new NotifyItemChangedEventEventArgs(itemChange.Item, action));
        }
    }
}

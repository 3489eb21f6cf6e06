using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The project cache that holds the palettes' trees (BasePaletteContainer): it tells them when items come and go, so
    /// that they rebuild their trees. (PaletteCacheItem holds a WPF ImageSource and does not load under Mono.)
    /// </summary>
    [TestClass]
    public class PaletteCacheTests : UITestBase
    {
        [TestMethod]
        public void CacheAnnouncesAddedAndDeletedItems()
        {
            var project = CreateProject(out _);
            var cache = project.GetService<ProjectCacheService>();
            var changes = new List<KeyValuePair<NotifyItemChangedAction, ItemInstance>>();
            cache.ItemsChanged += (sender, e) => changes.Add(new KeyValuePair<NotifyItemChangedAction, ItemInstance>(e.Action, sender));

            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            CollectionAssert.Contains(changes, new KeyValuePair<NotifyItemChangedAction, ItemInstance>(NotifyItemChangedAction.Created, pump));

            pump.ManagementService.Delete();
            CollectionAssert.Contains(changes, new KeyValuePair<NotifyItemChangedAction, ItemInstance>(NotifyItemChangedAction.Deleted, pump));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCache
{
    /// <summary>
    /// Поиск элементов проекта и библиотек по имени (для разрешения имен в текстах программ).
    /// Библиотеки - дочерние элементы узла LibraryRoot корня проекта.
    /// </summary>
    public partial class ProjectCacheService
    {
        private const string LibraryRootRefName = "LibraryRoot";

        private IEnumerable<ItemInstance> Libraries
        {
            get
            {
                var libraryRoot = ProjectInstance?.RootItem?.FindChildByRefName(LibraryRootRefName);
                return libraryRoot == null ? Enumerable.Empty<ItemInstance>() : libraryRoot.Childs.ToList();
            }
        }

        private static IEnumerable<ItemInstance> Descendants(ItemInstance item)
        {
            foreach (var child in item.Childs.ToList())
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        private static string Fix(string name, FixNameHandler fixName)
        {
            if (name != null && fixName != null)
                fixName(ref name);
            return name;
        }

        /// <summary>
        /// Элементы библиотек проекта: пары (библиотека, элемент).
        /// </summary>
        public List<Pair<ItemInstance, ItemInstance>> GetLibraryElements(ItemInstance parent)
        {
            return Libraries.SelectMany(library => Descendants(library).Select(item => new Pair<ItemInstance, ItemInstance>(library, item))).ToList();
        }

        /// <summary>
        /// Библиотека с именем name (идентификатор или отображаемое имя после fixName), или null.
        /// </summary>
        public ItemInstance FindLibraryNamespace(string name, FixNameHandler fixName)
        {
            var findName = Fix(name, fixName);
            return Libraries.FirstOrDefault(library => Fix(library.RefName, fixName) == findName || Fix(library.DisplayName, fixName) == findName);
        }

        /// <summary>
        /// Имя элемента библиотеки, под которым он доступен из программ (его отображаемое имя);
        /// null для элементов вне библиотек.
        /// </summary>
        public string GetCachedItemName(ItemInstance item)
        {
            var libraryRoot = ProjectInstance?.RootItem?.FindChildByRefName(LibraryRootRefName);
            if (libraryRoot == null)
                return null;
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
                if (parent == libraryRoot)
                    return item.DisplayName;
            return null;
        }

        /// <summary>
        /// Элементы проекта, отображаемое имя которых после fixName совпадает с name.
        /// </summary>
        public List<ItemInstance> FindByCachedName(string name, FixNameHandler fixName)
        {
            var root = ProjectInstance?.RootItem;
            if (root == null)
                return new List<ItemInstance>();
            var findName = Fix(name, fixName);
            return Descendants(root).Where(item => Fix(item.DisplayName, fixName) == findName).ToList();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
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


        /// <summary>
        /// Элементы проекта с их отображаемыми именами: пары (имя, элемент).
        /// </summary>
        public IEnumerable<Pair<string, ItemInstance>> GetItemsByName()
        {
            var root = ProjectInstance?.RootItem;
            return root == null ? Enumerable.Empty<Pair<string, ItemInstance>>() : Descendants(root).Select(item => new Pair<string, ItemInstance>(item.DisplayName, item)).ToList();
        }

        /// <summary>
        /// Элементы проекта типа type или его наследников.
        /// </summary>
        public IEnumerable<ItemInstance> GetItemsByType(ItemType type)
        {
            var root = ProjectInstance?.RootItem;
            return root == null ? Enumerable.Empty<ItemInstance>() : Descendants(root).Where(item => item.ItemType.Is(type)).ToList();
        }

        /// <summary>
        /// Элементы типа typeName (или его наследников) под узлом кэша nodeName; узел без элемента (как "Linear") - весь проект.
        /// </summary>
        public PaletteCacheItemCollection this[string nodeName, string typeName]
        {
            get
            {
                var result = new PaletteCacheItemCollection();
                var type = TypesManager.Instance.TryGetType(TypeKind.Item, typeName) as ItemType;
                var root = Config.Nodes.FirstOrDefault(node => node.Name == nodeName)?.ItemInstance ?? ProjectInstance?.RootItem;
                if (type == null || root == null)
                    return result;
                foreach (var item in Descendants(root).Where(item => item.ItemType.Is(type)))
                    result.Add(new PaletteCacheItem(item));
                return result;
            }
        }
    }
}

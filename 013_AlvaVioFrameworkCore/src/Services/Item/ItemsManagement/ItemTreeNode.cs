using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    /// <summary>
    /// Представляет itemInstance TreeView
    /// </summary>
    public class ItemTreeNode : ITreeViewElement
    {
        /// <summary>
        /// Получить элемент
        /// </summary>
        public ItemInstance RootNode { get; private set; }

        /// <summary>
        /// Инициализирует обертку для ItemInstance
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="childNode"></param>
        public ItemTreeNode(ItemInstance rootNode, IEnumerable<ITreeViewElement> childNode = null)
        {
            // rootNode must not be null; its FullName is read before anything else.
            Name = rootNode.FullName;

            RootNode = rootNode;

            // When no children are given, Childs stays null rather than empty, so callers must
            // check for null before iterating.
            if (childNode != null)
            {
                // The sequence is copied into a list, so later changes to the source enumerable do
                // not reach the node, and a lazy sequence is evaluated only once, here.
                Childs = childNode.ToList();
            }
        }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Элементы первого уровня
        /// </summary>
        public List<ITreeViewElement> Childs { get; private set; }

        /// <summary>
        /// Ключ
        /// </summary>
        public object GetKey()
        {
            // The tree key is the wrapped item's Id, so two nodes for the same item share a key.
            return RootNode.Id;
        }
    }
}

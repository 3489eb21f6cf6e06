/*
 * Builds a single-root display tree of the controller's changed hot-restart pins and changed FB
 * configurations. Generate turns each changed object into a chain of ancestors that ends at that
 * object, using GetChainOfParents. AddChildsToElement then merges the chains recursively by object
 * ID, so shared ancestors become one node. The chains are consumed while the tree is built.
 */
using System.Collections.Generic;
using SelbeLiaLib;
using SelbeLia.Hlp;
using Controllers.RT;
using System.Windows;
using Controllers.ControllerTypes;

namespace Controllers.ControllerTypes.ChangingPP
{
    class TreeGenerator
    {
        /// <summary>
        /// Supplies the changed pins and configs, the proxy FB whose controller item names the
        /// root, and the controller ID that bounds parent chains.
        /// </summary>
        private readonly RedundancyManager _manager;


        public TreeGenerator(RedundancyManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Формирует дерево, отображающее изменения, произошедшие в горячем перезапуске и конфигурации ФБ контроллера
        /// </summary>
        public TreeElement[] Generate()
        {
            //получение списка изменившихся переменных - путей к корню дерева Контроллеров
            List<LinkedList<ITreeObjectHlp>> chains = new List<LinkedList<ITreeObjectHlp>>(_manager.ChangedHotrestartPins.Length
                                                                                                + _manager.ChangedFBConfigs.Length);
            foreach (ControllerPin pin in _manager.ChangedHotrestartPins)
            {
                // Pins are traced through their tree pin, so those chains end in an ITreePinHlp
                // and get a value-detail label.
                chains.Add(GetChainOfParents(pin.TreePinHlp));
            }
            foreach (ITreeItemHlp item in _manager.ChangedFBConfigs)
            {
                chains.Add(GetChainOfParents(item));
            }

            //корневой элемент
            TreeElement root = new TreeElement(_manager.ProxyFB.ControllerTreeItem.GetName(EItemNameFormat.FullPathWithComputer));
            // The chains start below the root, so their first elements become the root's direct
            // children.
            AddChildsToElement(root, chains);

            return new TreeElement[] { root };
        }


        /// <summary>
        /// Takes the head of every chain as a child of element and removes it from the chain,
        /// mutating the lists. Chains with the same head ID are grouped under one branch node; for
        /// [A,B] and [A,C], A becomes one node with leaves B and C.
        /// </summary>
        private void AddChildsToElement(TreeElement element, List<LinkedList<ITreeObjectHlp>> chains)
        {
            Dictionary<int, List<LinkedList<ITreeObjectHlp>>> newChains = new Dictionary<int, List<LinkedList<ITreeObjectHlp>>>();
            Dictionary<int, ITreeObjectHlp> newElements = new Dictionary<int, ITreeObjectHlp>();
            foreach (LinkedList<ITreeObjectHlp> chain in chains)
            {
                // Empty chains are skipped.
                if (chain.Count == 0)
                {
                    continue;
                }
                ITreeObjectHlp child = chain.First.Value;
                int childID = child.ID;
                // The first object seen for an ID supplies the branch node's name.
                if (!newElements.ContainsKey(childID))
                {
                    newElements[childID] = child;
                }
                chain.RemoveFirst();
                // A leaf is added per chain, so an ID that ends one chain and continues others
                // appears both as a leaf and as a separate branch node.
                if (chain.Count == 0)//конец цепочки - childID является развилкой и листом дерева
                {
                    element.AddChild(CreateChild(child));
                }
                else
                {
                    if (!newChains.ContainsKey(childID))
                    {
                        newChains[childID] = new List<LinkedList<ITreeObjectHlp>>();
                    }
                    newChains[childID].Add(chain);
                }
            }
            foreach (int childID in newChains.Keys)
            {
                TreeElement child = new TreeElement(newElements[childID].GetName(EItemNameFormat.FullPathWithComputer));
                AddChildsToElement(child, newChains[childID]);
                element.AddChild(child);
            }
        }


        private TreeElement CreateChild(ITreeObjectHlp treeObj)
        {
            // Only pins get the value label; other objects show just their full path.
            if (treeObj is ITreePinHlp)
            {
                return CreateTreePinElement((ITreePinHlp)treeObj);
            }
            return new TreeElement(treeObj.GetName(EItemNameFormat.FullPathWithComputer));
        }


        private TreeElement CreateTreePinElement(ITreePinHlp pin)
        {
            // For path P, runtime value 5, the constant flag set and design value 3, this gives "P
            // (5 : Константа 3)".
            return new TreeElement(string.Format("{3} ({0} : {1} {2})", pin.RTInitialValue, pin.UseConstValue ? "Константа" : "Значение до опроса", pin.DesignInitialValue, pin.GetName(EItemNameFormat.FullPathWithComputer)));
        }


        /// <summary>
        /// Возвращает список дерева Контроллера, начинающийся с корня Контроллеров (кроме него самого) и заканчивающийся заданным объектом, в котором каждый каждый последующий объект является родителем
        /// </summary>
        /// <param name="obj">Объект дерева, считающийся дочерним для остальных элементов цепочки</param>
        private LinkedList<ITreeObjectHlp> GetChainOfParents(ITreeObjectHlp obj)
        {
            LinkedList<ITreeObjectHlp> chain = new LinkedList<ITreeObjectHlp>();
            chain.AddLast(obj);
            // The first step uses the Dependent parent, while later steps climb by ThisType.
            ITreeItemHlp parent = obj.GetParent(EParentType.Dependent);
            ITreeItemHlp grandparent = parent.GetParent(EParentType.SameType);
            // An ancestor is prepended only while its SameType parent is the controller, so the
            // loop stops at the first ancestor outside that level or at a null parent; the object
            // itself is always kept.
            while (parent != null && grandparent != null && grandparent.ID == _manager.ControllerID)
            {
                chain.AddFirst((ITreeObjectHlp)parent);
                parent = parent.GetParent(EParentType.ThisType);
                if (parent != null)
                {
                    grandparent = parent.GetParent(EParentType.SameType);
                }
                else
                {
                    grandparent = null;
                }
            }
            return chain;
        }
    }
}

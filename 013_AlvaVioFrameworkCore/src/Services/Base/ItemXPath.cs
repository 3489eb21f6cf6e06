using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.XPathParser;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Framework.Core.Services.Store;

namespace AlvaVio.Framework.Core.Services.Base
{
    /// <summary>
    /// Путь к объекту типового проекта. поддерживает запись в формате XPath
    /// </summary>
    public class ItemXPath
    {
        private const string ExternalVarContext = "context";
        private string _path;

        /// <summary>
        /// Never null for callers, even when the node list is unset.
        /// </summary>
        [XmlIgnore] public IEnumerable<Node> Nodes => _nodes ?? Enumerable.Empty<Node>();

        /// <summary>
        /// Имя первого элемента пути. Пример: для пути /Payment@Payment/Transaction[amount>10]/TransactionDesc
        /// будет возвращено Payment
        /// </summary>
        public string RootRefName => _nodes[0].RefName;

        /// <summary>
        /// Тип первого элемента пути.
        /// </summary>
        public NodeType RootNodeType => _nodes.Count != 0 ? _nodes[0].Type : NodeType.Null;

        /// <summary>
        /// Строковое представление пути, из которого он был разобран
        /// </summary>
        public string Path => _path;

        public class Node
        {
            public string ConditionText;
            /// <summary>
            /// Тип шага пути, Ancestor интерпретируется как "//" и ищет объект при движении вверх по иерархии
            /// </summary>
            public NodeType Type;
            //for link steps 
            public LinkType Link;
            /// <summary>
            /// Имя элемента, которое должно быть у найденного объекта (для обхода по прямым дочерним связям) 
            /// </summary>
            public string RefName;
            /// <summary>
            /// Условие, которое должно выполняться на найденном объекте. Условие - лямбда-выражение с двумя объявленными аргументами типа ItemInstance
            /// Дополнительно производится проверка на повторяющееся имя, если RefName указано
            /// </summary>
            public Delegate Condition;

            public override string ToString()
            {
                return $"{Type}::{(RefName??"")}[{(ConditionText??"")}]";
            }
        }

        /// <summary>
        /// Тип шага пути
        /// </summary>
        [DataContract]
        public enum NodeType
        {
            [EnumMember]
            General = 0, //обход по дочерним согласно имени и условию
            [EnumMember]
            Root, //шаг к самому корню -инициализирует поиск
            [EnumMember]
            Ancestor, //ищет элемент среди всех родителей по имени и условию (не работает по ссылкам/прямым ссылкам)
            [EnumMember]
            Ungrouped, //обход по дочерним общим для всех групп, согласно имени и условию
            [EnumMember]
            Parent, //поиск родителя текущего согласно имени и условию (ссылки не работают)
            [EnumMember]
            UngroupedParent, //поиск общего родителя текущего согласно имени и условию (ссылки не работают)
            [EnumMember]
            Context, //переключение поиска на объект контекста для нового шага
            [EnumMember]
            Null, //ошибка при разборе пути
            [EnumMember]
            Link, //обход по связям. Найденный один дочерний объект переключает контекст поиска на этот объект
            [EnumMember]
            Same //Ищет объект с указанным типом родителя, имеющий ссылку на данный
        }


        /// <summary>
        /// Парсит строковое представление пути XPath. Не поддерживает функции и \dtr \attr \getvalue.getref
        ///Пример1: /Project@Project/Payment@Payment[SortCode=294]/Transaction[2, Account.TransitBankCode=442]/TransactionDesc (* путь до ТиДов в определенной транзакции *) 
        ///Пример2: ../../Transaction[amount>=testvar1] (* ищем соответствующие транзакции на 2 уровня выше текщуего по иерархии объекта*)
        /// </summary>
        /// <param name="path">Строковое представление пути</param>
        /// <param name="contextItemType">Тип объекта, для которого производится поиск</param>
        public static ItemXPath Parse(string path, ItemType contextItemType = null)
        {
            if (path == null)
                return null;
            return new ItemXPath(path, contextItemType);
        }

        private List<Node> _nodes = new List<Node>();

        /// <summary>
        /// The condition parser gets a "context" parameter of type ItemInstance, so conditions can
        /// refer to the context object passed to FindOne, FindMultiple or Match.
        /// </summary>
        private ItemXPath(string path, ItemType contextItemType)
        {
            _path = path;

            var externalVariables = new Dictionary<string, object>();
            externalVariables.Add(ExternalVarContext, Expression.Parameter(typeof(ItemInstance), ExternalVarContext));
            var conditionParser = new XPathConditionParser(path, externalVariables);

            _nodes = conditionParser.Parse();
        }

        /// <summary>
        /// Used by the path builders below, which fill the node list themselves and leave the path
        /// string null.
        /// </summary>
        private ItemXPath()
        {

        }

        /// <summary>
        /// Only the last step is checked, against the item itself; the earlier steps and the item's
        /// ancestors are not checked. Throws on a path with no steps.
        /// </summary>
        public bool Match(ItemInstance item, ItemInstance context)
        {
            Node last = _nodes.Last();

            if (!MatchNode(last, item, context))
                return false;

            return true;
        }

        private bool MatchNode(Node node, ItemInstance item, ItemInstance context)
        {
            String refName = node.RefName;

            // The name comparison is ordinal and case-sensitive; a null RefName matches any name.
            if (refName != null && String.Compare(item.RefName, refName, StringComparison.Ordinal) != 0)
                return false;

            if (node.Condition != null)
            {
                // The condition is invoked as (item, context); any result that is not a boolean
                // true counts as no match, so a condition returning null rejects the item.
                object exprRes = node.Condition.DynamicInvoke(item, context);
                if (!(exprRes is bool) || (bool)exprRes == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Ищет первый подходящий объект по пути. Поиск начинается с переданного объекта. Объект должен относиться к типовому проекту
        /// </summary>
        /// <param name="item">Объект, с которого начинается поиск</param>
        /// <param name="context">Контекст для поиска, используется, если есть контекстный шаг</param>
        public ItemInstance FindOne(ItemInstance item, ItemInstance context = null)
        {
            if (item == null)
                return null;

            // Holds the object reached so far; each step starts from it. Root and Context steps
            // ignore it.
            ItemInstance find = item;

            foreach (var node in _nodes)
            {
                ItemInstance found = null;

                switch (node.Type)
                {
                    case NodeType.Root:
                        // Root always comes from the starting item's project, not from the current
                        // position.
                        found = item.ProjectInstance.RootItem;
                        break;
                    case NodeType.Parent:
                        found = find.Parent;
                        break;
                    case NodeType.UngroupedParent:
                        found = find.UngroupedParent;
                        break;
                    case NodeType.Ancestor:
                    {
                        // Takes the first ancestor that matches, in ParentsList order.
                        foreach (var parent in find.ParentsList)
                            if (MatchNode(node, parent, context))
                            {
                                found = parent;
                                break;
                            }
                    }
                        break;
                    case NodeType.Context:
                        found = context;
                        break;
                    case NodeType.General:
                    case NodeType.Ungrouped:
                    {
                        // Takes only the first child that matches, so later children with the same
                        // name and condition are never reached by FindOne.
                        IEnumerable<ItemInstance> childs = node.Type == NodeType.Ungrouped ? find.UngroupedChilds : find.OrderedChilds;
                        foreach (var child in childs)
                            if (MatchNode(node, child, context))
                            {
                                found = child;
                                break;
                            }
                    }
                        break;
                    case NodeType.Link:
                    {
                        // Only the first linked object is followed; the step's name and condition
                        // are not checked.
                        found =
                            find.FollowLink(node.Link, LinkDirection.Forward).FirstOrDefault();
                    }
                        break;
                    case NodeType.Same:
                    {
                        // For Same steps the condition text holds the parent type name passed to
                        // FindSame.
                        found = FindSame(find, node.ConditionText);
                    }
                        break;
                }
                // Any step that finds nothing ends the whole search with null.
                if (found == null)
                    return null;
                // Parent steps pick the object first and check the name and condition afterwards,
                // so a parent that does not fit fails the path instead of moving on to a higher
                // parent.
                if (node.Type == NodeType.Parent || node.Type == NodeType.UngroupedParent)
                    if (!MatchNode(node, found, context))
                        return null;

                find = found;
            }
            return find;
        }

        /// <summary>
        /// Visual tree variant: only Parent and by-name child steps are used; conditions, context
        /// and other step types are ignored.
        /// </summary>
        public VisualInstance FindOne(VisualInstance item, ItemInstance context = null)
        {
            VisualInstance find = item;

            foreach (var node in _nodes)
            {
                VisualInstance found = null;

                if (node.Type == NodeType.Parent)
                    found = find.Parent;
                else
                    found = find.FindChildByRefName(node.RefName);
                if (found == null)
                    return null;
                find = found;
            }
            return find;
        }

        /// <summary>
        /// Unlike FindOne, keeps every match at each step and returns all objects reached by the
        /// last step.
        /// </summary>
        public IEnumerable<ItemInstance> FindMultiple(ItemInstance item, ItemInstance context = null)
        {
            // Holds objects already passed through by Parent, UngroupedParent and Same steps;
            // later child steps skip them, so a step up and back down does not return to the
            // starting object.
            HashSet<ItemInstance> found = new HashSet<ItemInstance>();
            List<ItemInstance> find = new List<ItemInstance> {item};
            foreach (var node in _nodes)
            {
                List<ItemInstance> nextFind = new List<ItemInstance>();
                switch (node.Type)
                {
                    case NodeType.Root:
                        // As in FindOne, Root starts from the item passed in, not from the current
                        // set.
                        nextFind.Add(item.ProjectInstance.RootItem);
                        break;
                    case NodeType.Parent:
                        foreach (var f in find)
                        {
                            ItemInstance parent = f.Parent;
                            if (parent != null)
                            {
                                nextFind.Add(parent);
                                found.Add(f);
                            }
                        }
                        break;
                    case NodeType.UngroupedParent:
                        foreach (var f in find)
                        {
                            ItemInstance parent = f.UngroupedParent;
                            if (parent != null)
                            {
                                nextFind.Add(parent);
                                found.Add(f);
                            }
                        }
                        break;
                    case NodeType.Context:
                        // A null context is added as is, so a following step that reads from it
                        // fails.
                        nextFind.Add(context);
                        break;
                    case NodeType.General:
                    case NodeType.Ungrouped:
                    {
                        foreach(var f in find)
                        {
                            IEnumerable<ItemInstance> childs = node.Type == NodeType.Ungrouped ? f.UngroupedChilds : f.OrderedChilds;
                            foreach (var child in childs)
                                if (!found.Contains(child) && MatchNode(node, child, context))
                                    nextFind.Add(child);
                        }
                    }
                    break;
                    case NodeType.Link:
                        {
                            // Replaces the current set with all objects linked from it, with no
                            // name or condition check and no duplicate removal.
                            nextFind = find.SelectMany(i => i.FollowLink(node.Link, LinkDirection.Forward)).ToList();
                        }
                        break;
                    case NodeType.Same:
                        {
                            foreach(var f in find)
                            {
                                ItemInstance same = FindSame(f, node.ConditionText);
                                if (same != null) nextFind.Add(same);
                                found.Add(f);
                            }
                        }
                        break;
                }
                // A step with no result stops the search and returns an empty list instead of
                // null.
                if (nextFind.Count == 0) return nextFind;
                find = nextFind;
            }
            return find;
        }

        /// <summary>
        /// Resolves the parent type by name through the TypesManager singleton.
        /// </summary>
        public static ItemInstance FindSame(ItemInstance inst, String parentType)
        {
            return FindSame(inst, TypesManager.Instance.GetItemType(parentType));
        }

        public static ItemInstance FindSame(ItemInstance inst, ItemType parentType)
        {
            // Takes the nearest ancestor of the given type. With no such ancestor the result is
            // null.
            ItemInstance parent = inst.FindParent(parentType, false);
            if (parent == null) return null;
            ItemInstance refInst = parent.FollowLink(CommonLinks.Reference).FirstOrDefault();
            if (refInst != null)
            {
                // When that ancestor has a reference, the result is the object in the referenced
                // object's tree that matches inst, found by RefName.
                var same = parent.FindSameChildByRefName(refInst, inst, false);
                return same;
            }
            // When the ancestor has no reference, the object itself is the result.
            return inst;
        }

        /// <summary>
        /// Возвращает объект ItemXPath с относительным путем, начиная от корня
        /// </summary>
        /// <param name="nodeDtos">Массив узлов в формате Data Transfer Object</param>
        /// <returns>ItemXPath с установленным путем</returns>
        public static ItemXPath GetRelativePath(ItemXPathNodeDto[] nodeDtos)
        {
            // Only names and step types are copied; conditions and links are not restored from the
            // DTOs. Null input gives a path with no steps.
            ItemXPath relPath = new ItemXPath();

            if (nodeDtos != null)
            {
                foreach (ItemXPathNodeDto nodeDto in nodeDtos)
                {
                    Node node = new Node
                    {
                        RefName = nodeDto.RefName,
                        Type = nodeDto.NodeType
                    };

                    relPath._nodes.Add(node);
                }
            }

            return relPath;
        }

        /// <summary>
        /// Возвращает объект ItemXPath с относительным путем.
        /// </summary>
        /// <param name="source">Объект, от которого строится путь</param>
        /// <param name="target"> целевой объект</param>
        /// <returns>ItemXPath с установленным путем</returns>
        public static ItemXPath GetRelativePath(ItemInstance source, ItemInstance target)
        {
            // When the only shared ancestor is the project root, the path is built from the root
            // instead of walking up.
            ItemInstance commonParent = ItemInstance.GetCommonParent(source, target);
            if (commonParent == source.ProjectInstance.RootItem)
                return GetAbsolutePath(target);

            ItemXPath xpath = new ItemXPath();
            // Target names are added from the target up to the shared parent, each inserted at the
            // front, so they end in order from top to bottom.
            while (target != commonParent)
            {
                xpath._nodes.Insert(0, new Node { RefName = target.RefName });
                target = target.Parent;
            }
            // One Ancestor step is added for each level between source and the shared parent,
            // placed before the name steps.
            while (source != commonParent)
            {
                xpath._nodes.Insert(0, new Node { Type = NodeType.Ancestor });
                source = source.Parent;
            }
            return xpath;
        }

        /// <summary>
        /// Возвращает объект ItemXPath с полным путем от корня.
        /// </summary>
        /// <param name="item">Объект, относительно которого строится путь</param>
        /// <returns>ItemXPath с установленным путем</returns>
        private static ItemXPath GetAbsolutePath(ItemInstance item)
        {
            ItemXPath xpath = new ItemXPath();
            // The root itself gets no name step; a Root step stands for it instead. Example: for
            // root/A/B the steps are Root, A, B.
            while (item.Parent != null)
            {
                xpath._nodes.Insert(0, new Node { RefName = item.RefName });
                item = item.Parent;
            }
            xpath._nodes.Insert(0, new Node { Type = NodeType.Root });
            return xpath;
        }

        /// <summary>
        /// Walks the path by child names and creates any missing child the item's type allows,
        /// stopping quietly at the first step it cannot follow.
        /// </summary>
        public void PaveTheWay(ItemInstance item)
        {
            if (item == null)
                return;

            ItemInstance find = item;

            foreach (var node in _nodes)
            {
                // The "@" marks are removed, so a step written as "@Payment" looks for the child
                // named Payment.
                string nextRefName = node.RefName?.Replace("@", "");

                // Steps with a ":" or "*" cannot name one child to create, so the walk stops
                // there.
                if (nextRefName == null || nextRefName.Contains(":") || nextRefName.Contains("*"))
                {
                    return;
                }

                ItemInstance found = find.FindChildByRefName(nextRefName);

                if (found != null)
                {
                    find = found;
                }
                else
                {
                    // A missing child is created only if its definition is among the available
                    // child definitions.
                    var currentChildItemDef = find.ManagementService.GetAvailableChildDefs(true, true).FirstOrDefault(def => def.RefName == nextRefName);

                    if (currentChildItemDef == null)
                    {
                        return;
                    }

                    // Continues from the newly inserted child.
                    find = find.ManagementService.InsertChildDef(nextRefName);
                }
            }
        }

    }
}

/*
 * Wraps one object-tree node and, by default, builds wrappers for its descendants recursively. A
 * child is kept only when its own subtree or attributes make it non-empty and the session's user
 * has remote-access permission on it. The node's attributes become Document objects on demand,
 * either all of them at once or a single one by key.
 */
using System.Collections.Generic;
using SelbeLia.Hlp;
using SelbeLiaLib;
using BusinessLogic.Documents;
using Document = BusinessLogic.Documents.Document;
using System;
using System.Collections.Concurrent;
using SelbeLia.Common;

namespace BusinessLogic
{
    public class ObjectItem
    {
        private readonly ITreeItemHlp _treeItem;
        private readonly bool _empty;

        public string DisplayName
        {
            // Spaces become &nbsp; so the name does not wrap when placed in HTML.
            get { return _treeItem.Name.Replace(" ", "&nbsp;"); }
        }
        private readonly List<ObjectItem> _items = new List<ObjectItem>();

        public ObjectItem(ITreeItemHlp treeItem, SelbeLiaSession session, bool loadChilds = true)
        {
            _treeItem = treeItem;
            // With loadChilds false no children are read and Empty stays false, as in
            // SelbeLiaSession.GetObjectByID.
            if (loadChilds && (FillItems(session) == false))
                _empty = true;
        }

        public bool Empty
        {
            get { return _empty; }
        }

        public int Id
        {
            get { return _treeItem.ID; }
        }

        public ObjectItem[] Items
        {
            get { return _items.ToArray(); }
        }

        private bool FillItems(SelbeLiaSession session)
        {
            // Only folders and computer nodes are descended into; any other node keeps an empty
            // child list.
            if ((_treeItem.ObjectType == EObjectType.otFolder) ||   //при описании директории в дереве объектов (но не при вызове)
                (_treeItem.ObjectType == EObjectType.otComputer))          //при описании директории в дереве объктов через класс Узла для того, чтобы выводились мнемосхемы в корневой директории Узла
            {
                foreach (object child in _treeItem.EnumChilds(TreeItemMask.TreeItem))
                {
                    ITreeItemHlp childItem = ITreeItemHlp.CreateTreeItemHlp((ITreeItem)child);
                    // The child's whole subtree is built before the permission check, so the
                    // subtree of a denied child is loaded and then dropped.
                    ObjectItem item = new ObjectItem(childItem, session);
                    if (item.Empty == false &&
                        childItem.RTPermissions.TestRemoteUserPermission(session.UserName, Rights.Project.RemoteAccess, null))
                        _items.Add(item);
                }
            }

                // A node is non-empty if it kept a child or has any attributes, even attributes
                // that CreateDocument would not turn into a document.
                return (_items.Count > 0) || (_treeItem.Attributes.Count > 0);
        }

        public Document GetDocument(string key)
        {
            try
            {
                // An attribute type with no case in CreateDocument gives null and falls through to
                // the second throw; failures in the lookup itself are wrapped with the key.
                Document document = CreateDocument(_treeItem.Attributes[key]);
                if (document != null) return document;
            }
            catch(Exception exc)
            {
                throw new Exception(string.Format("Не могу найти документ с {0}={1}", "key", key), exc); //нету в Рус - так задумано, иначе отображать в браузере будет некорректно
            }
            throw new Exception(string.Format("Не могу найти документ с {0}={1}", "key", key));
        }

        private static Document CreateDocument(IAttributeHlp attribute)
        {
            Document document = null;
            // Only the four known document types give an object; any other type returns null,
            // which both callers treat as no document.
            switch (attribute.Type)
            {
                case EDocType.dtJournal:
                    document = new Journal(attribute);
                    break;
                case EDocType.dtMnemo:
                    document = new Mnemosheme(attribute);
                    break;
                case EDocType.dtReport:
                    document = new Report(attribute);
                    break;
                case EDocType.dtTrend:
                    document = new Trend(attribute);
                    break;
            }
            return document;
        }

        public Document[] Documents
        {
            get
            {
                List<Document> documents = new List<Document>();
                foreach (IAttributeHlp attribute in _treeItem.Attributes)
                {
                    Document document = CreateDocument(attribute);
                    if (document != null)
                        documents.Add(document);
                }
                // Sorted by Document's own comparison, then returned as a new array.
                documents.Sort();
                return documents.ToArray();
            }
        }
    }
}

/*
 * Keeps a tri-state check tree consistent by wrapping each ITreeNode in a CheckTreeNode that is
 * held in a collection keyed by the wrapped node. AddWrapper must see a parent's wrapper before
 * its children, because the new wrapper is linked to the parent's wrapper looked up at that
 * moment. Check and UnCheck push a change down to the children and up to the parent. Two flags on
 * each node record whether a change came from a parent or a child, so that a pushed change does
 * not travel back the way it came. Checked gathers the nodes that Check has marked.
 */
using System;
using System.Collections.Generic;

namespace AlvaVio.Library.CustomControls.BaseTree;

public class CheckManager : ITreeManager, IDisposable
{
    private TreeNodeWrapperrCollection wrappers = new TreeNodeWrapperrCollection();

    public CheckManager()
    {
        Checked = new TreeNodeWrapperrCollection();
    }

    public TreeNodeWrapperrCollection Checked { get; private set; }

    public virtual object AddWrapper(ITreeNode node, ITreeNode parent)
    {
        // A parent that has no wrapper yet gives null, so the new node is linked to no parent.
        var obj = new CheckTreeNode(node, this, GetWrapper(parent) as CheckTreeNode);
        wrappers.Add(obj);
        return obj;
    }

    public virtual object GetWrapper(ITreeNode node)
    {
        // A null node yields null rather than a lookup.
        if (node == null)
        {
            return node;
        }

        if (!wrappers.Contains(node))
        {
            return null;
        }

        return wrappers[node];
    }

    public virtual object RemoveWrapper(ITreeNode node)
    {
        var obj = wrappers[node];
        wrappers.Remove(obj);
        obj.Dispose();
        return obj;
    }

    /// <summary>
    /// Wrappers are disposed and both collections are replaced with empty ones, so the manager can
    /// be filled again.
    /// </summary>
    public void ClearCache()
    {
        Checked = new TreeNodeWrapperrCollection();
        foreach (CheckTreeNode i in wrappers)
        {
            i.Dispose();
        }

        wrappers = new TreeNodeWrapperrCollection();
    }

    public virtual void Check(CheckTreeNode node)
    {
        if (!Checked.Contains(node))
        {
            Checked.Add(node);
        }

        // Children are set only when the change did not come from the parent; each child's child
        // flag is raised so that its own check, when it reaches this manager, does not push back
        // up.
        if (!node._internalParentChange)
        {
            foreach (CheckTreeNode i in node.Childs)
            {
                i._internalChildChange = true;
                i.IsChecked = true;
                i._internalChildChange = false;
            }
        }

        // The parent becomes null (mixed) as soon as one sibling is not true, and true only when
        // every sibling is true; for example, with sibling A true, checking B makes the parent
        // true, but with A false it makes the parent null.
        if (!node._internalChildChange && node.Parent != null)
        {
            foreach (CheckTreeNode j in node.Parent.Childs)
            {
                if (j.IsChecked == true)
                {
                    continue;
                }

                // The parent flag stops the parent from pushing its new state back down onto these
                // children.
                node.Parent._internalParentChange = true;
                node.Parent.IsChecked = null;
                node.Parent._internalParentChange = false;
                return;
            }

            node.Parent._internalParentChange = true;
            node.Parent.IsChecked = true;
            node.Parent._internalParentChange = false;
        }
    }

    public virtual void NullCheck(CheckTreeNode node)
    {
        // The parent is set to null without raising its flag.
        if (node.Parent != null)
            node.Parent.IsChecked = null;
    }

    public virtual void UnCheck(CheckTreeNode node)
    {
        Checked.Remove(node);
        if (!node._internalParentChange)
        {
            foreach (CheckTreeNode i in node.Childs)
            {
                i._internalChildChange = true;
                i.IsChecked = false;
                i._internalChildChange = false;
            }
        }

        // Mirror of Check: the parent becomes false only when every sibling is false, and null
        // otherwise.
        if (!node._internalChildChange && node.Parent != null)
        {
            foreach (CheckTreeNode j in node.Parent.Childs)
            {
                if (j.IsChecked == false)
                {
                    continue;
                }

                node.Parent._internalParentChange = true;
                node.Parent.IsChecked = null;
                node.Parent._internalParentChange = false;
                return;
            }

            node.Parent._internalParentChange = true;
            node.Parent.IsChecked = false;
            node.Parent._internalParentChange = false;
        }
    }

    public void Dispose()
    {
        Checked = null;
        foreach (CheckTreeNode i in wrappers)
        {
            i.Dispose();
        }

        wrappers = null;
    }
}

public class TreeNodeWrapperrCollection : IndexedCollection<ITreeNode, CheckTreeNode>
{
    /// <summary>
    /// Keys each wrapper by the node it wraps, so a lookup by ITreeNode finds its CheckTreeNode.
    /// </summary>
    protected override ITreeNode GetKeyForItem(CheckTreeNode item)
    {
        return item.Node;
    }
}

public class TreeNode : ITreeNode
{
    public IEnumerable<ITreeNode> Childs { get; set; }

    public string Name { get; set; }
}

/*
 * Depth-first searches of a WinForms tree for the first node whose Tag or Text matches, returning
 * null when no node matches.
 */
using System.Windows.Forms;

namespace AlvaVio.Library
{
    public class TreeViewUtils
    {
        public static TreeNode FindNodeByTag(object tag, TreeNodeCollection nodes)
        {
            foreach (TreeNode childNode in nodes)
            {
                // Tag is compared with == on object, which tests reference identity, so an equal
                // but separately boxed value or string instance won't match.
                if (childNode.Tag == tag)
                    return childNode;
                else
                {
                    TreeNode nodeFind = FindNodeByTag(tag, childNode.Nodes);

                    if (nodeFind != null) return nodeFind;
                }
            }
            return null;
        }
        public static TreeNode FindNodeByText(string text, TreeNodeCollection nodes)
        {
            foreach (TreeNode childNode in nodes)
            {
                // Text uses case-sensitive string equality; each node is tested before its
                // children, so a matching parent is returned ahead of a matching descendant.
                if (childNode.Text == text)
                    return childNode;
                else
                {
                    TreeNode nodeFind = FindNodeByText(text, childNode.Nodes);

                    if (nodeFind != null) return nodeFind;
                }
            }
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlvaVio.Library.CustomControls.BaseTree;

/// <summary>
/// Wrapper of a tree node with a three-state check box (true, false, null = partly checked);
/// CheckManager keeps the parents and children consistent.
/// </summary>
public class CheckTreeNode : INotifyPropertyChanged, IDisposable
{
    private CheckManager _manager;
    private bool? _isChecked = false;

    // Set by CheckManager while it changes this node on behalf of a child or a parent.
    internal bool _internalParentChange;
    internal bool _internalChildChange;

    public CheckTreeNode(ITreeNode node, CheckManager manager, CheckTreeNode parent)
    {
        Node = node;
        _manager = manager;
        Parent = parent;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public ITreeNode Node { get; private set; }

    public CheckTreeNode Parent { get; private set; }

    public string Name
    {
        get { return Node.Name; }
    }

    /// <summary>
    /// Wrappers of the node's children that the manager holds.
    /// </summary>
    public IEnumerable<CheckTreeNode> Childs
    {
        get
        {
            if (_manager == null || Node.Childs == null)
                return Enumerable.Empty<CheckTreeNode>();
            return Node.Childs.Select(child => _manager.GetWrapper(child) as CheckTreeNode)
                .Where(child => child != null).ToList();
        }
    }

    public bool? IsChecked
    {
        get { return _isChecked; }
        set
        {
            if (_isChecked == value)
                return;
            _isChecked = value;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("IsChecked"));
            if (_manager == null)
                return;
            if (value == true)
                _manager.Check(this);
            else if (value == false)
                _manager.UnCheck(this);
            else
                _manager.NullCheck(this);
        }
    }

    public void Dispose()
    {
        _manager = null;
        Parent = null;
    }
}

// Stand-in for IEDExplorer (not served): the nodes of an IED's model, IED / LD / LN / FC / DO / DA.
using System.Collections.Generic;

namespace IEDExplorer
{
    public class NodeBase
    {
        private readonly List<NodeBase> _childNodes = new List<NodeBase>();

        public NodeBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public NodeBase Parent { get; private set; }

        /// <summary>
        /// The object reference LD/LN.DO.DA; the functional constraint is not part of it.
        /// </summary>
        public string IecAddress
        {
            get
            {
                if (Parent == null || Parent is NodeIed)
                    return Name;
                if (this is NodeFC)
                    return Parent.IecAddress;
                var parentAddress = Parent.IecAddress;
                return Parent is NodeLD ? parentAddress + "/" + Name : parentAddress + "." + Name;
            }
        }

        public NodeBase[] GetChildNodes()
        {
            return _childNodes.ToArray();
        }

        public NodeBase FindChildNode(string name)
        {
            return _childNodes.Find(n => n.Name == name);
        }

        public NodeBase AddChildNode(NodeBase node)
        {
            node.Parent = this;
            _childNodes.Add(node);
            return node;
        }
    }

    public class NodeIed : NodeBase
    {
        public NodeIed(string name) : base(name) { }
    }

    public class NodeLD : NodeBase
    {
        public NodeLD(string name) : base(name) { }
    }

    public class NodeLN : NodeBase
    {
        public NodeLN(string name) : base(name) { }
    }

    public class NodeFC : NodeBase
    {
        public NodeFC(string name) : base(name) { }
    }

    public class NodeDO : NodeBase
    {
        public NodeDO(string name) : base(name) { }
    }

    public class NodeData : NodeBase
    {
        public NodeData(string name) : base(name) { }

        public scsm_MMS_TypeEnum DataType { get; set; }
    }
}

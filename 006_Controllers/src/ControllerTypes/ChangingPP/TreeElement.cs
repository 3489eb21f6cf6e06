/*
 * Builds a named tree of TreeElement nodes for the ITreeElement interface: AddChild appends to a
 * private list, and Childs hands out an array copy of that list, so callers cannot change the list
 * through it.
 */
using System.Collections.Generic;
using System.Linq;

using SelbeLia.Hlp;

using AlvaVio.Library.Gui;

namespace Controllers.ControllerTypes.ChangingPP
{
    public class TreeElement : ITreeElement
    {
        private readonly string _name;

        private List<TreeElement> _childs = new List<TreeElement>();

        public TreeElement (string name)
        {
            _name = name;
        }

        /// <summary>
        /// Reads false every time, and any assignment is discarded.
        /// </summary>
        public bool Check
        {
            get { return false; }
            set { }
        }

        public string Name
        {
            get { return _name; }
        }

        public ITreeElement[] Childs
        {
            get 
            {
                return _childs.ToArray(); 
            }
        }

        public void AddChild(TreeElement child)
        {
            _childs.Add(child);
        }
    }
}

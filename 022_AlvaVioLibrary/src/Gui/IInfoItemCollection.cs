/*
 * A list of IInfoItem entries that is itself an IInfoItem, so a group can stand wherever a single
 * item is expected. Name, GUID and Checked are stored. The category text is fixed, the colors are
 * fixed at black on white with setters that discard their input, and the description is rebuilt
 * from the members on every read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AlvaVio.Library.Gui
{
    public class IInfoItemCollection : List<IInfoItem>, IInfoItem
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private Guid _guid;
        public Guid GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public string Category
        {
            get { return "Группа"; }
        }

        public string Description
        {
            get
            {
                string res = "";
                foreach (IInfoItem ii in this)
                    res += ii.Description + "\r\n";
                return res;
            }
        }

        public bool ReadOnly
        {
            get { return false; }
        }

        public System.Drawing.Color ForeColor
        {
            get
            {
                return Color.Black;
            }
            set { }
        }

        public System.Drawing.Color BackColor
        {
            get
            {
                return Color.White;
            }
            set { }
        }

        private bool _checked;
        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }
    }
}

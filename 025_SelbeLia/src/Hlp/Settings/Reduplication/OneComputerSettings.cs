/*
 * Describes one computer in a redundancy setup by a name and an address list.
 * ConnectionSettings.MainIP reads Ips, and HasThisComputerName compares Name.
 */
using System;
using System.ComponentModel;

namespace SelbeLia.Hlp.Settings.Reduplication
{
    public class OneComputerSettings
    {
        [NonSerialized]
        string _fullName = null;

        /// <summary>
        /// A fresh GUID string gives each instance made by the parameterless constructor a distinct
        /// name until one is set.
        /// </summary>
        private string _name = Guid.NewGuid().ToString();
        private string _ips = string.Empty;

        public OneComputerSettings()
        {
        }

        public OneComputerSettings(string name)
        {
            _name = name;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Ips
        {
            get
            {
                return _ips;
            }
            set
            {
                _ips = value;
            }
        }

        /// <summary>
        /// Hidden from property grids, and the backing field is marked NonSerialized.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                _fullName = value;
            }
        }

    }
}

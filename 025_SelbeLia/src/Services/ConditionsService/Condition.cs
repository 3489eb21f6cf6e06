/*
 * Describes one condition record whose public properties are all XML attributes, and picks a
 * display name by UI culture. The main constructor decodes a numeric group argument into a Type
 * and GroupID pair. The shorter constructor forwards with Id set to scNone. The parameterless
 * constructor lets XmlSerializer create an instance and set its properties afterwards.
 */
using System;
using System.Xml.Serialization;
using SelbeLia.Common.Events;
using SelbeLia.Common;
using AlvaVio.Library;

namespace SelbeLia.Services.ConditionsService
{
    public class Condition
    {
        private ESysConditions _id;
        private string _name;
        private SysCategories _category;
        private uint _qualityBits;
        private SelbeLiaLib.TreeItemMask _itemTypeMask;
        private EConditionFlags _flags;
        private ConditionType _type;
        private ConditionGroup _groupID;
        [XmlAttribute]
        public string NameEn;

        public Condition()
        {
        }

        /// <summary>
        /// validityMask is stored as QualityBits.
        /// </summary>
        public Condition(ESysConditions id, string name, SysCategories category, uint validityMask, SelbeLiaLib.TreeItemMask itemTypeMask, int groupID, EConditionFlags flags)
        {
            Id = id;
            Name = name;
            Category = category;
            QualityBits = validityMask;
            ItemTypeMask = itemTypeMask;
            // A groupID of -1 gives Type Fb and -3 gives a System condition, both with no group.
            // Any other value becomes a Variable condition, and that number is cast straight to
            // ConditionGroup, so 5 gives Variable with group 5.
            switch (groupID)
            {
                case -1:
                    Type = ConditionType.Fb;
                    GroupID = ConditionGroup.None;
                    break;
                case -3:
                    Type = ConditionType.System;
                    GroupID = ConditionGroup.None;
                    break;
                default:
                    Type = ConditionType.Variable;
                    GroupID = (ConditionGroup)groupID;
                    break;
            }
            Flags = flags;
        }

        public Condition(string name, SysCategories category, uint validityMask, SelbeLiaLib.TreeItemMask itemTypeMask, int groupID, EConditionFlags flags)
            : this(ESysConditions.scNone, name, category, validityMask, itemTypeMask, groupID, flags)
        {
        }

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute]
        public ESysConditions Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [XmlAttribute]
        public SysCategories Category
        {
            get { return _category; }
            set { _category = value; }
        }

        [XmlAttribute]
        public uint QualityBits
        {
            get { return _qualityBits; }
            set { _qualityBits = value; }
        }

        [XmlAttribute]
        public SelbeLiaLib.TreeItemMask ItemTypeMask
        {
            get { return _itemTypeMask; }
            set { _itemTypeMask = value; }
        }

        [XmlAttribute]
        public EConditionFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        [XmlAttribute]
        public ConditionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XmlAttribute]
        public ConditionGroup GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }

        /// <summary>
        /// Under the en-US UI culture NameEn is preferred, falling back to Name when NameEn was not
        /// set; any other culture uses Name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (ApplicationHlp.CurrentUICulture.Name == "en-US")
                { 
                    return NameEn ?? Name;
                } else
                {
                    return Name;
                }
            }
        }        
    }
}

using System;
using System.Xml.Serialization;
using SelbeLia.Common;

namespace FB.Persist
{
    /// <summary>
    /// Определение права на действие с ФБ: системное право (SystemRight) или собственное право ФБ
    /// (Name, ID, CategoryName), с родительским правом и видом автоматического действия.
    /// </summary>
    [Serializable]
    public class FBRightDefinition
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public Guid ID;

        [XmlAttribute]
        public string CategoryName;

        [XmlAttribute]
        public RightsEnum SystemRight;

        [XmlAttribute]
        public RightsEnum ParentRight;

        [XmlAttribute]
        public FBAutomaticActionKind AutomaticActionKind;
    }
}

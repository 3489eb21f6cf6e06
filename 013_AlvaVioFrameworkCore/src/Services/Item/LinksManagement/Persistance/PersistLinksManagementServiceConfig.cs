/*
 * XML form of the links management service settings. RestoreObject copies the two flags onto a
 * LinksManagementServiceConfig and turns each stored PersistLinkDef into a runtime LinkDef through
 * Load. Load resolves type names through TypesManager.Instance, builds the condition object and
 * parses the item path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace AlvaVio.Framework.Core.Services.Item.LinksManagement.Persistance
{
    [XmlRoot("LinksManagementService")]
    public class PersistLinksManagementServiceConfig : PersistItemServiceConfig
    {
        /// <summary>
        /// Список допустимых отношений
        /// </summary>
        [XmlElement("Link")]
        [CollectionProperty(true)]
        [DisplayName("Допустимые отношения")]
        public List<PersistLinkDef> Links { get; set; }


        /// <summary>
        /// Использовать обратные отношения при вычислении в инкрементальном режиме.
        /// </summary>
        [XmlAttribute]
        public bool AllowBackward;

        /// <summary>
        /// Удалять дочерние элементы при ликвидации данного элемента (т.е. по отношению own)
        /// </summary>
        [XmlAttribute]
        public bool LinkChilds;

        /// <summary>
        /// The obj argument must be a LinksManagementServiceConfig, or the cast throws. The base
        /// settings are restored first, then the fields of this class.
        /// </summary>
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (LinksManagementServiceConfig)obj;
            config.AllowBackward = this.AllowBackward;
            config.LinkChilds = this.LinkChilds;

            // When no Link elements were read, config.Links keeps whatever value it already had. A
            // null list makes CanConnect return false for every query.
            if (this.Links != null)
            {
                config.Links = new List<LinkDef>();
                foreach (var linkDef in this.Links)
                {
                    // Entries without a link type name are skipped, so a partly filled entry in
                    // the editor produces no LinkDef.
                    if (!string.IsNullOrEmpty(linkDef.TypeName))
                        config.Links.Add(linkDef.Load());
                }
            }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DisplayName("Отношение")]
    public class PersistLinkDef
    {

        [RefProperty(TypeKind.Link, MainProperty = true)]
        [DisplayName("Тип")]
        [XmlAttribute]
        public string TypeName{get;set;}
        [Category("Отношение")]
        [DisplayName("Направление")]
        [XmlAttribute]
        public LinkDirection Direction{get;set;}

        [RefProperty(TypeKind.Item)]
        [DisplayName("Тип другого элемента")]
        [XmlAttribute]
        public string OtherItem{get;set;}

        [XmlAttribute]
        [Browsable(false)]
        public string DefaultOtherItemRefPath{get;set;}

        [XmlAttribute]
        [Browsable(false)]
        public string SetDisplayName { get; set; }

        [XmlAttribute]
        public string Path;

        [XmlAttribute]
        public bool FollowLinkInCopy;
        [XmlAttribute]
        public bool UseLinksRecovery;
        /// <summary>
        /// Kept as text so that an absent attribute can be told apart from false. Only a non-empty
        /// value overrides the default that LinkDef takes from its link type.
        /// </summary>
        [XmlAttribute]
        public string ManualDisconnect;

        [DisplayName("Условия")]
        public PersistMultiCondition Conditions { get; set; }

        public LinkDef Load()
        {
            // Empty OtherItem and Path strings become null rather than being passed to the type
            // lookup or to the path parser.
            var ld = new LinkDef
            {
                Direction = this.Direction,
                DefaultOtherItemRefPath = this.DefaultOtherItemRefPath,
                Type = TypesManager.Instance.GetLinkType(this.TypeName),
                OtherItem = string.IsNullOrEmpty(this.OtherItem) ? null : TypesManager.Instance.GetItemType(this.OtherItem),
                SetDisplayName = this.SetDisplayName,
                Conditions = this.Conditions == null ? null : (MultiCondition)this.Conditions.CreateObject(),
                FollowLinkInCopy = this.FollowLinkInCopy,
                UseLinksRecovery = this.UseLinksRecovery,
                Path = string.IsNullOrEmpty(this.Path) ? null : ItemXPath.Parse(this.Path, null),
            };
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for other text such as "1" or "yes".
            if (!string.IsNullOrEmpty(this.ManualDisconnect))
                ld.ManualDisconnect = bool.Parse(this.ManualDisconnect); 
            return ld;
        }

        /// <summary>
        /// The type name alone labels the entry, for example in the property editor's list of
        /// relations.
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }
    }
}

/*
 * Reads a link type's settings from XML attributes and child elements and builds the runtime
 * LinkType from them. CreateType creates the LinkType and lets the base fill its shared part. It
 * then copies the flags and templates and parses the direction names. Each ExternalItem element
 * becomes a LinkType.ExternalItemDef through PersistExternalItemDef.CreateObject, which compiles
 * its paste condition text into a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
    public class PersistLinkType : PersistTypeBase
    {
        public override TypeKind TypeKind
        {
            get
            {
                return DataModel.Types.TypeKind.Link;
            }
        }

        [XmlAttribute]
        public string BackwardDisplayName;

        [XmlAttribute]
        public bool SingleTarget;

        [XmlAttribute]
        public bool SingleSource;

        [XmlAttribute]
        public bool CanConnectParentChild;

        [XmlAttribute]
        public bool AllowRecursiveConnection;

        [XmlAttribute]
        public int SortOrder;

        [XmlAttribute]
        public string ConnectTemplate;

        [XmlAttribute]
        public string TooltipTemplate;

        [XmlAttribute]
        public string VirtualItemDirection;

        [XmlAttribute]
        public string RequredDirection;

        /// <summary>
        /// Field initializers survive XML deserialization when the attribute is absent, so manual
        /// connect and disconnect stay allowed unless the XML sets them to false.
        /// </summary>
        [XmlAttribute]
        public bool ManualConnect = true;

        [XmlAttribute]
        public bool ManualDisconnect = true;

		[XmlElement("ExternalItem")]
		public List<PersistExternalItemDef> ExternalItems;

		public override void CreateType(PersistTypesLoader loader)
        {
            // The LinkType is assigned to CreatedType before base.CreateType runs, as in the other
            // persist types here, and is kept in a typed local so the link-specific fields can be
            // set afterwards.
            CreatedType = new LinkType();
            LinkType type = (LinkType)CreatedType;
            
            base.CreateType(loader);

            type.BackwardDisplayName = TypesManager.GetLocalizedString(TypeKind, Name, "BackwardDisplayName", BackwardDisplayName);
            type.SingleTarget = SingleTarget;
            type.SingleSource = SingleSource;
            type.CanConnectParentChild = CanConnectParentChild;
            type.AllowRecursiveConnection = AllowRecursiveConnection;
            type.SortOrder = SortOrder;
            type.ConnectTemplate = ConnectTemplate;
            type.TooltipTemplate = TooltipTemplate;
            // Enum.Parse takes the enum member's name and throws on an unknown one; a missing or
            // empty attribute leaves the nullable direction null.
            if (!string.IsNullOrEmpty(VirtualItemDirection))
            {
                type.VirtualItemDirection = (LinkDirection)Enum.Parse(typeof(LinkDirection), VirtualItemDirection);
            }
            if (!string.IsNullOrEmpty(RequredDirection))
            {
                type.RequredDirection = (LinkDirection)Enum.Parse(typeof(LinkDirection), RequredDirection);
            }
            // With no ExternalItem elements the runtime list stays null, which
            // LinkType.FindExternalItem treats as no match.
            if (ExternalItems != null)
                type.ExternalItems = ExternalItems.Select(
                    (def, index) => {
                        var o = def.CreateObject();
                        // LinkIndex is the element's position in the XML list, counted from 0, and
                        // LinkType points back to the type being built.
                        o.LinkIndex = index;
                        o.LinkType = type;
                        return o;
                    })
                    .ToList();

            type.ManualConnect = ManualConnect;
            type.ManualDisconnect = ManualDisconnect;
        }

        /// <summary>
        /// Element to paste from clipboard
        /// </summary>
        public class PersistExternalItemDef
        {
            /// <summary>
            /// Направление связи от текущего элемента (входящий в который вставляем или исходящий от него)
            /// </summary>
            [XmlAttribute]
            public string LinkDirection;

            /// <summary>
            /// Условие Linq при вставке из буфера обмена
            /// </summary>
            public string PasteCondition;

            public LinkType.ExternalItemDef CreateObject()
            {
                var type = new LinkType.ExternalItemDef();
                if (!string.IsNullOrEmpty(LinkDirection))
                {
                    // Inside this class the name LinkDirection refers to the string field, so the
                    // enum type has to be written with its full namespace.
                    type.LinkDirection = (AlvaVio.Framework.Core.DataModel.Instances.LinkDirection)Enum.Parse(typeof(AlvaVio.Framework.Core.DataModel.Instances.LinkDirection), LinkDirection);
                }
                if (!string.IsNullOrEmpty(PasteCondition))
                {
                    // The order of the parameters, snapshot first and external parent second,
                    // matches the arguments CanPaste passes to DynamicInvoke; the names Snapshot
                    // and ExternalParent are how the expression text refers to them.
                    var parameters = new List<ParameterExpression>();
                    parameters.Add(Expression.Parameter(typeof(AlvaVio.Framework.Core.Services.Project.Clipboard.ItemSnapshot), "Snapshot"));
                    parameters.Add(Expression.Parameter(typeof(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance), "ExternalParent"));
                    // Parsing and compiling happen once, when the types load, so a malformed
                    // condition fails at that point and each paste only invokes the compiled
                    // delegate.
                    var pasteConditionExpr = DynamicExpressionParser.ParseLambda(parameters.ToArray(), typeof(bool), PasteCondition);

                    type.PasteCondition = pasteConditionExpr.Compile();
                }

                return type;
            }
        }
    }

}

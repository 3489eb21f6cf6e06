/*
 * Holds five link types as public static fields that Init fills by name from the given types
 * manager; unlike the item and property helpers, it has no lazy members and clears nothing first.
 */
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Common
{
    public class CommonLinks
    {
        #region Link Types

        public static LinkType Own;
        public static LinkType Inherit;
        public static LinkType Reference;
        public static LinkType Null;
        public static LinkType HasType;

        #endregion

        #region implementation

        internal static void Init(TypesManager typesManager)
        {

            Own = typesManager.GetLinkType("Own");
            Inherit = typesManager.GetLinkType("Inherit");
            Reference = typesManager.GetLinkType("Reference");
            Null = typesManager.GetLinkType("Null");
            HasType = typesManager.GetLinkType("SelbeLia.HasType");            
        }

        #endregion
    }
}

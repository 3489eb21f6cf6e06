/*
 * Carries the scope that declarations are generated for: a global flag and the item being
 * processed. IsObjectType is true only when the item exists and its type equals
 * SchemeTypes.Object. A null item gives a null ContextItemType and false.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext
{
    public class DeclarationContext: IDeclarationContext
    {
        public DeclarationContext(bool isGlobal, ItemInstance contextItem)
        {
            this.IsGlobal = isGlobal;
            this.ContextItem = contextItem;
        }

        public bool IsGlobal { get; }
        public ItemInstance ContextItem { get; }
        public ItemType ContextItemType => ContextItem?.ItemType;
        public bool IsObjectType => ContextItem?.ItemType != null && ContextItem.ItemType == SchemeTypes.Object;
    }
}

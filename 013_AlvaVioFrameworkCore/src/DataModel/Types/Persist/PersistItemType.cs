/*
 * Creates an empty ItemType as CreatedType, then leaves the rest of its setup to base.CreateType,
 * which runs afterwards.
 */
namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
    public class PersistItemType : PersistTypeBase
    {
        public override DataModel.Types.TypeKind TypeKind
        {
            get
            {
                return DataModel.Types.TypeKind.Item;
            }
        }

        public override void CreateType(PersistTypesLoader loader)
        {
            CreatedType = new ItemType();
            base.CreateType(loader);
        }
    }

}

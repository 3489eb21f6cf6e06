/*
 * Creates a StoreType as CreatedType, then hands the rest of its setup to base.CreateType.
 */
namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	public class PersistStoreType : PersistTypeBase
	{
		public override TypeKind TypeKind
		{
			get
			{
                return DataModel.Types.TypeKind.Store;
			}
		}

        public override void CreateType(PersistTypesLoader loader)
        {
			CreatedType = new StoreType ();
			base.CreateType(loader);
        }

	}
}

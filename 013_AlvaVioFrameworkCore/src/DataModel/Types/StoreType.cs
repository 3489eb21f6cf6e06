using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Тип хранилища проектов
	/// </summary>
	public class StoreType : TypeBase
	{
		public override TypeKind TypeKind
		{
			get { return TypeKind.Store; }
		}

		protected override InstanceBase CreateInstanceImpl()
		{
			var instance = new StoreInstance();
			instance.Register();
			return instance;
		}
	}
}

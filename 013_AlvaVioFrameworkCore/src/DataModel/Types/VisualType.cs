using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Тип визуального представления
	/// </summary>
	public class VisualType : TypeBase
	{
		public override TypeKind TypeKind
		{
			get { return TypeKind.Visual; }
		}

		/// <summary>
		/// Соответствует ли концепции single doc
		/// </summary>
		public bool UseSingleDoc { get; set; }

		/// <summary>
		/// Визуальное представление элемента itemInstance внутри parent
		/// </summary>
		public VisualInstance CreateInstance(VisualInstance parent, ItemInstance itemInstance)
		{
			var instance = new VisualInstance { TypeBase = this, Parent = parent, ItemInstance = itemInstance };
			instance.LoadServices();
			instance.Register();
			return instance;
		}
	}
}

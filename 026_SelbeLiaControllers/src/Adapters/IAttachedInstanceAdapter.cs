using AlvaVio.Framework.Core.DataModel.Instances; 


namespace SelbeLia.Controllers.Adapters
{
	/// <summary>
	/// Интерфейс для адаптера к элементу дерева решения
	/// который можно привязывать и отвязывать
	/// </summary>
	public interface IAttachedInstanceAdapter
	{
		/// <summary>
		/// Binds the adapter to a solution tree item; the bool reports whether binding succeeded.
		/// </summary>
		bool Attach(ItemInstance hostItem);
		void Detach();
	}
}

namespace AlvaVio.Framework.Core.DataModel.Filters
{
	/// <summary>
	/// Обертка над элементом проекта (узел дерева и т.п.), возвращаемая поиском по фильтру
	/// </summary>
	public interface IWrap
	{
	}
}

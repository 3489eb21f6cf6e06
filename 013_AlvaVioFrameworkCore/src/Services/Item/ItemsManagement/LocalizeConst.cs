namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
	/// <summary>
	/// Тип ресурсов, на который ссылаются атрибуты ResourceHelper описаний настроек управления элементами
	/// </summary>
	public static class LocalizeConst
	{
	}
}
